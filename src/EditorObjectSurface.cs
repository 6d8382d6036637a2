/// <summary>
/// The names match the surface part of the construction-kit prefab names, e.g. GroundGrassStraight.
/// </summary>
public enum EditorObjectSurface
{
	Grass,
	Sand
}
