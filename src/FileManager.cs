/*
 * Converts level-editor data and replay data to and from JSON strings, and keeps those strings as
 * UTF-8 files in named subfolders of Application.persistentDataPath. Each Serialize method
 * flattens its object into string-keyed dictionaries with nested lists, which Json.Serialize
 * writes out. The matching Deserialize method reads the same keys back into new objects. A save
 * goes through a Serialize method and then SaveToFile or SendEditorData. A load goes through
 * LoadFromFile and then a Deserialize method. All members are static and share no state.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ANMiniJSON;

public class FileManager
{
	/// <summary>
	/// Builds one dictionary per element and one per connection. The key strings must match the
	/// ones DeserializeEditorData reads, so a key renamed here must be renamed there too.
	/// </summary>
	public static string SerializeEditorData(EditorData editorData)
	{
		List<Dictionary<string, object>> elements = new List<Dictionary<string, object>>();
		List<Dictionary<string, object>> connections = new List<Dictionary<string, object>>();

		foreach (EditorElementData element in editorData.Elements)
		{
			elements.Add( new Dictionary<string, object> {
				{ "Id", element.Id },
				{ "Prefab", element.Prefab },
				{ "PosX", element.PosX },
				{ "PosY", element.PosY },
				{ "PosZ", element.PosZ },
				{ "RotX", element.RotX },
				{ "RotY", element.RotY },
				{ "RotZ", element.RotZ },
				{ "ScaleX", element.ScaleX },
				{ "ScaleY", element.ScaleY },
				{ "ScaleZ", element.ScaleZ }
			} );
		}

		foreach (EditorConnectionData connection in editorData.Connections)
		{
			connections.Add( new Dictionary<string, object> {
				{ "Element1Id", connection.Element1Id },
				{ "Socket1Name", connection.Socket1Name },
				{ "Element2Id", connection.Element2Id },
				{ "Socket2Name", connection.Socket2Name }
			} );
		}

		// The top-level object nests the element and connection lists, so the JSON shape is
		// editor, then Elements and Connections arrays.
		Dictionary<string,object> editor = new Dictionary<string,object> {
			{ "EditorVersion", editorData.EditorVersion },
			{ "DisplayName", editorData.DisplayName },
			{ "Description", editorData.Description },
			{ "Par", editorData.Par },
			{ "Elements", elements },
			{ "Connections", connections }
		};

		return Json.Serialize(editor);
	}

	/// <summary>
	/// Returns null for null or empty input, which includes the string.Empty that LoadFromFile
	/// returns for a missing file. Otherwise every key written by SerializeEditorData must be
	/// present, because the dictionary indexer throws on a missing key.
	/// </summary>
	public static EditorData DeserializeEditorData(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		Dictionary<string,object> editor = Json.Deserialize(json) as Dictionary<string,object>;
		EditorData editorData =  new EditorData();

		editorData.EditorVersion = (string) editor["EditorVersion"];
		editorData.DisplayName = (string) editor["DisplayName"];
		editorData.Description = (string) editor["Description"];
		// The parsed value goes through ToString and then Parse, so whichever numeric type the
		// JSON parser produced for a number is accepted.
		editorData.Par = int.Parse(editor["Par"].ToString());
		editorData.Elements = new List<EditorElementData>();
		editorData.Connections = new List<EditorConnectionData>();

		// Both lists are rebuilt from scratch. An empty JSON array gives an empty list rather than
		// null.
		List<object> elements = editor["Elements"] as List<object>;
		foreach (object o in elements)
		{
			Dictionary<string,object> element = o as Dictionary<string,object>;
			editorData.Elements.Add( new EditorElementData() {
				Id = (string) element["Id"],
				Prefab = (string) element["Prefab"],
				PosX = float.Parse(element["PosX"].ToString()),
				PosY = float.Parse(element["PosY"].ToString()),
				PosZ = float.Parse(element["PosZ"].ToString()),
				RotX = float.Parse(element["RotX"].ToString()),
				RotY = float.Parse(element["RotY"].ToString()),
				RotZ = float.Parse(element["RotZ"].ToString()),
				ScaleX = float.Parse(element["ScaleX"].ToString()),
				ScaleY = float.Parse(element["ScaleY"].ToString()),
				ScaleZ = float.Parse(element["ScaleZ"].ToString())
			});
		}

		List<object> connections = editor["Connections"] as List<object>;
		foreach (object o in connections)
		{
			Dictionary<string,object> connection = o as Dictionary<string,object>;
			editorData.Connections.Add( new EditorConnectionData() {
				Element1Id = (string) connection["Element1Id"],
				Socket1Name = (string) connection["Socket1Name"],
				Element2Id = (string) connection["Element2Id"],
				Socket2Name = (string) connection["Socket2Name"]
			});
		}

		return editorData;
	}

	/// <summary>
	/// This is a coroutine, so it only runs when started with StartCoroutine. It posts the bytes as
	/// a multipart file field named "file" with the given file name and the application/json
	/// content type, then yields until the request finishes. The response is not read.
	/// </summary>
	public static IEnumerator SendEditorData(string url, string fileName, string json)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(json);

		WWWForm form = new WWWForm();
		form.AddBinaryData("file", bytes, fileName, "application/json");

		WWW w = new WWW(url, form);
		yield return w;
	}

	/// <summary>
	/// Each stroke's collisions become a list nested inside that stroke's dictionary, which gives
	/// the JSON shape replay, then Strokes, then Collisions.
	/// </summary>
	public static string SerializeReplayData(ReplayData replayData)
	{
		List<Dictionary<string, object>> strokes = new List<Dictionary<string, object>>();

		foreach (StrokeData stroke in replayData.Strokes)
		{
			// A new collisions list is made for each stroke, so collisions from one stroke never
			// appear under another.
			List<Dictionary<string, object>> collisions = new List<Dictionary<string, object>>();
			foreach (CollisionData collision in stroke.Collisions)
			{
				collisions.Add( new Dictionary<string, object> {
					{ "Time", collision.Time },
					{ "PosX", collision.PosX },
					{ "PosY", collision.PosY },
					{ "PosZ", collision.PosZ },
					{ "VelX", collision.VelX },
					{ "VelY", collision.VelY },
					{ "VelZ", collision.VelZ },
					{ "AngVelX", collision.AngVelX },
					{ "AngVelY", collision.AngVelY },
					{ "AngVelZ", collision.AngVelZ }
				});
			}

			strokes.Add( new Dictionary<string, object> {
				{ "StartTime", stroke.StartTime },
				{ "Duration", stroke.Duration },
				{ "PosX", stroke.PosX },
				{ "PosY", stroke.PosY },
				{ "PosZ", stroke.PosZ },
				{ "ForceX", stroke.ForceX },
				{ "ForceY", stroke.ForceY },
				{ "ForceZ", stroke.ForceZ },
				{ "Collisions", collisions }
			} );
		}

		Dictionary<string, object> replay = new Dictionary<string, object> {
			{ "ReplayVersion", replayData.ReplayVersion },
			{ "PrefabName", replayData.PrefabName },
			{ "DisplayName", replayData.DisplayName },
			{ "Par", replayData.Par },
			{ "StartTime", replayData.StartTime },
			{ "EndTime", replayData.EndTime },
			{ "Strokes", strokes }
		};

		return Json.Serialize(replay);
	}

	/// <summary>
	/// Mirrors SerializeReplayData key for key. It returns null for null or empty input and throws
	/// if any expected key is missing.
	/// </summary>
	public static ReplayData DeserializeReplayData(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		Dictionary<string,object> replay = Json.Deserialize(json) as Dictionary<string,object>;
		ReplayData replayData =  new ReplayData();

		replayData.ReplayVersion = (string) replay["ReplayVersion"];
		replayData.PrefabName = (string) replay["PrefabName"];
		replayData.DisplayName = (string) replay["DisplayName"];
		replayData.Par = int.Parse(replay["Par"].ToString());
		replayData.StartTime = float.Parse(replay["StartTime"].ToString());
		replayData.EndTime = float.Parse(replay["EndTime"].ToString());
		replayData.Strokes = new List<StrokeData>();

		List<object> strokes = replay["Strokes"] as List<object>;
		foreach (object o in strokes)
		{
			Dictionary<string,object> stroke = o as Dictionary<string,object>;
			StrokeData strokeData = new StrokeData() {
				StartTime = float.Parse(stroke["StartTime"].ToString()),
				Duration = float.Parse(stroke["Duration"].ToString()),
				PosX = float.Parse(stroke["PosX"].ToString()),
				PosY = float.Parse(stroke["PosY"].ToString()),
				PosZ = float.Parse(stroke["PosZ"].ToString()),
				ForceX = float.Parse(stroke["ForceX"].ToString()),
				ForceY = float.Parse(stroke["ForceY"].ToString()),
				ForceZ = float.Parse(stroke["ForceZ"].ToString()),
				Collisions = new List<CollisionData>()
			};

			// The stroke's Collisions list is filled before the stroke is added to
			// replayData.Strokes.
			List<object> collisions = stroke["Collisions"] as List<object>;
			foreach (object c in collisions)
			{
				Dictionary<string,object> collision = c as Dictionary<string,object>;
				strokeData.Collisions.Add( new CollisionData() {
					Time = float.Parse(collision["Time"].ToString()),
					PosX = float.Parse(collision["PosX"].ToString()),
					PosY = float.Parse(collision["PosY"].ToString()),
					PosZ = float.Parse(collision["PosZ"].ToString()),
					VelX = float.Parse(collision["VelX"].ToString()),
					VelY = float.Parse(collision["VelY"].ToString()),
					VelZ = float.Parse(collision["VelZ"].ToString()),
					AngVelX = float.Parse(collision["AngVelX"].ToString()),
					AngVelY = float.Parse(collision["AngVelY"].ToString()),
					AngVelZ = float.Parse(collision["AngVelZ"].ToString())
				});
			}
			replayData.Strokes.Add(strokeData);
		}

		return replayData;
	}

	/// <summary>
	/// Creates the subfolder on the first save. WriteAllText replaces any existing file with the
	/// same name, so saving twice under one name keeps only the last JSON.
	/// </summary>
	public static void SaveToFile(string folderName, string fileName, string json)
	{
		string path = Path.Combine(Application.persistentDataPath, folderName);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		string file = Path.Combine(path, fileName);
		File.WriteAllText(file, json, Encoding.UTF8);
	}

	public static string LoadFromFile(string folderName, string fileName)
	{
		// Builds the same persistentDataPath/folderName/fileName path that SaveToFile writes to.
		string path = Path.Combine(Application.persistentDataPath, Path.Combine(folderName, fileName));

		if (File.Exists(path))
		{
			return File.ReadAllText(path, Encoding.UTF8);
		}

		// Returns string.Empty rather than null when the file is absent, so the Deserialize
		// methods can take the result directly and give null.
		return string.Empty;
	}

	/// <summary>
	/// Returns an empty list when the folder does not exist yet, for example before the first save.
	/// </summary>
	public static List<FileData> LoadFileList(string folderName)
	{
		List<FileData> files = new List<FileData>();

		string path = Path.Combine(Application.persistentDataPath, folderName);
		if (Directory.Exists(path))
		{
			string[] paths = Directory.GetFiles(path);

			foreach (string p in paths)
			{
				// Name holds only the file name, so it can be passed back as fileName to
				// LoadFromFile or DeleteFile. The local creation time becomes a DateTimeOffset
				// carrying the local offset.
				files.Add(new FileData() { 
					Name = Path.GetFileName(p), 
					DateCreated = new DateTimeOffset(File.GetCreationTime(p))
				});
			}
		}

		return files;
	}

	/// <summary>
	/// Does nothing when the file does not exist, so deleting twice does not throw.
	/// </summary>
	public static void DeleteFile(string folderName, string fileName)
	{
		string path = Path.Combine(Application.persistentDataPath, Path.Combine(folderName, fileName));

		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}
}
