/// <summary>
/// Modes the Level scene branches on; Tournament and Practice share the course-hole path.
/// </summary>
public enum GameMode
{
	Tournament,
	Practice,
	Versus,
	Replay,
	Editor,
	Premium
}
