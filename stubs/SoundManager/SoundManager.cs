// Stand-in for the asset-store SoundManager's static API: no sound device, played clips are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
	public static List<string> playedClips = new List<string>();
	static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static Dictionary<string, float> lastPlayed = new Dictionary<string, float>();
	static float volumeSFX = 1f, volumeMusic = 1f, pitchSFX = 1f;
	static bool mutedSFX, mutedMusic;
	const float cappedInterval = 0.1f;

	public static AudioClip Load(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip))
		{
			clip = new AudioClip();
			clip.name = name;
			clips[name] = clip;
		}
		return clip;
	}

	public static void PlayCappedSFX(AudioClip clip, string cappedId)
	{
		PlayCappedSFX(clip, cappedId, volumeSFX, pitchSFX, Vector3.zero);
	}

	public static void PlayCappedSFX(string clipName, string cappedId, float volume, float pitch, Vector3 pos)
	{
		PlayCappedSFX(Load(clipName), cappedId, volume, pitch, pos);
	}

	/// <summary>Plays (records) the clip unless SFX is muted or the same capped id played less than 0.1 s ago.</summary>
	public static void PlayCappedSFX(AudioClip clip, string cappedId, float volume, float pitch, Vector3 pos)
	{
		float now = Time.realtimeSinceStartup;
		// A cleared record (a test starting afresh; the clock may have been reset too) forgets the caps.
		if (playedClips.Count == 0) lastPlayed.Clear();
		float last;
		if (mutedSFX || (lastPlayed.TryGetValue(cappedId, out last) && now >= last && now - last < cappedInterval)) return;
		lastPlayed[cappedId] = now;
		playedClips.Add(clip.name);
	}

	public static float GetVolumeSFX() { return volumeSFX; }
	public static void SetVolumeSFX(float volume) { volumeSFX = Math.Clamp(volume, 0f, 1f); }
	public static float GetVolumeMusic() { return volumeMusic; }
	public static void SetVolumeMusic(float volume) { volumeMusic = Math.Clamp(volume, 0f, 1f); }
	public static float GetPitchSFX() { return pitchSFX; }
	public static void MuteSFX(bool mute) { mutedSFX = mute; }
	public static bool IsSFXMuted() { return mutedSFX; }
	public static void MuteMusic(bool mute) { mutedMusic = mute; }
	public static bool IsMusicMuted() { return mutedMusic; }
}
