/// <summary>
/// State of the scene in play; Finished marks a hole whose balls are all in the cup.
/// </summary>
public enum GameState
{
	Playing,
	Paused,
	Finished
}
