/*
 * Provides the object palette for the editor. Category handlers choose which of the controller's
 * prefab-name lists is shown, reset to the first page and call UpdateUI, which fills the fixed
 * UIEditorObject slots one page at a time. Clicking a slot spawns that prefab through the
 * controller at a free position, with a new id, no rotation and unit scale. The Start and Hole
 * buttons are disabled once the level already has one, and placing either of them switches the
 * palette back to Ground. Click listeners are attached in OnEnable and detached in OnDisable and
 * OnDestroy.
 */
using UnityEngine;

public class WindowEditorObjects : NavigationElement
{
	public static readonly string Tag = "WindowEditorObjects";

	public EditorController editorController;
	public GameObject radioButtonGroupSurface;
	/// <summary>
	/// This is the page stride in the prefab list: slot i on page p shows prefab index p × pageSize
	/// + i.
	/// </summary>
	public int pageSize = 9;
	public UIButton buttonPrev;
	public UIButton buttonNext;
	public UIButton buttonStart;
	public UIButton buttonHole;
	public UICheckbox checkboxGround;
	public UIEditorObject[] editorObjects;

	/// <summary>
	/// UpdateUI sets this to the current category's list, and HasNextPage reads it, so UpdateUI
	/// must run first.
	/// </summary>
	private string[] selectedPrefabs;
	private int currentPage;

	/// <summary>
	/// Initialize
	/// </summary>
	public override void OnNavigatedTo(params object[] args)
	{
		// Analytics
		AndroidGoogleAnalytics.Instance.SendView("EditorObjects");
		
		foreach (UIEditorObject editorObject in editorObjects)
			editorObject.Initialize(editorController);
		
		currentPage = 0;
		UpdateUI();
	}

	public override void OnNavigatedFrom()
	{
	}
	
	private void OnEnable()
	{
		foreach (UIEditorObject editorObject in editorObjects)
			UIEventListener.Get(editorObject.gameObject).onClick += OnEditorObjectClicked;
	}
	
	private void OnDisable()
	{
		foreach (UIEditorObject editorObject in editorObjects)
			UIEventListener.Get(editorObject.gameObject).onClick -= OnEditorObjectClicked;
	}
	
	private void OnDestroy()
	{
		foreach (UIEditorObject editorObject in editorObjects)
			UIEventListener.Get(editorObject.gameObject).onClick -= OnEditorObjectClicked;
	}
	
	private void OnEditorObjectClicked(GameObject go)
	{
		// The whole slot array is searched for the clicked object, and every matching slot spawns
		// a piece.
		foreach (UIEditorObject editorObject in editorObjects)
		{
			if (editorObject.gameObject == go)
			{
				Vector3 spawnPosition = editorController.GetEmptySpawnPosition();
				SnapPieceController snapPiece = editorController.SpawnEditorObject(editorObject.GetPrefabName());
				snapPiece.Initialize(editorController.GetNewId(), spawnPosition, Vector3.zero, Vector3.one);
				
				EditorObjectCategory category = editorController.GetSelectedEditorObjectCategory();
				// The category is read back from the controller. Switching to Ground reruns
				// UpdateUI, which then rechecks HasStartObject and HasHoleObject for the Start and
				// Hole buttons.
				if (category == EditorObjectCategory.Start || category == EditorObjectCategory.Hole)
				{
					checkboxGround.isChecked = true;
					OnCategoryGroundSelected();
				}
			}
		}
	}
	
	private void OnCollapseClicked()
	{
		navigationManager.Navigate(WindowEditor.Tag);
	}

	private bool HasPrevPage()
	{
		return currentPage > 0;
	}
	
	private bool HasNextPage()
	{
		// For example, 20 prefabs with pageSize 9 give ceil(2.22) = 3 pages, so Next is enabled on
		// pages 0 and 1.
		int numberOfPages = Mathf.CeilToInt(selectedPrefabs.Length / (float)pageSize);
		return currentPage < numberOfPages - 1;
	}
	
	private void OnPrevClicked()
	{
		currentPage--;
		UpdateUI();
	}
	
	private void OnNextClicked()
	{
		currentPage++;
		UpdateUI();
	}
	
	private void OnSurfaceGrassSelected()
	{
		editorController.SelectEditorObjectSurface(EditorObjectSurface.Grass);
	}
	
	private void OnSurfaceSandSelected()
	{
		editorController.SelectEditorObjectSurface(EditorObjectSurface.Sand);
	}

	private void OnCategoryStartSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Start);
		// Each category change returns to page 0, because the old page may lie past the end of the
		// new list.
		currentPage = 0;
		UpdateUI();
	}

	private void OnCategoryGroundSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Ground);
		currentPage = 0;
		UpdateUI();
	}

	private void OnCategoryTurnSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Turn);
		currentPage = 0;
		UpdateUI();
	}

	private void OnCategorySlopeSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Slope);
		currentPage = 0;
		UpdateUI();
	}

	private void OnCategoryHoleSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Hole);
		currentPage = 0;
		UpdateUI();
	}

	private void OnCategoryObjectSelected()
	{
		editorController.SelectEditorObjectCategory(EditorObjectCategory.Object);
		currentPage = 0;
		UpdateUI();
	}

	private void UpdateUI()
	{
		// The grass or sand surface choice is hidden for the Object category.
		radioButtonGroupSurface.SetActive(editorController.GetSelectedEditorObjectCategory() != EditorObjectCategory.Object);

		switch (editorController.GetSelectedEditorObjectCategory())
		{
			case (EditorObjectCategory.Start):
				selectedPrefabs = editorController.prefabStarts;
				break;
			case (EditorObjectCategory.Ground):
				selectedPrefabs = editorController.prefabGrounds;
				break;
			case (EditorObjectCategory.Turn):
				selectedPrefabs = editorController.prefabTurns;
				break;
			case (EditorObjectCategory.Slope):
				selectedPrefabs = editorController.prefabSlopes;
				break;
			case (EditorObjectCategory.Hole):
				selectedPrefabs = editorController.prefabHoles;
				break;
			case (EditorObjectCategory.Object):
				selectedPrefabs = editorController.prefabObjects;
				break;
			default:
				// Any other category falls back to the ground list.
				selectedPrefabs = editorController.prefabGrounds;
				break;
		}

		for (int i = 0; i < editorObjects.Length; i++)
		{
			int prefabIdx = currentPage * pageSize + i;

			UIEditorObject editorObject = editorObjects[i];

			// On page 2 with 20 prefabs, slots 0 and 1 show indices 18 and 19; later slots are
			// turned off with an empty name.
			bool isActive = prefabIdx < selectedPrefabs.Length;
			editorObject.UpdateUI(isActive, isActive ? selectedPrefabs[prefabIdx] : string.Empty);
		}

		buttonPrev.isEnabled = HasPrevPage();
		buttonNext.isEnabled = HasNextPage();

		buttonStart.isEnabled = !editorController.HasStartObject();
		buttonHole.isEnabled = !editorController.HasHoleObject();
	}
}
