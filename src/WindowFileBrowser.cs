/*
 * Lists stored editor levels or replays in pages and acts on the chosen one. OnNavigatedTo picks
 * the mode from its argument, loads the file list from the matching folder and hands it to
 * OnLoadingCompleted, which marks the list as loaded. UpdateUI then switches between the loading
 * and loaded views and fills the UIFile slots for the current page. Edit and Play read the
 * selected slot's file name and load and deserialize that file. The loaded callbacks store the
 * result on GameManager and change scene, and isPlay tells the editor callback whether to open the
 * level or the editor.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowFileBrowser : NavigationElement
{
	public static readonly string Tag = "WindowFileBrowser";

	public int pageSize = 5;

	public UIFile[] files;
	public UIButton buttonPrev;
	public UIButton buttonNext;
	public UIButton buttonNew;
	public UIButton buttonEdit;
	public UIButton buttonDelete;
	public UIButton buttonPlay;
	public UILabel labelHeader;
	public UILabel labelLoading;

	public GameObject contentLoaded;
	public GameObject contentLoading;

	private bool isEditor;
	private bool isLoaded;
	private bool isPlay;
	private int currentPage;
	private List<FileData> storageFiles;

	/// <summary>
	/// Initialize
	/// </summary>
	public override void OnNavigatedTo(params object[] args)
	{
		// Analytics
		AndroidGoogleAnalytics.Instance.SendView("FileBrowser");
		
		// The mode comes from a single bool argument; with no arguments or any other count it
		// defaults to the editor.
		isEditor = args != null && args.Length == 1 ? (bool)args[0] : true;
		isLoaded = false;

		labelHeader.text = isEditor ? Localization.instance.Get("MenuEditor") : Localization.instance.Get("MenuReplays");

		string folderName = isEditor ? "EditorData" : "ReplayData";
		// LoadFileList returns the list directly, so the not-loaded state set above ends as soon
		// as this call returns.
		OnLoadingCompleted(FileManager.LoadFileList(folderName));

		currentPage = 0;
		UpdateUI();
	}
    
	private void OnLoadingCompleted(List<FileData> storageFiles)
	{
		this.storageFiles = storageFiles;
		isLoaded = true;
		UpdateUI();
	}

	private void UpdateUI()
	{
		buttonNew.gameObject.SetActive(isEditor);
		buttonEdit.gameObject.SetActive(isEditor);

		if (isLoaded)
		{
			bool isFolderEmpty = IsFolderEmpty();
			
			contentLoaded.SetActive(!isFolderEmpty);
			// An empty folder reuses the loading panel, whose label is set to the empty-folder
			// text below.
			contentLoading.SetActive(isFolderEmpty);
			
			buttonNew.isEnabled = true;
			buttonEdit.isEnabled = !isFolderEmpty;
			buttonDelete.isEnabled = !isFolderEmpty;
			buttonPlay.isEnabled = !isFolderEmpty;
			
			buttonPrev.isEnabled = HasPrevPage();
			buttonNext.isEnabled = HasNextPage();
			
			for (int i = 0; i < files.Length; i++)
			{
				// On page 1 with pageSize 5, slot 2 maps to file index 7; slots past the end get
				// null and are turned off.
				int storageIdx = currentPage * pageSize + i;

				UIFile file = files[i];

				bool isActive = storageIdx < storageFiles.Count;
				file.UpdateUI(isActive, isActive ? storageFiles[storageIdx] : null);
			}

			labelLoading.text = Localization.instance.Get("FileBrowserEmpty");
		}
		else
		{
			contentLoaded.SetActive(false);
			contentLoading.SetActive(true);
			
			buttonPrev.isEnabled = false;
			buttonNext.isEnabled = false;
			buttonNew.isEnabled = false;
			buttonEdit.isEnabled = false;
			buttonDelete.isEnabled = false;
			buttonPlay.isEnabled = false;

			labelLoading.text = Localization.instance.Get("FileBrowserLoading");
		}
	}
	
	private string GetSelectedFileName()
	{
		foreach (UIFile file in files)
		{
			if (file.IsSelected())
				return file.GetFileName();
		}
		
		// The result is empty when no slot reports a selection.
		return string.Empty;
	}
	
	private bool IsFolderEmpty()
	{
		return storageFiles == null || storageFiles.Count == 0;
	}

	private bool HasPrevPage()
	{
		return currentPage > 0;
	}

	private bool HasNextPage()
	{
		// For example, 12 files at 5 per page give ceil(2.4) = 3 pages, so Next is enabled on
		// pages 0 and 1.
		int numberOfPages = Mathf.CeilToInt(storageFiles.Count / (float)pageSize);
		return currentPage < numberOfPages - 1;
	}

	private void OnPrevClicked()
	{
		currentPage--;
		// Paging moves the selection to the first slot, so it follows the first file of the new
		// page.
		files[0].SetSelected();
		UpdateUI();
	}
	
	private void OnNextClicked()
	{
		currentPage++;
		files[0].SetSelected();
		UpdateUI();
	}
	
	private void OnEditClicked()
	{
		isPlay = false;

		GameManager.currentEditorFileName = GetSelectedFileName();
		LoadEditorData(GameManager.currentEditorFileName);
	}

	private void OnDeleteClicked()
	{
		string fileName = GetSelectedFileName();
		string folderName = isEditor ? "EditorData" : "ReplayData";
		
		// The file is deleted on disk first, then every entry with that name is dropped from the
		// cached list, so the view updates without reloading the folder.
		FileManager.DeleteFile(folderName, fileName);

		// Remove from storage files
		storageFiles.RemoveAll(delegate(FileData f) { return f.Name == fileName; });
		
		// Reset selection
		files[0].SetSelected();
		
		currentPage = 0;
		UpdateUI();
	}

	private void OnNewClicked()
	{
        GameManager.currentEditorFileName = string.Empty;
        GameManager.editorData = null;
		GameManager.LoadEditor();
	}
	
	private void OnPlayClicked()
	{
		isPlay = true;

		if (isEditor)
		{
			GameManager.gameMode = GameMode.Editor;
			GameManager.numberOfPlayers = 1;

			GameManager.currentEditorFileName = GetSelectedFileName();
			LoadEditorData(GameManager.currentEditorFileName);
		}
		else
		{
			GameManager.gameMode = GameMode.Replay;

			LoadReplayData(GetSelectedFileName());
		}
	}

	private void LoadEditorData(string fileName)
	{
		string loadedData = FileManager.LoadFromFile("EditorData", fileName);
		OnEditorDataLoaded(FileManager.DeserializeEditorData(loadedData));
	}

	private void LoadReplayData(string fileName)
	{
		string loadedData = FileManager.LoadFromFile("ReplayData", fileName);
		OnReplayDataLoaded(FileManager.DeserializeReplayData(loadedData));
	}

	private void OnEditorDataLoaded(EditorData editorData)
	{
		// A null result from deserializing leaves the browser open with no scene change.
		if (editorData != null)
		{
			GameManager.editorData = editorData;

			// OnPlayClicked or OnEditClicked sets isPlay just before the load.
			if (isPlay)
				GameManager.LoadLevel(true);
			else
				GameManager.LoadEditor();
		}
	}

	private void OnReplayDataLoaded(ReplayData replayData)
	{
		if (replayData != null)
		{
			GameManager.replayData = replayData;
			GameManager.LoadReplay();
		}
	}
}
