/*
 * Exercises FileManager's text storage under the persistent data folder. The tests cover saving,
 * listing, loading and deleting hole files, and round trips of hole and replay data through their
 * JSON text. They also cover the empty results for files and folders that don't exist, and the
 * upload coroutine that leaves a copy of a hole under Uploads.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnitySampleAssets.ImageEffects;
using Xunit;

public class FileManagerTests : HostTest
{
	[Fact]
	public void EditorDataSavesListsLoadsAndDeletes()
	{
		EditorData data = new EditorData {
			EditorVersion = "1.0", DisplayName = "Loop", Description = "d", Par = 4,
			Elements = new List<EditorElementData> {
				new EditorElementData { Id = "a", Prefab = "StartGrassArc", PosX = 1.5f, PosZ = -8f, RotY = 180f, ScaleX = 1f, ScaleY = 1f, ScaleZ = 1f }
			},
			Connections = new List<EditorConnectionData> {
				new EditorConnectionData { Element1Id = "a", Socket1Name = "SocketFront", Element2Id = "b", Socket2Name = "SocketBack" }
			}
		};

		FileManager.SaveToFile("EditorData", "Hole_x.json", FileManager.SerializeEditorData(data));
		List<FileData> files = FileManager.LoadFileList("EditorData");
		// The hole data makes a full trip through disk: serialize, save, list, load and
		// deserialize, with each step feeding the next.
		EditorData back = FileManager.DeserializeEditorData(FileManager.LoadFromFile("EditorData", "Hole_x.json"));

		Assert.Equal("Hole_x.json", Assert.Single(files).Name);
		Assert.Equal(("Loop", 4, 1.5f, 180f), (back.DisplayName, back.Par, back.Elements[0].PosX, back.Elements[0].RotY));
		Assert.Equal("SocketBack", back.Connections[0].Socket2Name);

		FileManager.DeleteFile("EditorData", "Hole_x.json");
		Assert.Empty(FileManager.LoadFileList("EditorData"));
	}

	[Fact]
	public void ReplayDataKeepsStrokesAndCollisions()
	{
		// Pins the thread to the invariant culture for the round trip and restores the old culture
		// in finally. The result then doesn't depend on the machine's culture, and the change
		// doesn't leak into later code on this thread.
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try {
			ReplayData data = new ReplayData {
				ReplayVersion = "1.0", PrefabName = "Course01Hole02", DisplayName = "", Par = 3, StartTime = 0.5f, EndTime = 4.25f,
				Strokes = new List<StrokeData> {
					new StrokeData { StartTime = 1.25f, PosZ = -8f, ForceZ = 16.5f,
						Collisions = new List<CollisionData> { new CollisionData { Time = 0.75f, VelX = -2.5f, AngVelY = 3f } } }
				}
			};

			ReplayData back = FileManager.DeserializeReplayData(FileManager.SerializeReplayData(data));

			Assert.Equal(("Course01Hole02", 3, 4.25f), (back.PrefabName, back.Par, back.EndTime));
			Assert.Equal(16.5f, back.Strokes[0].ForceZ);
			Assert.Equal((0.75f, -2.5f, 3f), (back.Strokes[0].Collisions[0].Time, back.Strokes[0].Collisions[0].VelX, back.Strokes[0].Collisions[0].AngVelY));
		} finally {
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	[Fact]
	public void MissingFilesAndFoldersGiveEmptyResults()
	{
		// None of these calls may throw. A missing file loads as an empty string, empty or null
		// text deserializes to null, a missing folder lists as empty, and deleting a missing file
		// just returns.
		Assert.Equal(string.Empty, FileManager.LoadFromFile("EditorData", "none.json"));
		Assert.Null(FileManager.DeserializeEditorData(string.Empty));
		Assert.Null(FileManager.DeserializeReplayData(null));
		Assert.Empty(FileManager.LoadFileList("ReplayData"));
		FileManager.DeleteFile("EditorData", "none.json");
	}

	[Fact]
	public void SendEditorDataHandsTheFileToTheUploadService()
	{
		GameObject go = new GameObject("Sender");
		Sim.Step();
		// SendEditorData is a coroutine, so it runs on a component's StartCoroutine. After one
		// Sim.Step the test checks only the local copy written under Uploads.
		go.AddComponent<Grayscale>().StartCoroutine(FileManager.SendEditorData("http://upload.invalid/Send", "Hole_y.json", "{\"Par\":3}"));
		Sim.Step();

		Assert.Equal("{\"Par\":3}", File.ReadAllText(Path.Combine(Application.persistentDataPath, "Uploads", "Hole_y.json")));
	}
}
