// Part of the stand-in for the Unity engine, written from what the game's scripts call.
// Audio that keeps time without sound: AudioClip (real samples), AudioSource, AudioSettings, Microphone.
using System;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        float[] data;
        internal Action beforeRead;   // a recording microphone fills the clip up to now
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length, channels and frequency of an AudioClip must be greater than 0.");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        // Both wrap around the end of the clip, as the engine does.
        public bool GetData(float[] buffer, int offsetSamples)
        {
            beforeRead?.Invoke();
            if (data.Length == 0) return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(start + i) % data.Length];
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            if (data.Length == 0) return false;
            int start = offsetSamples * channels;
            for (int i = 0; i < buffer.Length; i++) data[(start + i) % data.Length] = buffer[i];
            return true;
        }

        internal override Object CloneAsset()
        {
            var c = (AudioClip)base.CloneAsset();
            c.data = (float[])data.Clone();
            return c;
        }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Follows the game's unscaled time rather than an audio hardware clock as in Unity, so it
        /// advances only when frames are stepped.
        /// </summary>
        public static double dspTime => Runtime.unscaledTime;
    }

    // Time runs with unscaled game time × pitch while playing; a non-looping source stops at the clip's end.
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_PlayOnAwake = true, m_Loop, m_Mute;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f;
        bool playing, paused;
        double startAt;   // dsp time at which a scheduled or delayed play begins
        float t;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool isPlaying => playing && !paused;
        public float time
        {
            get => t;
            set => t = m_Clip != null ? Mathf.Clamp(value, 0, m_Clip.length) : 0;
        }
        internal AudioClip lastOneShot;

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        public void PlayDelayed(float delay) => PlayScheduled(AudioSettings.dspTime + delay);
        public void PlayScheduled(double time)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = m_Clip != null; paused = false; t = 0; startAt = time;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// Plays nothing and ignores volumeScale. It only stores the clip in lastOneShot, whereas
        /// Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (isActiveAndEnabled) lastOneShot = clip; }
        public void Stop() { playing = false; paused = false; t = 0; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() => paused = false;

        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        internal override void EngineDisable() => Stop();
        internal override bool Ticks => true;
        internal override void Tick(float dt, float unscaledDt)
        {
            if (!playing || paused || m_Clip == null) return;
            double now = AudioSettings.dspTime;
            if (now < startAt) return;
            float step = (float)Math.Min(unscaledDt, now - startAt);
            t += step * m_Pitch;
            float len = m_Clip.length;
            if (t < len) return;
            if (m_Loop && len > 0) t %= len; else Stop();
        }
    }

    // One device that records a 440 Hz tone into the clip as time passes.
    public static class Microphone
    {
        static AudioClip clip;
        static double started;
        static int filled;
        static bool looping, recording;

        /// <summary>
        /// There is one fixed device. Start ignores the device name, and instead of recording input
        /// it writes a 440 Hz sine wave into the clip as unscaled time passes.
        /// </summary>
        public static string[] devices => new[] { "Stand-in Microphone" };
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            End(deviceName);
            clip = AudioClip.Create("Microphone", Math.Max(1, lengthSec * frequency), 1, frequency, false);
            clip.beforeRead = Fill;
            started = Runtime.unscaledTime;
            filled = 0; looping = loop; recording = true;
            return clip;
        }
        static long Recorded => (long)((Runtime.unscaledTime - started) * clip.frequency);
        static void Fill()
        {
            if (!recording) return;
            long upTo = Recorded;
            if (!looping && upTo >= clip.samples) { upTo = clip.samples; recording = false; }
            var one = new float[1];
            if (upTo - filled > clip.samples) filled = (int)(upTo - clip.samples);
            for (long n = filled; n < upTo; n++)
            {
                one[0] = 0.5f * (float)Math.Sin(2 * Math.PI * 440 * n / clip.frequency);
                clip.SetData(one, (int)(n % clip.samples));
            }
            filled = (int)Math.Min(upTo, int.MaxValue);
        }
        public static bool IsRecording(string deviceName) { if (clip != null) Fill(); return recording; }
        public static int GetPosition(string deviceName)
        {
            if (clip == null) return 0;
            Fill();
            return recording ? (int)(Recorded % clip.samples) : 0;
        }
        public static void End(string deviceName)
        {
            if (clip == null) return;
            Fill();
            recording = false;
            clip.beforeRead = null;
        }
        internal static void Reset() { clip = null; recording = false; }
    }
}
