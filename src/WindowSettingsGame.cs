/*
 * Lets the user step through quality levels and languages, applying each choice at once so its
 * effect is visible. Entry records the quality and language in use and syncs the labels and
 * buttons without changing anything. Leaving without pressing Save restores and stores the
 * recorded values. Save stores the current ones and marks them kept.
 */
using UnityEngine;

public class WindowSettingsGame : NavigationElement {

    public static readonly string Tag = "WindowSettingsGame";

    public QualityManager qualityManager;

    public UILabel labelQuality;
    public UILabel labelLanguage;

    public UIButton buttonPrevQuality;
    public UIButton buttonNextQuality;
    public UIButton buttonPrevLanguage;
    public UIButton buttonNextLanguage;

    /// <summary>
    /// The quality level and language active on entry, used to roll back unsaved changes.
    /// </summary>
    private int prevQualityLevel;
    private string prevLanguage;

    private int currentQualityLevel;
    /// <summary>
    /// Index into the localization language list, not the language name.
    /// </summary>
    private int currentLanguage;

    /// <summary>
    /// Set by OnSaveClick and cleared on each entry, so only a save during this visit skips the
    /// rollback.
    /// </summary>
    private bool saved;

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("SettingsGame");
        saved = false;
        prevQualityLevel = QualitySettings.GetQualityLevel();
        prevLanguage = Localization.instance.currentLanguage;
        currentQualityLevel = prevQualityLevel;
        // If no language name matches, currentLanguage keeps whatever value it held before this
        // loop.
        for (int i = 0; i < Localization.instance.languages.Length; i++) {
            if (Localization.instance.languages[i].name == prevLanguage) {
                currentLanguage = i;
                break;
            }
        }
        UpdateQuality(true);
        UpdateLanguage(true);
    }

    /// <summary>
    /// Settings are compared with the recorded ones and reset only when they differ. Storage is
    /// saved either way when no save happened.
    /// </summary>
    public override void OnNavigatedFrom() {
        if (!saved) {
            if (prevQualityLevel != QualitySettings.GetQualityLevel()) {
                QualitySettings.SetQualityLevel(prevQualityLevel);
                StorageManager.SetQualityLevel(prevQualityLevel);
            }
            if (prevLanguage != Localization.instance.currentLanguage) {
                Localization.instance.currentLanguage = prevLanguage;
                LocalizationManager.instance.currentLanguage = prevLanguage;
                StorageManager.SetSelectedLanguage(prevLanguage);
            }
            StorageManager.Save();
        }
    }

    public void OnSaveClick() {
        StorageManager.SetQualityLevel(QualitySettings.GetQualityLevel());
        StorageManager.SetSelectedLanguage(Localization.instance.currentLanguage);
        StorageManager.Save();
        saved = true;
        GoBack();
    }

    /// <summary>
    /// The prev and next buttons are disabled at the ends of the range, which keeps the index
    /// inside the names array.
    /// </summary>
    public void OnPrevQuality() {
        currentQualityLevel -= 1;
        UpdateQuality(false);
    }

    public void OnNextQuality() {
        currentQualityLevel += 1;
        UpdateQuality(false);
    }

    public void OnPrevLanguage() {
        currentLanguage -= 1;
        UpdateLanguage(false);
    }

    public void OnNextLanguage() {
        currentLanguage += 1;
        UpdateLanguage(false);
    }

    private bool HasPrevQuality() {
        return currentQualityLevel > 0;
    }

    private bool HasNextQuality() {
        // With three quality names, the valid indices are 0 to 2, so next stays enabled only below
        // 2.
        return currentQualityLevel < QualitySettings.names.Length - 1;
    }

    private bool HasPrevLanguage() {
        return currentLanguage > 0;
    }

    private bool HasNextLanguage() {
        return currentLanguage < Localization.instance.languages.Length - 1;
    }

    private void UpdateQuality(bool uiOnly) {
        // With uiOnly true, the level is left as is and only the label and buttons are refreshed,
        // as done on entry.
        if (!uiOnly && currentQualityLevel != QualitySettings.GetQualityLevel()) {
            QualitySettings.SetQualityLevel(currentQualityLevel);
            qualityManager.SetGraphicsQuality();
        }
        string qualityKey = QualitySettings.names[currentQualityLevel];
        labelQuality.text = Localization.instance.Get(string.Format("SettingsQuality{0}", qualityKey));
        buttonPrevQuality.isEnabled = HasPrevQuality();
        buttonNextQuality.isEnabled = HasNextQuality();
    }

    private void UpdateLanguage(bool uiOnly) {
        string languageKey = Localization.instance.languages[currentLanguage].name;
        if (!uiOnly && languageKey != Localization.instance.currentLanguage) {
            Localization.instance.currentLanguage = languageKey;
            LocalizationManager.instance.currentLanguage = languageKey;
        }
        labelLanguage.text = Localization.instance.Get(string.Format("SettingsLanguage{0}", languageKey));
        // The quality label is rebuilt here because switching language changes its localized text.
        string qualityKey = QualitySettings.names[currentQualityLevel];
        labelQuality.text = Localization.instance.Get(string.Format("SettingsQuality{0}", qualityKey));
        buttonPrevLanguage.isEnabled = HasPrevLanguage();
        buttonNextLanguage.isEnabled = HasNextLanguage();
    }

}
