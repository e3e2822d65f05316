// Stand-in for DG.Tweening.DOTween: creating tweens (DOTween.To), defaults, and by-target/id control;
// plus the tween manager that advances every running tween once a frame through UnityEngine.PlayerLoop.OnUpdate.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool defaultAutoKill = true;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Create(getter, setter, endValue, duration, FloatPlugin.I);
        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Create(getter, setter, endValue, duration, IntPlugin.I);

        internal static TweenerCore<T1, T2, TOpt> Create<T1, T2, TOpt>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ITweenPlugin<T1, T2, TOpt> plugin)
            where TOpt : struct
        {
            var t = new TweenerCore<T1, T2, TOpt>(getter, setter, endValue, duration, plugin);
            TweenManager.Add(t);
            return t;
        }

        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.ForTarget(targetOrId, t => t.Kill(complete));
        public static int Play(object targetOrId) => TweenManager.ForTarget(targetOrId, t => t.Play());
        public static int Pause(object targetOrId) => TweenManager.ForTarget(targetOrId, t => t.Pause());
        public static int Restart(object targetOrId, bool includeDelay = true) => TweenManager.ForTarget(targetOrId, t => t.Restart(includeDelay));
        public static int Rewind(object targetOrId, bool includeDelay = true) => TweenManager.ForTarget(targetOrId, t => t.Rewind(includeDelay));
        public static int PlayBackwards(object targetOrId) => TweenManager.ForTarget(targetOrId, t => t.PlayBackwards());
        public static int PlayForward(object targetOrId) => TweenManager.ForTarget(targetOrId, t => t.PlayForward());
        public static int Complete(object targetOrId) => TweenManager.ForTarget(targetOrId, t => t.Complete());
        /// <summary>
        /// Counts only playing tweens, so a paused one gives false here; DOTween's IsTweening
        /// counts paused tweens too unless its second argument asks for playing ones only.
        /// </summary>
        public static bool IsTweening(object targetOrId) => TweenManager.Count(targetOrId, true) > 0;

        internal static void ForEachOf(object targetOrId, System.Action<Tween> act) => TweenManager.ForTarget(targetOrId, act);
    }

    /// <summary>The running tweens; advanced by Time.deltaTime after the scripts' Update each frame.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() { PlayerLoop.OnUpdate += Update; }

        internal static void Add(Tween t) { if (!tweens.Contains(t)) tweens.Add(t); }
        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Update()
        {
            var dt = Time.deltaTime * DOTween.timeScale;
            foreach (var t in tweens.ToArray())
                if (t.active) t.DoUpdate(dt * t.timeScale);
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>
        /// A null target or id matches every active tween, so Kill(null) kills all of them here,
        /// whereas DOTween.Kill(null) returns 0 and kills none.
        /// </summary>
        static bool Matches(Tween t, object targetOrId) =>
            targetOrId == null || ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId);

        internal static int ForTarget(object targetOrId, System.Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && Matches(t, targetOrId)) { act(t); n++; }
            return n;
        }

        internal static int Count(object targetOrId, bool playingOnly)
        {
            int n = 0;
            foreach (var t in tweens) if (t.active && Matches(t, targetOrId) && (!playingOnly || t.isPlaying)) n++;
            return n;
        }
    }
}
