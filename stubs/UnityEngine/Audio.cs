// Stand-in for the Unity engine (UnityEngine): audio - AudioClip (blank clips of a given length),
// AudioSource (plays by the clock, silently) and AudioListener.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public class AudioClip : Object
    {
        AudioClip() { }
        /// <summary>Length in seconds.</summary>
        public float length { get; private set; }
        /// <summary>The host's factory: a silent clip of that name and length.</summary>
        public static AudioClip Blank(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    /// <summary>
    /// Play() starts the clip at time 0 (while enabled); time then runs with the frames (real time, times the
    /// pitch) and playing stops at the clip's end unless loop. Enabling plays when playOnAwake and a clip is
    /// set; disabling stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true, mute;
        public float panLevel = 1f, pan, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f, spread;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        bool playing;
        float position;

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public bool isPlaying { get { return playing; } }
        public float time { get { return position; } set { position = value; } }

        public void Play()
        {
            if (!onEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            playing = true;
            position = 0f;
        }
        public void Stop() { playing = false; position = 0f; }
        public void Pause() { playing = false; }
        /// <summary>Plays nothing and changes nothing here.</summary>

        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() { Stop(); }

        internal void Advance(float dt)
        {
            if (!playing) return;
            if (clip == null) { Stop(); return; }
            position += dt * Mathf.Abs(m_Pitch);
            if (position < clip.length) return;
            if (loop && clip.length > 0f) position %= clip.length;
            else Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The master volume, 0..1.</summary>
        public static float volume = 1f;
    }
}
