using System.Collections.Generic;

/// <summary>
/// One shot of a replay: when and where it started, its force and the contacts it made.
/// </summary>
public class StrokeData
{
	public float StartTime { get; set; }
	public float Duration { get; set; }
	public float PosX { get; set; }
	public float PosY { get; set; }
	public float PosZ { get; set; }
	public float ForceX { get; set; }
	public float ForceY { get; set; }
	public float ForceZ { get; set; }
	public List<CollisionData> Collisions { get; set; }
}
