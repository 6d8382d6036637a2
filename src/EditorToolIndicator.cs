/*
 * Moves a tool gizmo so it sits just above the selected piece and matches its scale. It shows only
 * the gizmo for the active tool, and only while a piece is selected. EditorController supplies the
 * selection and the tool.
 */
using UnityEngine;

public class EditorToolIndicator : MonoBehaviour
{
	public GameObject editorToolMove;
	public GameObject editorToolElevate;
	public GameObject editorToolResize;
	public GameObject editorToolRotate;

	public float verticalOffset = 0.1f;

	Transform selfTransform;
	Transform selectedObject;
	Transform camTransform;
	Transform elevateTransform;

	void Awake()
	{
		selfTransform = transform;
		camTransform = Camera.main.transform;
		elevateTransform = editorToolElevate.transform;
	}

	void Update()
	{
		// Tracking stops whenever the game is not in the Playing state.
		if (GameManager.gameState != GameState.Playing) {
			return;
		}

		if (selectedObject != null) {

			selfTransform.position = selectedObject.position + new Vector3 (0f, verticalOffset, 0f);
			selfTransform.localScale = selectedObject.localScale;

		}

		// The elevate gizmo takes the camera's yaw so it always faces the viewer.
		if (editorToolElevate.activeSelf) {
			elevateTransform.eulerAngles = new Vector3 (elevateTransform.eulerAngles.x, camTransform.eulerAngles.y, elevateTransform.eulerAngles.z);
		}
	}

	public void SetSelectedObject(Transform selectedObject)
	{
		this.selectedObject = selectedObject;
	}

	public void SetEditorTool(EditorTool editorTool)
	{
		// At most one gizmo is shown, and none when nothing is selected.
		bool hasSelected = selectedObject != null;
		editorToolMove.SetActive (hasSelected && editorTool == EditorTool.Move);
		editorToolElevate.SetActive (hasSelected && editorTool == EditorTool.Elevate);
		editorToolResize.SetActive (hasSelected && editorTool == EditorTool.Resize);
		editorToolRotate.SetActive (hasSelected && editorTool == EditorTool.Rotate);
	}
}
