using UnityEngine;

/// <summary>
/// One slot of the editor's pieces panel. Its prefab name is given in the grass form; the piece
/// spawned takes the surface selected in the editor.
/// </summary>
public class UIEditorObject : MonoBehaviour
{
	public UILabel label;

	private EditorController editorController;
	private string prefabName;

	public void Initialize(EditorController editorController)
	{
		this.editorController = editorController;
	}

	public void UpdateUI(bool isActive, string prefabName)
	{
		this.prefabName = prefabName;
		gameObject.SetActive(isActive);
		label.text = prefabName;
	}

	/// <summary>
	/// With Sand selected, "GroundGrassStraight" gives "GroundSandStraight"; names without
	/// "Grass", like objects, stay as they are.
	/// </summary>
	public string GetPrefabName()
	{
		return prefabName.Replace("Grass", editorController.GetSelectedEditorObjectSurface().ToString());
	}
}
