using UnityEngine;

/// <summary>
/// One row of the file browser: the file's name and creation date, and a radio checkbox that
/// selects it.
/// </summary>
public class UIFile : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDate;
	public UICheckbox checkbox;

	private FileData file;

	/// <summary>
	/// An inactive row is hidden and holds no file.
	/// </summary>
	public void UpdateUI(bool isActive, FileData file)
	{
		this.file = file;
		gameObject.SetActive(isActive);
		if (isActive) {
			labelName.text = file.Name;
			labelDate.text = GameHelper.FormatDateTime(file.DateCreated);
		}
	}

	public void SetSelected()
	{
		checkbox.isChecked = true;
	}

	/// <summary>
	/// Only a row showing a file counts as selected.
	/// </summary>
	public bool IsSelected()
	{
		return file != null && checkbox.isChecked;
	}

	public string GetFileName()
	{
		return file.Name;
	}
}
