/// <summary>
/// The editor's tools, numbered 0 to 5 in declaration order.
/// </summary>
public enum EditorTool
{
	Camera,
	Move,
	Elevate,
	Rotate,
	Resize,
	Connect
}
