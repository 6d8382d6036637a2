/// <summary>
/// Scene parts that stop and go on with the level's pause.
/// </summary>
public interface IPausable
{
	void Pause();
	void Resume();
}
