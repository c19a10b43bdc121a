// Stand-in for UnityEngine.AudioSource, AudioClip, AudioDataLoadState, AudioSettings and UnityEngine.Audio.AudioMixer (Unity engine audio), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public static class AudioSettings
    {
        // The audio clock runs with unscaled game time.
        public static double dspTime => Time.unscaledTime;
    }

    // A clip has no sound data: every clip is one second long at 44.1 kHz, stereo.
    public class AudioClip : Object
    {
        public float length => 1f;
        public int frequency => 44100;
        public int channels => 2;
        public int samples => (int)(length * frequency);
        public bool preloadAudioData { get; set; } = true;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;

        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
    }

    // Plays nothing: keeps what it was told and runs its clock while playing.
    public class AudioSource : Behaviour
    {
        bool playing;
        double startAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying => playing;

        public int timeSamples
        {
            get => clip == null ? 0 : (int)(time * clip.frequency);
            set => time = clip == null ? 0f : (float)value / clip.frequency;
        }

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        // Playing counts from the call; the clip's clock starts when the audio clock reaches the given time.
        public void PlayScheduled(double time)
        {
            if (clip == null) return;
            playing = true;
            startAt = time;
        }

        public void Stop() { playing = false; time = 0f; }
        public void Pause() => playing = false;

        void Update()
        {
            if (!playing || clip == null || AudioSettings.dspTime < startAt) return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
