// Stand-in for UnityEngine.Video: a VideoPlayer "plays" its clip or URL for the video's length over frames
// (PlayerLoop.OnUpdate) and then raises loopPointReached; nothing is decoded. The length of an MP4/MOV file
// is read from its header (mvhd box); when it cannot be read, VideoPlayer.DefaultLength is used.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoClip : Object
    {
        public double length { get; set; }
        public double frameRate { get; set; } = 30;
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
    }

    public class VideoPlayer : Behaviour, IEngineTicked
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public delegate void TimeEventHandler(VideoPlayer source, double seconds);

        /// <summary>Length given to a video whose file exists but whose length cannot be read.</summary>
        public static double DefaultLength = 5.0;

        public VideoPlayer() { EngineTicker.Add(this); }

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        string m_Url = "";
        VideoClip m_Clip;
        public string url { get => m_Url; set { if (m_Url == value) return; m_Url = value ?? ""; Unprepare(); } }
        public VideoClip clip { get => m_Clip; set { if (m_Clip == value) return; m_Clip = value; Unprepare(); } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        /// <summary>
        /// In Unity this is the texture the player renders into, whatever the render mode; this
        /// stub returns only targetTexture, so it is null when no target texture is set.
        /// </summary>
        public Texture texture => targetTexture;
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public ushort controlledAudioTrackCount { get; set; } = 1;
        public bool sendFrameReadyEvents { get; set; }

        public event EventHandler prepareCompleted;
        public new event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        [EngineState] bool prepared, preparing, playing, paused, wasActive;
        [EngineState] double m_Time, m_Length;
        readonly float[] volumes = new float[8];
        readonly bool[] mutes = new bool[8];

        public bool isPrepared => prepared;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        /// <summary>
        /// Both are fixed true here, whatever the source; in Unity they depend on the source being
        /// played.
        /// </summary>
        public bool canSetTime => true;
        public bool canStep => true;
        public double length => prepared ? m_Length : (source == VideoSource.VideoClip && m_Clip != null ? m_Clip.length : 0);
        public float frameRate => (float)(source == VideoSource.VideoClip && m_Clip != null ? m_Clip.frameRate : 30.0);
        public ulong frameCount => (ulong)Math.Round(length * frameRate);
        public uint width => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.width : (uint)(targetTexture != null ? targetTexture.width : 1920);
        public uint height => source == VideoSource.VideoClip && m_Clip != null ? m_Clip.height : (uint)(targetTexture != null ? targetTexture.height : 1080);
        public double time
        {
            get => m_Time;
            // This stub raises seekCompleted from inside the setter; Unity raises it once its
            // asynchronous seek has finished.
            set { m_Time = Math.Max(0, value); seekCompleted?.Invoke(this); }
        }
        public long frame { get => (long)Math.Floor(m_Time * frameRate); set => time = value / (double)frameRate; }

        public void SetDirectAudioVolume(ushort track, float volume) { if (track < volumes.Length) volumes[track] = Mathf.Clamp01(volume); }
        public float GetDirectAudioVolume(ushort track) => track < volumes.Length ? volumes[track] : 0f;
        public void SetDirectAudioMute(ushort track, bool mute) { if (track < mutes.Length) mutes[track] = mute; }
        public bool GetDirectAudioMute(ushort track) => track < mutes.Length && mutes[track];
        /// <summary>
        /// Both bodies are empty: unlike Unity, where these turn a track on or off and send it to
        /// an AudioSource, this stub ignores the call.
        /// </summary>
        public void EnableAudioTrack(ushort track, bool enabled) { }
        public void SetTargetAudioSource(ushort track, AudioSource source) { }

        void Unprepare() { prepared = preparing = false; m_Time = 0; }

        /// <summary>Starts preparing; prepareCompleted comes on the next frame (errorReceived when the source is missing).</summary>
        public void Prepare() { if (!prepared) preparing = true; }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("VideoPlayer.Play: the player is not active"); return; }
            if (prepared && m_Time >= m_Length) m_Time = 0;
            playing = true; paused = false;
            if (!prepared) Prepare();
            else started?.Invoke(this);
        }
        public void Pause() { if (!prepared) Prepare(); playing = true; paused = true; }
        public void Stop() { playing = paused = false; Unprepare(); }
        public void StepForward() { if (prepared) m_Time = Math.Min(m_Length, m_Time + 1.0 / frameRate); }

        bool Load(out string error)
        {
            error = null;
            if (source == VideoSource.VideoClip)
            {
                if (m_Clip == null) { error = "VideoPlayer has no clip"; return false; }
                m_Length = m_Clip.length;
                return true;
            }
            var path = m_Url ?? "";
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            if (path.Length == 0 || !File.Exists(path)) { error = "VideoPlayer cannot play url : " + m_Url; return false; }
            m_Length = ReadMp4Length(path) ?? DefaultLength;
            return true;
        }

        /// <summary>Duration from the mvhd box of an ISO media file (mp4, mov, m4v), or null.</summary>
        internal static double? ReadMp4Length(string path)
        {
            byte[] d;
            try { d = File.ReadAllBytes(path); } catch { return null; }
            for (int i = 4; i + 32 < d.Length; i++)
            {
                if (d[i] != 'm' || d[i + 1] != 'v' || d[i + 2] != 'h' || d[i + 3] != 'd') continue;
                int p = i + 4;
                int version = d[p];
                p += 4;
                uint timescale; ulong duration;
                if (version == 1)
                {
                    if (p + 28 > d.Length) return null;
                    p += 16; timescale = U32(d, p); duration = ((ulong)U32(d, p + 4) << 32) | U32(d, p + 8);
                }
                else { p += 8; timescale = U32(d, p); duration = U32(d, p + 4); }
                return timescale == 0 ? (double?)null : (double)duration / timescale;
            }
            return null;
        }
        static uint U32(byte[] d, int p) => (uint)((d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3]);

        bool IEngineTicked.Gone => destroyed;
        void IEngineTicked.EngineTick(float dt)
        {
            var active = isActiveAndEnabled;
            if (active && !wasActive && playOnAwake && (source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null)) { wasActive = true; Play(); }
            if (!active && wasActive) Stop();
            wasActive = active;
            if (!active) return;
            if (preparing)
            {
                preparing = false;
                if (!Load(out var error)) { playing = false; errorReceived?.Invoke(this, error); if (errorReceived == null) Debug.LogError(error); return; }
                prepared = true;
                m_Time = Math.Min(m_Time, m_Length);
                prepareCompleted?.Invoke(this);
                if (playing && !paused) started?.Invoke(this);
                return;
            }
            if (!prepared || !playing || paused) return;
            m_Time += dt * playbackSpeed;
            if (sendFrameReadyEvents) frameReady?.Invoke(this, frame);
            if (m_Time >= m_Length)
            {
                if (isLooping) m_Time = m_Length > 0 ? m_Time % m_Length : 0;
                else { m_Time = m_Length; playing = false; }
                loopPointReached?.Invoke(this);
            }
        }
    }
}
