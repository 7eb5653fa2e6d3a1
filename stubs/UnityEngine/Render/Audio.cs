// A stand-in for the Unity engine: audio clips, sources and the listener. They keep what is set; nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;

        // A blank clip, as placeholders use.
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        // A clip of unknown length (0) plays until stopped when looping, and for one frame otherwise.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                if (loop || Time.time - startedAt < clip.length / Math.Max(0.01f, Math.Abs(pitch))) return true;
                return Time.time <= startedAt;
            }
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        public void Play() { playing = true; startedAt = Time.time; time = 0f; }
        public void Play(ulong delay) { Play(); }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
