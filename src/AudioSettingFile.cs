/*
 * Stores music and sound volumes in PlayerPrefs through AudioManager. Load turns both enable flags
 * on and reads each volume with a default of 1. Because it assigns through the volume properties,
 * the loaded values apply at once via RefreshVolume.
 */
using UnityEngine;

public class AudioSettingFile : MonoBehaviour {
	public const string keyEnableMusic = "EnableMusic";
	public const string keyEnableSound = "EnableSound";
	public const string keyMusicVolume = "VolumeMusic";
	public const string keySoundVolume = "VolumeSound";

	public static void Save() {
		PlayerPrefs.SetFloat (keyMusicVolume, AudioManager.instance.musicVolume);
		PlayerPrefs.SetFloat (keySoundVolume, AudioManager.instance.soundVolume);
		PlayerPrefs.Save ();
	}

	public static void Load() {
		AudioManager.instance._isEnableSound = true;
		AudioManager.instance._isEnableMusic = true;
		AudioManager.instance.musicVolume = PlayerPrefs.GetFloat (keyMusicVolume, 1);
		AudioManager.instance.soundVolume = PlayerPrefs.GetFloat (keySoundVolume, 1);
	}
}
