/*
 * Shows the editor's main toolbar. The tool buttons pass the chosen tool to the editor controller.
 * While the game is playing, Update reads back the selected tool and object each frame to fill an
 * info panel and to enable or disable the delete button. The camera transform is cached once in
 * Awake and is used only for the camera tool's readout. The menu and expand buttons navigate to
 * the editor menu and the object-picker windows.
 */
using UnityEngine;

public class WindowEditor : NavigationElement
{
	public static readonly string Tag = "WindowEditor";
	
	public EditorController editorController;
	public GameObject panelInfo;
	public UILabel labelInfo;
	public UIButton buttonDelete;
	
	private Transform camTransform;

	/// <summary>
	/// Initialize
	/// </summary>
	public override void OnNavigatedTo(params object[] args)
	{
		// Analytics
		AndroidGoogleAnalytics.Instance.SendView("Editor");
	}
	
	private void Awake()
	{
		// This is cached once from Camera.main, so a main camera must already exist when this
		// component wakes.
		camTransform = Camera.main.transform;
	}
	
	private void Update()
	{
		// Nothing is refreshed outside the Playing state, so the panel keeps whatever it showed
		// last.
		if (GameManager.gameState != GameState.Playing)
			return;

		Transform selectedTransform = editorController.GetSelectedObject();

		EditorTool selectedTool = editorController.GetSelectedEditorTool();
		bool hasSelection = editorController.HasSelectedObject();

		// Delete is offered only when something is selected and the tool is neither Camera nor
		// Connect; those two tools keep it disabled even with a selection.
		buttonDelete.isEnabled = (hasSelection && selectedTool != EditorTool.Camera && selectedTool != EditorTool.Connect);
		
		switch (selectedTool)
		{
			case (EditorTool.Camera):
				panelInfo.SetActive(true);
				// The camera readout uses x and z, the ground-plane position, with two decimals,
				// e.g. "Cam: (3.50; -1.25)".
				labelInfo.text = string.Format("Cam: ({0}; {1})", camTransform.position.x.ToString("F2"), camTransform.position.z.ToString("F2"));
				break;
			case (EditorTool.Move):
				panelInfo.SetActive(hasSelection);
				if (hasSelection)
					labelInfo.text = string.Format("Pos: ({0}; {1})", selectedTransform.position.x.ToString("F2"), selectedTransform.position.z.ToString("F2"));
				break;
			case (EditorTool.Elevate):
				panelInfo.SetActive(hasSelection);
				if (hasSelection)
					labelInfo.text = string.Format("Height: {0}", selectedTransform.position.y.ToString("F2"));
				break;
			// Only the y Euler angle is shown, rounded to whole degrees.
			case (EditorTool.Rotate):
				panelInfo.SetActive(hasSelection);
				if (hasSelection)
					labelInfo.text = string.Format("Rotation: {0}°", selectedTransform.eulerAngles.y.ToString("F0"));
				break;
			// Only the x scale is shown, with one decimal, so a scale of 1.5 reads "Size: 1.5x".
			case (EditorTool.Resize):
				panelInfo.SetActive(hasSelection);
				if (hasSelection)
					labelInfo.text = string.Format("Size: {0}x", selectedTransform.localScale.x.ToString("F1"));
				break;
			// Connect and any unlisted tool show no info panel.
			case (EditorTool.Connect):
				panelInfo.SetActive(false);
				break;
			default:
				panelInfo.SetActive(false);
				break;
		}
	}
	
	public void OnCameraToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Camera);
	}
	
	public void OnMoveToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Move);
	}
	
	public void OnElevateToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Elevate);
	}
	
	public void OnRotateToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Rotate);
	}
	
	public void OnResizeToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Resize);
	}
	
	public void OnConnectToolSelected()
	{
		editorController.SelectEditorTool(EditorTool.Connect);
	}
	
	public void OnDeleteClicked()
	{
		editorController.DeleteSelectedObject();
	}
	
	public void OnMenuClicked()
	{
		navigationManager.Navigate(WindowEditorMenu.Tag);
	}
	
	public void OnExpandClicked()
	{
		navigationManager.Navigate(WindowEditorObjects.Tag);
	}
}
