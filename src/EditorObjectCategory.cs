/// <summary>
/// The editor's six piece categories, in the host kit lists' order.
/// </summary>
public enum EditorObjectCategory
{
	Start,
	Ground,
	Turn,
	Slope,
	Hole,
	Object
}
