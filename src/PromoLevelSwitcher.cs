/*
 * Freezes time at Awake until Space is pressed, then every delay seconds hides the previous entry
 * in levels and shows the next.
 */
using UnityEngine;
using System.Collections;

public class PromoLevelSwitcher : MonoBehaviour {
	public GameObject[] levels;

	public float delay = 4.0f;

	void Awake() {
		Time.timeScale = 0;
	}

	void Start () {
		StartCoroutine(DelayedLevelSwitch());
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Space))
			Time.timeScale = 1.0f;
	}

	private IEnumerator DelayedLevelSwitch() {
		// WaitForSeconds runs on scaled time, so the first switch waits until Space restores
		// timeScale.
		yield return new WaitForSeconds(delay);
		int i=1;
		while(i < levels.Length) {
			levels[i-1].SetActive(false);
			levels[i].SetActive(true);
			yield return new WaitForSeconds(delay);
			i++;
		}
	}
}
