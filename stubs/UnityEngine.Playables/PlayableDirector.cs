// Stand-in for UnityEngine.Playables: a PlayableDirector plays its time forward over frames (at the speed of
// its graph's root playable) up to its duration, then holds, loops or stops as its extrapolationMode says.
// Timelines are not evaluated: Evaluate only records the time evaluated.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    public class PlayableAsset : ScriptableObject
    {
        [SerializeField] double m_Duration;
        public virtual double duration { get => m_Duration; set => m_Duration = value; }
    }

    public struct Playable
    {
        readonly PlayableDirector owner;
        readonly int version;
        internal Playable(PlayableDirector owner, int version) { this.owner = owner; this.version = version; }
        public static Playable Null => default;
        public bool IsValid() => owner != null && version != 0 && owner.GraphVersion == version;
        public void SetSpeed(double value) { if (IsValid()) owner.GraphSpeed = value; }
        public double GetTime() => IsValid() ? owner.time : 0;
        public void SetTime(double value) { if (IsValid()) owner.time = value; }
        public double GetDuration() => IsValid() ? owner.duration : 0;
        public PlayState GetPlayState() => IsValid() ? owner.state : PlayState.Paused;
    }

    public struct PlayableGraph
    {
        readonly PlayableDirector owner;
        readonly int version;
        internal PlayableGraph(PlayableDirector owner, int version) { this.owner = owner; this.version = version; }
        public bool IsValid() => owner != null && version != 0 && owner.GraphVersion == version;
        public bool IsPlaying() => IsValid() && owner.state == PlayState.Playing;
        public int GetRootPlayableCount() => IsValid() ? 1 : 0;
        public Playable GetRootPlayable(int index) => IsValid() && index == 0 ? new Playable(owner, version) : Playable.Null;
        public void Evaluate() => owner?.Evaluate();
        public void Evaluate(float deltaTime) { if (IsValid()) { owner.time += deltaTime; owner.Evaluate(); } }
        public void Destroy() { if (IsValid()) owner.DestroyGraph(); }
    }

    public class PlayableDirector : Behaviour, IEngineTicked
    {
        public PlayableDirector() { EngineTicker.Add(this); }

        [SerializeField] PlayableAsset m_PlayableAsset;
        [SerializeField] double m_Duration;
        public PlayableAsset playableAsset { get => m_PlayableAsset; set { m_PlayableAsset = value; DestroyGraph(); } }
        /// <summary>The asset's duration; without an asset, the duration set here (timelines are not loaded).</summary>
        public double duration { get => m_PlayableAsset != null ? m_PlayableAsset.duration : m_Duration; set => m_Duration = value; }
        public double time { get; set; }
        public double initialTime { get; set; }
        public bool playOnAwake { get; set; } = true;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public PlayState state { get; private set; } = PlayState.Paused;
        /// <summary>The last time Evaluate showed.</summary>
        public double evaluatedTime { get; private set; }

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        static int nextVersion = 1;
        [EngineState] internal int GraphVersion;
        [EngineState] internal double GraphSpeed = 1;
        [EngineState] bool wasActive;

        public PlayableGraph playableGraph => new PlayableGraph(this, GraphVersion);

        public void RebuildGraph() { GraphVersion = nextVersion++; GraphSpeed = 1; }
        internal void DestroyGraph() { GraphVersion = 0; }

        public void Play()
        {
            if (GraphVersion == 0) RebuildGraph();
            state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode) { extrapolationMode = mode; Play(asset); }
        public void Pause() { if (state != PlayState.Playing) return; state = PlayState.Paused; paused?.Invoke(this); }
        public void Resume() { if (GraphVersion == 0) RebuildGraph(); state = PlayState.Playing; played?.Invoke(this); }
        /// <summary>Stops: the graph is destroyed and time goes back to initialTime.</summary>
        public void Stop()
        {
            var was = GraphVersion != 0 || state == PlayState.Playing;
            state = PlayState.Paused;
            DestroyGraph();
            time = initialTime;
            if (was) stopped?.Invoke(this);
        }
        public void Evaluate() => evaluatedTime = time;
        /// <summary>
        /// Unlike Unity, whose DeferredEvaluate waits for the next update to evaluate the graph,
        /// this stub evaluates at once, so evaluatedTime takes the current time before this call
        /// returns.
        /// </summary>
        public void DeferredEvaluate() => Evaluate();

        bool IEngineTicked.Gone => destroyed;
        void IEngineTicked.EngineTick(float dt)
        {
            var active = isActiveAndEnabled;
            if (active && !wasActive && playOnAwake) { wasActive = true; time = initialTime; Play(); }
            if (!active && wasActive) Stop();
            wasActive = active;
            if (!active || state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
            time += dt * GraphSpeed;
            Evaluate();
            var d = duration;
            if (time < d) return;
            switch (extrapolationMode)
            {
                case DirectorWrapMode.Loop: time = d > 0 ? time % d : 0; break;
                case DirectorWrapMode.Hold: time = d; break;
                default: Stop(); break;
            }
        }
    }
}
