using UnityEngine;

/// <summary>
/// Base of the windows. The NavigationManager calls OnNavigatedTo after it activates the window
/// and OnNavigatedFrom before it deactivates it.
/// </summary>
public class NavigationElement : MonoBehaviour
{
	public NavigationManager navigationManager;

	public virtual void OnNavigatedTo(params object[] args)
	{
	}

	public virtual void OnNavigatedFrom()
	{
	}

	public void GoBack()
	{
		navigationManager.GoBack();
	}
}
