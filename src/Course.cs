/// <summary>
/// A course of holes with their pars; the current hole is GameManager.hole.
/// </summary>
public class Course
{
	public string name;
	public int[] pars;

	public Course(string name, int[] pars)
	{
		this.name = name;
		this.pars = pars;
	}

	public int GetCurrentPar()
	{
		return pars[GameManager.hole];
	}

	public string GetCurrentHoleName()
	{
		// Holes are shown 1-based: hole index 0 reads "1".
		return (GameManager.hole + 1).ToString();
	}

	public bool HasNextHole()
	{
		return GameManager.hole < pars.Length - 1;
	}

	public string GetPrefabName()
	{
		// 1-based and two digits, like the pause window's analytics key: course 0, hole 8 gives
		// "Course01Hole09".
		return string.Format("Course{0}Hole{1}", (GameManager.course + 1).ToString("D2"), (GameManager.hole + 1).ToString("D2"));
	}
}
