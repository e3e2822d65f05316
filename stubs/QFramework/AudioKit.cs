// Stand-in for QFramework's AudioKit: one music channel, one voice channel, any number of sounds.
// Nothing is heard: a clip "plays" for its length (advanced once a frame through PlayerLoop.OnUpdate),
// then its end callback runs; each start/end is logged. Settings hold the on/off switches and the
// volumes (volumes persisted in PlayerPrefs). A clip that is stopped or replaced does not call back.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public class AudioKitSettings
    {
        public BindableProperty<bool> IsMusicOn { get; } = new BindableProperty<bool>(true);
        public BindableProperty<bool> IsSoundOn { get; } = new BindableProperty<bool>(true);
        public BindableProperty<bool> IsVoiceOn { get; } = new BindableProperty<bool>(true);
        public PlayerPrefsFloatProperty MusicVolume { get; } = new PlayerPrefsFloatProperty("QF_AUDIOKIT_MUSIC_VOLUME", 1f);
        public PlayerPrefsFloatProperty VoiceVolume { get; } = new PlayerPrefsFloatProperty("QF_AUDIOKIT_VOICE_VOLUME", 1f);
        public PlayerPrefsFloatProperty SoundVolume { get; } = new PlayerPrefsFloatProperty("QF_AUDIOKIT_SOUND_VOLUME", 1f);
    }

    /// <summary>A clip being "played".</summary>
    public class AudioPlayer
    {
        internal string kind;
        internal Action onEnd;
        internal Action<AudioPlayer> onEndWithPlayer;

        public AudioClip AudioClip { get; internal set; }
        public bool Loop { get; internal set; }
        public float Volume { get; set; } = 1f;
        public AudioPlayer SetVolume(float volume) { Volume = volume; return this; }
        /// <summary>Seconds played in the current pass.</summary>
        public float Time { get; internal set; }
        public bool IsPlaying { get; internal set; }
        public int CustomEventID { get; internal set; } = -1;

        public void Stop() => AudioKit.Stop(this);
    }

    public static class AudioKit
    {
        public static readonly AudioKitSettings Settings = new AudioKitSettings();

        static readonly List<AudioPlayer> mPlaying = new List<AudioPlayer>();
        static AudioPlayer mMusic, mVoice;
        static bool mHooked;

        public static AudioPlayer MusicPlayer => mMusic;
        public static AudioPlayer VoicePlayer => mVoice;

        public static void PlayMusic(AudioClip clip, bool loop = true, Action onBeganCallback = null, Action onEndCallback = null)
        {
            StopMusic();
            mMusic = Play("music", clip, loop, Settings.MusicVolume.Value, Settings.IsMusicOn.Value, onBeganCallback, onEndCallback, null);
        }

        public static void PlayVoice(AudioClip clip, bool loop = false, Action onBeganCallback = null, Action onEndedCallback = null)
        {
            StopVoice();
            mVoice = Play("voice", clip, loop, Settings.VoiceVolume.Value, Settings.IsVoiceOn.Value, onBeganCallback, onEndedCallback, null);
        }

        public static AudioPlayer PlaySound(AudioClip clip, bool loop = false, Action<AudioPlayer> callBack = null, int customEventId = -1)
        {
            var p = Play("sound", clip, loop, Settings.SoundVolume.Value, Settings.IsSoundOn.Value, null, null, callBack);
            if (p != null) p.CustomEventID = customEventId;
            return p;
        }

        public static void StopMusic() { if (mMusic != null) Stop(mMusic); }
        public static void StopVoice() { if (mVoice != null) Stop(mVoice); }

        public static void StopAllSound()
        {
            foreach (var p in mPlaying.ToArray()) if (p.kind == "sound") Stop(p);
        }

        internal static void Stop(AudioPlayer p)
        {
            if (!p.IsPlaying) return;
            p.IsPlaying = false;
            mPlaying.Remove(p);
            if (p == mMusic) mMusic = null;
            if (p == mVoice) mVoice = null;
            Debug.Log("AudioKit: stop " + p.kind + " \"" + p.AudioClip.name + "\"");
        }

        static AudioPlayer Play(string kind, AudioClip clip, bool loop, float volume, bool on,
            Action onBegan, Action onEnd, Action<AudioPlayer> onEndWithPlayer)
        {
            if (clip == null) { Debug.LogWarning("AudioKit: " + kind + " clip is null, nothing played"); return null; }
            if (!mHooked) { mHooked = true; PlayerLoop.OnUpdate += Update; }
            var p = new AudioPlayer
            {
                kind = kind, AudioClip = clip, Loop = loop, Volume = volume, IsPlaying = true,
                onEnd = onEnd, onEndWithPlayer = onEndWithPlayer,
            };
            mPlaying.Add(p);
            Debug.Log("AudioKit: play " + kind + " \"" + clip.name + "\" (" + clip.length.ToString("0.##") + " s" +
                      (loop ? ", loop" : "") + (on ? "" : ", muted") + ", volume " + volume.ToString("0.##") + ")");
            onBegan?.Invoke();
            return p;
        }

        static void Update()
        {
            if (mPlaying.Count == 0) return;
            // Clips advance by the scaled Time.deltaTime, so while Time.timeScale is 0 no clip
            // ever reaches its end or calls back, unlike a Unity AudioSource, which keeps playing
            // whatever the time scale.
            var dt = UnityEngine.Time.deltaTime;
            foreach (var p in mPlaying.ToArray())
            {
                if (!p.IsPlaying) continue;
                p.Time += dt;
                var length = p.AudioClip != null ? p.AudioClip.length : 0f;
                if (p.Time < length) continue;
                if (p.Loop)
                {
                    p.Time = length > 0f ? p.Time % length : 0f;
                    continue;
                }
                p.IsPlaying = false;
                mPlaying.Remove(p);
                if (p == mMusic) mMusic = null;
                if (p == mVoice) mVoice = null;
                Debug.Log("AudioKit: " + p.kind + " \"" + p.AudioClip.name + "\" ended");
                try
                {
                    p.onEnd?.Invoke();
                    p.onEndWithPlayer?.Invoke(p);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
