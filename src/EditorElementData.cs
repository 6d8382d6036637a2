/// <summary>
/// One placed piece: its id, prefab name, position, rotation (Euler angles) and scale.
/// </summary>
public class EditorElementData
{
	public string Id { get; set; }
	public string Prefab { get; set; }
	public float PosX { get; set; }
	public float PosY { get; set; }
	public float PosZ { get; set; }
	public float RotX { get; set; }
	public float RotY { get; set; }
	public float RotZ { get; set; }
	public float ScaleX { get; set; }
	public float ScaleY { get; set; }
	public float ScaleZ { get; set; }
}
