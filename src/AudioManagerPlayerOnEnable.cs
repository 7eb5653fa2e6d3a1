/*
 * Plays its clip through AudioManager each time the object is enabled, skipping the first enable
 * unless playOn1stTime is set.
 */
using UnityEngine;

public class AudioManagerPlayerOnEnable : MonoBehaviour {
	public AudioClip clip;
	public bool playOn1stTime;

	private bool firstLoaded = true;

	private void OnEnable()
	{
		if(firstLoaded)
		{
			if(playOn1stTime)
				AudioManager.PlaySound(clip);

			firstLoaded = false;
			return;
		}

		AudioManager.PlaySound(clip);
	}
}
