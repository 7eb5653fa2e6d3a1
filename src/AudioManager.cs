/*
 * Singleton that holds volume and enable state for music and sound effects. Music plays through a
 * lazily created looping AudioSource on the manager's GameObject. Sound effects play through
 * AudioController's "SFX" category. Each effective volume is a scale times a base volume, and any
 * of the four volume setters reapplies it through RefreshVolume. Fades animate only the scale, so
 * the saved base volume is kept. Settings load on first instance access and are saved when the
 * object is destroyed.
 */
using System;
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
	#region SINGLETON PATTERN

	private static AudioManager _instance;

	/// <summary>
	/// Finds the scene's AudioManager on first access, keeps it across scenes and loads saved
	/// settings. _instance is assigned before Load, so Load's own calls to instance reuse it.
	/// </summary>
	public static AudioManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AudioManager>();
				DontDestroyOnLoad (_instance.gameObject);

				AudioSettingFile.Load();
			}

			return _instance;
		}
	}
	#endregion

	/*
	* FIELD VARIABLES
	*/
	float _soundVolume = 1;
	/// <summary>
	/// Scales are temporary multipliers set by fades and PlayMusic. The plain volumes are the user
	/// settings that AudioSettingFile saves.
	/// </summary>
	float _soundVolumeScale = 1;
	float _musicVolume = 1;
	float _musicVolumeScale = 1;

	public bool _isEnableMusic = true;
	public bool _isEnableSound = true;
	/// <summary>
	/// When set, PlaySound ignores new requests.
	/// </summary>
	public bool _isStopPlayingNewSound;

	AudioSource _musicSource;
	AudioSource _soundSource;
		
	/*
	* PROPERTIES
	*/
	public float musicVolumeScale {
		get {
			return _musicVolumeScale;
		}
		set {
			_musicVolumeScale = value;
			RefreshVolume ();
		}
	}

	public float soundVolumeScale {
		get { 
			return instance._soundVolumeScale; 
		}
		set {
			_soundVolumeScale = value;
			RefreshVolume ();
		}
	}

	public float musicVolume {
		get {
			return instance._musicVolume;
		}
		set {
			_musicVolume = value;
			RefreshVolume ();
		}
	}

	public float soundVolume {
		get {
			return instance._soundVolume;
		}
		set {
			_soundVolume = value;
			RefreshVolume ();
		}
	}

	/// <summary>
	/// Created on first use on the manager's GameObject, set to loop and not to play on awake.
	/// </summary>
	AudioSource musicSource {
		get {
			if (_musicSource == null) {
				_musicSource = instance.gameObject.AddComponent<AudioSource> ();
				_musicSource.loop = true;
				_musicSource.playOnAwake = false;
			}

			return _musicSource;
		}
	}


	/// <summary>
	/// Turning music on resumes the current clip, and turning it off pauses it. isEnableSound, by
	/// contrast, only gates later PlaySound calls.
	/// </summary>
	public bool isEnableMusic
	{
		set {
			_isEnableMusic = value;

			if (value) {
				ResumeMusic();
			}
			else {
				PauseMusic();
			}
		}
		get {
			return _isEnableMusic;
		}
	}

	public bool isEnableSound
	{
		set {
			_isEnableSound = value;
		}
		get {
			return _isEnableSound;
		}
	}

	public bool isStopPlayingNewSound
	{
		set {
			_isStopPlayingNewSound = value;
		}
		get {
			return _isStopPlayingNewSound;
		}
	}
		
	/*
	* METHODS
	*/
	//PlayMusic

	/// <summary>
	/// audioClip refer to AudioClip
	/// </summary>
	public static void PlayMusic (AudioClip audioClip, float volumeScale = 1) {
		// Returns early when the same clip is already playing, so it is not restarted. The clip is
		// still assigned while music is disabled, so a later ResumeMusic can play it.
		if (audioClip.Equals (instance.musicSource.clip) && instance.musicSource.isPlaying) {
			return;
		}

		instance.musicSource.clip = audioClip;

		if (!instance.isEnableMusic) {
			return;
		}

		// Setting the scale applies the volume before Play starts.
		instance.musicVolumeScale = volumeScale;
		instance.musicSource.Play ();
	}
		
	public static void PauseMusic () {
		instance.musicSource.Pause();
	}

	public static void ResumeMusic () {
		if (!instance.isEnableMusic) {
			return;
		}

		// Unlike RestartMusic, which calls Play even while playing and so starts the clip over,
		// this leaves a playing clip alone.
		if (instance.musicSource.isPlaying) {
			return;
		}

		instance.musicSource.Play();
	}

	public static void RestartMusic() {
		if (!instance.isEnableMusic) {
			return;
		}
		instance.musicSource.Play();
	}

	/// <summary>
	/// Unloads the clip asset by default but keeps the reference on the source unless isRemoveClip
	/// is set.
	/// </summary>
	public static void StopMusic(bool hasUnloadAsset = true, bool isRemoveClip = false) {
		instance.musicSource.Stop ();
		if (hasUnloadAsset) {
			Resources.UnloadAsset (instance.musicSource.clip);
		}

		if (isRemoveClip) {
			instance.musicSource.clip = null;
		}
	}

	/// <summary>
	/// Fades start from the current scale unless a start value is given, and leave the base volume
	/// untouched.
	/// </summary>
	public static Coroutine FadeMusic(float duration, float toVolume = 0) {
		return FadeMusic (duration, toVolume, instance.musicVolumeScale);
	}

	public static Coroutine FadeMusic(float duration, float toVolume, float fromVolume) {
		return instance.StartCoroutine (instance.RoutineFadeMusic (duration, toVolume, fromVolume));
	}

	public static Coroutine FadeSound(float duration, float toVolumeScale = 0) {
		return FadeSound (duration, toVolumeScale, instance.soundVolumeScale);
	}

	public static void PlaySound(AudioClip sound, float volumeScale = 1) {
		if (instance.isStopPlayingNewSound) {
			return;
		}

		if (!instance.isEnableSound) {
			return;
		}

		// Plays by clip name through AudioController.
		AudioController.Play (sound.name);
	}

	public static Coroutine FadeSound(float duration, float toVolumeScale, float fromVolumeScale) {
		return instance.StartCoroutine (instance.RoutineFadeSound (duration, toVolumeScale, fromVolumeScale));
	}

	void OnDestroy() {
		AudioSettingFile.Save ();
	}

	/// <summary>
	/// Sets the SFX category to the base sound volume without applying the scale.
	/// </summary>
	public void ResetSoundVolume() {
		AudioController.SetCategoryVolume("SFX", soundVolume);
	}

	public void RefreshVolume() {
		// With base 0.8 and scale 0.5, the source plays at 0.4.
		musicSource.volume = musicVolumeScale * musicVolume;
		AudioController.SetCategoryVolume("SFX", soundVolumeScale * soundVolume);
	}

	public IEnumerator RoutineFadeMusic(float duration, float toVolume, float fromVolume) {
		float timer = 0;

		// Linear fade across frames. With duration 2 from 1 to 0, the scale is 0.75 after 0.5
		// seconds. A duration of 0 or less skips the loop, and the final assignment lands exactly
		// on the target.
		while (timer < duration) {
			musicVolumeScale = Mathf.Lerp (fromVolume, toVolume, timer / duration);
			timer += Time.deltaTime;

			yield return null;
		}

		musicVolumeScale = toVolume;
	}

	public IEnumerator RoutineFadeSound(Single duration, float toVolume, float fromVolume) {
		float timer = 0;

		while (timer < duration) {
			soundVolumeScale = Mathf.Lerp (fromVolume, toVolume, timer / duration);
			timer += Time.deltaTime;

			yield return null;
		}

		soundVolumeScale = toVolume;
	}
}
