public enum ViewMode
{
	FirstPerson,
	BirdsEye
}
