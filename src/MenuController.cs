using UnityEngine;

/// <summary>
/// The Menu scene's preview: shows the current course's hole and swaps it for another.
/// </summary>
public class MenuController : MonoBehaviour
{
	private GameObject hole;

	void Start()
	{
		SpawnHole(GameManager.GetCurrentCourse().GetPrefabName(), false);
	}

	/// <summary>
	/// The prefab name of the shown hole, or empty when none is shown.
	/// </summary>
	public string GetHoleName()
	{
		return hole != null ? hole.name : string.Empty;
	}

	public void DestroyHole()
	{
		if (hole != null) {
			Destroy(hole);
			hole = null;
		}
	}

	/// <summary>
	/// Course and premium holes share the Resources/Holes folder, so isPremium does not change
	/// where the prefab is found.
	/// </summary>
	public void SpawnHole(string prefabName, bool isPremium)
	{
		hole = Instantiate(Resources.Load("Holes/" + prefabName)) as GameObject;
		hole.name = prefabName;
	}
}
