// Stand-in for UnityEngine.Animator: it records the state asked for (Play), its parameters and the state's
// normalized time, which advances over frames at `speed` over the state's clip length (1 s when unknown).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public bool isLooping { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public int shortNameHash => Animator.StringToHash(stateName);
        public int fullPathHash => Animator.StringToHash("Base Layer." + stateName);
        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public class Animator : Behaviour, IEngineTicked
    {
        public Animator() { EngineTicker.Add(this); }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized => gameObject != null && gameObject.activeInHierarchy;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;

        [EngineState] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [EngineState] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [EngineState] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [EngineState] readonly HashSet<string> triggers = new HashSet<string>();
        [EngineState] string state = "";
        [EngineState] float normalized;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (var ch in name ?? "") h = (h ^ ch) * 16777619;
                return h;
            }
        }

        float StateLength
        {
            get
            {
                var clip = runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == state);
                return clip != null && clip.length > 0 ? clip.length : 1f;
            }
        }
        bool StateLoops => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == state)?.isLooping ?? false;

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        /// <summary>Switches to the state; normalizedTime (when given) is where it starts (0 = start, 1 = end).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (stateName != state) normalized = 0;
            state = stateName ?? "";
            if (!float.IsNegativeInfinity(normalizedTime)) normalized = normalizedTime;
        }
        /// <summary>
        /// Unity blends into the state over transitionDuration, and IsInTransition is true
        /// meanwhile; this stub ignores the duration, switches at once, and IsInTransition always
        /// returns false.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName, -1, 0f);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) => Play(stateName, layer, normalizedTime);
        public void Rebind() { state = ""; normalized = 0; }
        /// <summary>Advances the animator by deltaTime now (Unity's manual update).</summary>
        public void Update(float deltaTime) => Advance(deltaTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { stateName = state, normalizedTime = normalized, length = StateLength, speed = speed, loop = StateLoops };
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>
        /// Parameters and triggers are only stored: in Unity they drive the controller's
        /// transitions, and a trigger is cleared when a transition uses it, but here nothing reads
        /// them to change the state.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        void Advance(float dt)
        {
            if (state.Length == 0) return;
            normalized += dt * speed / StateLength;
            if (normalized < 0) normalized = 0;
        }

        bool IEngineTicked.Gone => destroyed;
        void IEngineTicked.EngineTick(float dt) { if (isActiveAndEnabled) Advance(dt); }
    }
}
