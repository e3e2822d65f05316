// Stand-in for DOTween Pro's DOTweenAnimation component: an inspector-configured tween on its GameObject
// (created in Awake, played at once when autoPlay), driven by DOPlay/DOPause/DORestart/DOPlayBackwards/…
using System;
using System.Linq;
using System.Reflection;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween Pro's animation-type enum also has kinds such as Text, the Punch and Shake kinds and
    /// the Camera kinds, which this stub lacks, so inspector values naming them have no counterpart
    /// here.
    /// </summary>
    public enum DOTweenAnimationType
    {
        None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade, UIWidthHeight, FillAmount,
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public LoopType loopType = LoopType.Restart;
        public int loops = 1;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool autoKill = true;
        public bool autoPlay = true;
        public bool autoGenerate = true;
        public bool isActive = true;
        public bool targetIsSelf = true;
        public GameObject targetGO;
        public bool useTargetAsV3;
        public Transform endValueTransform;
        public float endValueFloat;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public Color endValueColor = new Color(1, 1, 1, 1);
        public bool optionalBool0;
        public RotateMode optionalRotationMode = RotateMode.Fast;
        /// <summary>As in DOTween Pro: onComplete is raised when the tween completes (playing forwards) only when
        /// hasOnComplete is set; otherwise CreateTween sets it to null.</summary>
        public bool hasOnComplete;
        /// <summary>
        /// DOTween Pro also offers onStart, onPlay, onUpdate, onStepComplete and onRewind events,
        /// each with its own has-flag; this stub keeps only onComplete.
        /// </summary>
        public UnityEvent onComplete = new UnityEvent();

        [EngineState] public Tween tween;
        [EngineState] bool tweenCreated;

        void Awake()
        {
            // DOTween Pro's Awake does not build a Move tween that uses useTargetAsV3, leaving it
            // to Start so the target transform is in place; this stub builds every type here.
            if (!isActive || !autoGenerate) return;
            CreateTween();
        }

        void Start()
        {
            // DOTween Pro's Start also returns when autoGenerate is false, whereas this stub still
            // calls CreateTween then, so a component with autoGenerate off gets its tween in
            // Start.
            if (tweenCreated || !isActive) return;
            CreateTween();
        }

        void OnDestroy()
        {
            if (tween != null && tween.active) tween.Kill(false);
            tween = null;
        }

        /// <summary>Builds the tween from the inspector values (paused unless autoPlay).</summary>
        public void CreateTween()
        {
            tweenCreated = true;
            var go = !targetIsSelf && targetGO != null ? targetGO : gameObject;
            var t = Build(go);
            if (t == null)
            {
                if (animationType != DOTweenAnimationType.None)
                    Debug.LogWarning("DOTweenAnimation on " + name + ": nothing to tween for " + animationType);
                return;
            }
            tween = t;
            t.target = go;
            if (!string.IsNullOrEmpty(id)) t.id = id;
            t.easeType = easeType;
            t.delay = delay;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            t.autoKill = autoKill;
            if (isFrom) From(t, isRelative); else t.isRelative = isRelative;
            var self = t;
            if (hasOnComplete && onComplete != null) t.onComplete = () => onComplete?.Invoke();
            else onComplete = null;
            t.onKill = () => { if (ReferenceEquals(tween, self)) tween = null; };
            if (!autoPlay) t.isPlaying = false;
        }

        Tween Build(GameObject go)
        {
            var tr = go.transform;
            var v3 = useTargetAsV3 && endValueTransform != null ? endValueTransform.position : endValueV3;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    return tr is RectTransform rt && !(useTargetAsV3 && endValueTransform != null)
                        ? rt.DOAnchorPos3D(v3, duration)
                        : tr.DOMove(v3, duration);
                case DOTweenAnimationType.LocalMove: return tr.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.Rotate: return tr.DORotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.LocalRotate: return tr.DOLocalRotate(endValueV3, duration, optionalRotationMode);
                case DOTweenAnimationType.Scale:
                    return tr.DOScale(optionalBool0 ? new Vector3(endValueFloat, endValueFloat, endValueFloat) : endValueV3, duration);
                case DOTweenAnimationType.UIWidthHeight:
                    if (!(tr is RectTransform r)) return null;
                    var size = optionalBool0 ? new Vector2(endValueFloat, endValueFloat) : endValueV2;
                    return DOTween.Create(() => r.sizeDelta, x => r.sizeDelta = x, size, duration, Vector2Plugin.I);
                case DOTweenAnimationType.Color:
                    return ColorTween(go, endValueColor, false);
                case DOTweenAnimationType.Fade:
                    var alpha = FloatMember(go, "alpha", true);
                    if (alpha != null) return DOTween.To(() => (float)alpha.Get(), x => alpha.Set(x), endValueFloat, duration);
                    var c = endValueColor; c.a = endValueFloat;
                    return ColorTween(go, c, true);
                case DOTweenAnimationType.FillAmount:
                    var fill = FloatMember(go, "fillAmount", false);
                    return fill == null ? null : DOTween.To(() => (float)fill.Get(), x => fill.Set(x), endValueFloat, duration);
                default: return null;
            }
        }

        static void From(Tween t, bool relative)
        {
            switch (t)
            {
                case TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> a: a.SetFrom(relative); break;
                case TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> b: b.SetFrom(relative); break;
                case TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions> c: c.SetFrom(relative); break;
                case TweenerCore<Color, Color, Plugins.Options.ColorOptions> d: d.SetFrom(relative); break;
                case TweenerCore<float, float, Plugins.Options.FloatOptions> e: e.SetFrom(relative); break;
            }
        }

        // The colour/alpha of whatever the object shows (a Graphic, a TMP text, a CanvasGroup, a renderer's material),
        // found by member name so that any such component works.
        sealed class Member
        {
            internal object owner; internal PropertyInfo prop; internal FieldInfo field;
            internal object Get() => prop != null ? prop.GetValue(owner) : field.GetValue(owner);
            internal void Set(object v) { if (prop != null) prop.SetValue(owner, v); else field.SetValue(owner, v); }
        }

        static Member Find(object owner, string name, Type type)
        {
            var p = owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.PropertyType == type && x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0);
            if (p != null) return new Member { owner = owner, prop = p };
            var f = owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && x.FieldType == type);
            return f != null ? new Member { owner = owner, field = f } : null;
        }

        static Member FloatMember(GameObject go, string name, bool onlyWithoutColor)
        {
            foreach (var comp in go.GetComponents<Component>())
            {
                if (comp is Transform) continue;
                if (onlyWithoutColor && Find(comp, "color", typeof(Color)) != null) continue;
                var m = Find(comp, name, typeof(float));
                if (m != null) return m;
            }
            return null;
        }

        Tween ColorTween(GameObject go, Color end, bool alphaOnly)
        {
            Member m = null;
            foreach (var comp in go.GetComponents<Component>())
            {
                if (comp is Transform) continue;
                m = Find(comp, "color", typeof(Color));
                if (m != null) break;
            }
            if (m == null)
                foreach (var comp in go.GetComponents<Component>())
                {
                    if (comp is Transform) continue;
                    var mat = comp.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .FirstOrDefault(x => x.Name == "material" && x.CanRead && x.GetIndexParameters().Length == 0);
                    var matObj = mat?.GetValue(comp);
                    if (matObj != null && (m = Find(matObj, "color", typeof(Color))) != null) break;
                }
            if (m == null) return null;
            var member = m;
            return ShortcutExtensions.ToColor(null, () => (Color)member.Get(), x => member.Set(x), end, duration, alphaOnly);
        }

        // ---------- control: like DOTween Pro, these act on every tween whose target is this GameObject ----------
        void Each(Action<Tween> act)
        {
            DOTween.ForEachOf(gameObject, act);
            if (tween != null && tween.active && !ReferenceEquals(tween.target, gameObject)) act(tween);
        }

        void EnsureTween()
        {
            if ((tween == null || !tween.active) && isActive) CreateTween();
        }

        public void DOPlay() { EnsureTween(); Each(t => t.Play()); }
        public void DOPause() => Each(t => t.Pause());
        public void DORestart() { EnsureTween(); Each(t => t.Restart(true)); }
        public void DORewind() => Each(t => t.Rewind(true));
        public void DOPlayBackwards() => Each(t => t.PlayBackwards());
        public void DOPlayForward() { EnsureTween(); Each(t => t.PlayForward()); }
        public void DOComplete() => Each(t => t.Complete());
        public void DOKill() { Each(t => t.Kill(false)); tween = null; }
    }
}
