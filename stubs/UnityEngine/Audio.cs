// Stand-in for UnityEngine.AudioClip / AudioSource: a clip is a name and a length
// (samples / frequency); a source "plays" its clip for that length over frames, nothing is heard.
using System;

namespace UnityEngine
{

    public class AudioClip : Object
    {
        /// <summary>Blank placeholder (missing art): a clip of no length.</summary>
        AudioClip() { name = ""; }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: bad sizes");
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }


    public class AudioSource : Behaviour, IEngineTicked
    {
        public AudioSource() { EngineTicker.Add(this); }

        float vol = 1f;
        public AudioClip clip { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        /// <summary>Playback position in seconds.</summary>
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        [EngineState] bool paused, wasActive;
        [EngineState] float oneShotLeft;

        public void Play()
        {
            if (clip == null) return;
            time = 0; isPlaying = true; paused = false;
        }
        /// <summary>
        /// Both delayed forms drop the delay and start at once, unlike Unity, which waits before
        /// playing.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() { isPlaying = false; paused = false; time = 0; oneShotLeft = 0; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        /// <summary>A one-shot keeps the source busy for the clip's length, without changing clip or time.</summary>
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotLeft = Math.Max(oneShotLeft, c.length); }

        bool IEngineTicked.Gone => destroyed;
        void IEngineTicked.EngineTick(float dt)
        {
            var active = isActiveAndEnabled;
            if (active && !wasActive && playOnAwake && clip != null && !isPlaying) Play();
            if (!active && wasActive) Stop();
            wasActive = active;
            if (!active) return;
            if (oneShotLeft > 0) oneShotLeft -= dt;
            if (!isPlaying || clip == null) return;
            time += dt * Math.Abs(pitch);
            if (time >= clip.length)
            {
                if (loop && clip.length > 0) time %= clip.length;
                else { isPlaying = false; time = 0; }
            }
        }
    }
}
