using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one window at a time. Windows are child GameObjects named by their Tag; other children
/// (without a NavigationElement) are left alone. A dialog opens over the current window, which
/// stays shown and is not navigated to again when the dialog closes.
/// </summary>
public class NavigationManager : MonoBehaviour
{
	public string startWindow;
	public string sfxNameNavigateBack = "Swipe";

	private class Entry
	{
		public GameObject window;
		public object[] args;
		public bool isDialog;
	}

	private Stack<Entry> history = new Stack<Entry>();
	private Entry current;

	void Start()
	{
		for (int i = 0; i < transform.childCount; i++) {
			// A window opened before Start (by another script) stays open.
			GameObject child = transform.GetChild(i).gameObject;
			if (child.GetComponent<NavigationElement>() != null && child != GetCurrentWindow())
				child.SetActive(false);
		}

		if (!string.IsNullOrEmpty(startWindow))
			Navigate(startWindow);
	}

	/// <summary>
	/// Leaves the current window and opens the one named tag.
	/// </summary>
	public void Navigate(string tag, params object[] args)
	{
		if (current != null) {
			Close(current.window);
			history.Push(current);
		}
		Open(tag, args, false);
	}

	/// <summary>
	/// Opens the window named tag over the current one, which stays open.
	/// </summary>
	public void ShowDialog(string tag, params object[] args)
	{
		if (current != null)
			history.Push(current);
		Open(tag, args, true);
	}

	/// <summary>
	/// Closes the current window and returns to the previous one. After a dialog the window under
	/// it is still open, so it is not navigated to again.
	/// </summary>
	public void GoBack()
	{
		SoundManager.PlayCappedSFX(SoundManager.Load(sfxNameNavigateBack), "cappedIdNavigateBack");

		Entry closed = current;
		current = null;
		if (closed != null)
			Close(closed.window);

		if (history.Count > 0) {
			current = history.Pop();
			if (closed == null || !closed.isDialog) {
				current.window.SetActive(true);
				current.window.GetComponent<NavigationElement>().OnNavigatedTo(current.args);
			}
		}
	}

	public GameObject GetCurrentWindow()
	{
		return current != null ? current.window : null;
	}

	private void Open(string tag, object[] args, bool isDialog)
	{
		GameObject window = transform.Find(tag).gameObject;
		NavigationElement element = window.GetComponent<NavigationElement>();
		element.navigationManager = this;
		current = new Entry { window = window, args = args, isDialog = isDialog };
		window.SetActive(true);
		element.OnNavigatedTo(args);
	}

	private void Close(GameObject window)
	{
		window.GetComponent<NavigationElement>().OnNavigatedFrom();
		window.SetActive(false);
	}
}
