// Stand-in of the Unity engine: audio (data only; an AudioSource plays for its clip's length on the simulated clock).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double end;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get { return playing && (loop || Time.unscaledNow < end); } }
        public void Play() { playing = true; end = Time.unscaledNow + (clip != null ? clip.length : 1f); }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
