/*
 * Edits the sound and music volumes with two sliders. On entry the sliders take the current
 * volumes. Every frame the slider values go live to the sound manager, with mute toggled when a
 * slider reaches zero. The values are written to storage only when the window is left.
 */
using UnityEngine;

public class WindowSettingsAudio : NavigationElement {

    public static readonly string Tag = "WindowSettingsAudio";

    public UISlider sliderSfx;
    public UISlider sliderMusic;

    public UILabel labelSfx;
    public UILabel labelMusic;

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("SettingsAudio");
        sliderSfx.sliderValue = SoundManager.GetVolumeSFX();
        sliderMusic.sliderValue = SoundManager.GetVolumeMusic();
    }

    /// <summary>
    /// Storage is written only here, so changes made while the window is open play live but are
    /// saved only on leaving.
    /// </summary>
    public override void OnNavigatedFrom() {
        StorageManager.SetSfxVolume(sliderSfx.sliderValue);
        StorageManager.SetMusicVolume(sliderMusic.sliderValue);
        StorageManager.Save();
    }

    void Update() {
        SoundManager.SetVolumeSFX(sliderSfx.sliderValue);
        SoundManager.SetVolumeMusic(sliderMusic.sliderValue);

        // Mute SFX if slider is at 0.
        bool isSFXMuted = SoundManager.IsSFXMuted();
        // Approximately treats a slider value very near zero as zero, so tiny float remainders
        // still mute. The mute calls are made only when the state actually changes.
        bool volumeUpdatedToZeroSFX = Mathf.Approximately(sliderSfx.sliderValue, 0f); 
        if (volumeUpdatedToZeroSFX && !isSFXMuted) {
            SoundManager.MuteSFX(true);
        }
        else if (!volumeUpdatedToZeroSFX && isSFXMuted) {
            SoundManager.MuteSFX(false);
        }
        // Mute music if slider is at 0.
        bool isMusicMuted = SoundManager.IsMusicMuted();
        bool volumeUpdatedToZeroMusic = Mathf.Approximately(sliderMusic.sliderValue, 0f);
        if (volumeUpdatedToZeroMusic && !isMusicMuted) {
            SoundManager.MuteMusic(true);
        }
        else if (!volumeUpdatedToZeroMusic && isMusicMuted) {
            SoundManager.MuteMusic(false);
        }

        // The label shows the slider as a whole percentage, so a value of 0.456 becomes 45.6 and
        // is rounded to 46.
        labelSfx.text = Mathf.RoundToInt(sliderSfx.sliderValue * 100.0f).ToString();
        labelMusic.text = Mathf.RoundToInt(sliderMusic.sliderValue * 100.0f).ToString();
    }

}
