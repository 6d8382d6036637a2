/*
 * Edits control sensitivity and left-handed mode. Current game values are loaded into the widgets
 * on entry and stored when the window is left.
 */
using UnityEngine;

public class WindowSettingsControls : NavigationElement {

    public static readonly string Tag = "WindowSettingsControls";

    public UISlider sliderSensitivity;
    public UILabel labelSensitivity;
    public UICheckbox checkboxLeftHanded;

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("SettingsControls");
        sliderSensitivity.sliderValue = GameManager.controlSensitivity;
        checkboxLeftHanded.isChecked = GameManager.controlLeftHanded;
    }

    public override void OnNavigatedFrom() {
        StorageManager.SetControlSensitivity(sliderSensitivity.sliderValue);
        StorageManager.SetControlLeftHanded(checkboxLeftHanded.isChecked);
        StorageManager.Save();
    }

    void Update() {
        // The label shows sensitivity as a rounded percentage, so 0.734 reads 73.
        labelSensitivity.text = Mathf.RoundToInt(sliderSensitivity.sliderValue * 100.0f).ToString();
    }

    void OnKeyBindingsClick() {
        navigationManager.Navigate(WindowSettingsKeyBindings.Tag);
    }

}
