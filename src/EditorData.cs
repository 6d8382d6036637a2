using System.Collections.Generic;

/// <summary>
/// A hole built in the editor, as FileManager writes it to and reads it from JSON.
/// </summary>
public class EditorData
{
	public string EditorVersion { get; set; }
	public string DisplayName { get; set; }
	public string Description { get; set; }
	public int Par { get; set; }
	public List<EditorElementData> Elements { get; set; }
	public List<EditorConnectionData> Connections { get; set; }
}
