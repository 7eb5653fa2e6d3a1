// A plain stand-in for ClockStone's AudioController (sound, not rebuilt): sounds and category volumes are logged and kept, nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    public static void Play(string audioID)
    {
        Debug.Log("AudioController.Play " + audioID);
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    public static AudioListener GetCurrentAudioListener()
    {
        return (AudioListener)Object.FindObjectOfType(typeof(AudioListener));
    }
}
