using UnityEngine;

/// <summary>
/// Turns the costly effects on from a quality level up and off below it.
/// </summary>
public class QualityManager : MonoBehaviour
{
	public Behaviour[] effects;
	public int minQualityLevel = 3;

	void Start()
	{
		SetGraphicsQuality();
	}

	public void SetGraphicsQuality()
	{
		bool enable = QualitySettings.GetQualityLevel() >= minQualityLevel;
		foreach (Behaviour effect in effects)
			effect.enabled = enable;
	}
}
