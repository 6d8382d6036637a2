using System.Collections.Generic;

/// <summary>
/// A played hole as FileManager stores it: the hole's prefab name, par, times and strokes.
/// </summary>
public class ReplayData
{
	public string ReplayVersion { get; set; }
	public string PrefabName { get; set; }
	public string DisplayName { get; set; }
	public int Par { get; set; }
	public float StartTime { get; set; }
	public float EndTime { get; set; }
	public List<StrokeData> Strokes { get; set; }
}
