// Stand-in for the game's upload server: WWW hands it the posted form; it keeps each uploaded file locally.
using System.IO;
using UnityEngine;

public static class UploadService
{
	/// <summary>Writes each binary field's bytes to &lt;persistentDataPath&gt;/Uploads/&lt;fileName&gt;.</summary>
	public static void Receive(WWWForm form)
	{
		string folder = Path.Combine(Application.persistentDataPath, "Uploads");
		Directory.CreateDirectory(folder);
		foreach (var field in form.binaryData)
			File.WriteAllBytes(Path.Combine(folder, field.fileName), field.data);
	}
}
