// Stand-in for UnityEngine.GameObject / Component / Behaviour / MonoBehaviour: the object tree,
// components, active flags and the MonoBehaviour messages (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        /// <summary>The root objects of every loaded scene (the host's hierarchy view).</summary>
        public static GameObject[] AllRoots() => Roots.Where(r => !r.destroyed).ToArray();
        [EngineState] internal readonly List<Component> components = new List<Component>();
        [EngineState] internal int sceneHandle;
        [EngineState] internal bool asset;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool register, bool rect = false)
        {
            this.name = name;
            var tr = rect ? new RectTransform() : new Transform();
            tr.gameObject = this;
            components.Add(tr);
            if (register) AddRoot(this);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!Roots.Contains(go)) Roots.Add(go);
            go.sceneHandle = SceneManagement.SceneManager.ActiveHandle;
        }

        public Transform transform => components.Count > 0 ? (Transform)components[0] : null;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && !asset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// Any string is compared as it stands, unlike Unity, which logs an error when the tag is
        /// not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public SceneManagement.Scene scene => new SceneManagement.Scene(transform.root.gameObject.sceneHandle);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            RefreshTree();
        }

        // ---------- components ----------
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform r) return r;
                var rt = new RectTransform();
                rt.TakeOver(transform);
                components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var rt in req.types) if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            RefreshTree();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        /// <summary>
        /// Inactive objects are searched too, and so are their parents, unlike Unity, whose default
        /// form skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string method) => SendMessage(method, null);
        /// <summary>
        /// A name that no script has is ignored without a word, unlike Unity, whose default
        /// SendMessage logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string method, object arg)
        {
            foreach (var mb in GetComponents<MonoBehaviour>()) mb.Message(method, arg);
        }

        // ---------- finding ----------
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var path = name.TrimStart('/');
            var parts = path.Split('/');
            foreach (var root in Roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                if (parts.Length > 1 || name.StartsWith("/"))
                {
                    if (root.name != parts[0]) continue;
                    var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    var g = root.SelfAndDescendants().FirstOrDefault(x => x.name == name && x.activeInHierarchy);
                    if (g != null) return g;
                }
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Roots.ToArray().SelectMany(r => r.SelfAndDescendants()).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        // ---------- engine internals ----------
        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        /// <summary>Brings every MonoBehaviour of the tree in line with its active/enabled state.</summary>
        internal void RefreshTree()
        {
            foreach (var g in SelfAndDescendants().ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && !b.destroyed) b.Refresh();
        }
        internal void ActivateTree() => RefreshTree();

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentTransform = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        internal void DestroyTree()
        {
            var all = SelfAndDescendants().ToArray();
            foreach (var g in all)
                foreach (var c in g.components.ToArray()) if (c is Behaviour b) b.Shutdown(false);
            foreach (var g in all)
                foreach (var c in g.components.ToArray()) if (c is Behaviour b) b.Shutdown(true);
            transform.DetachFromParent();
            Roots.Remove(this);
            foreach (var g in all)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
        }
    }

    public class Component : Object
    {
        [EngineState] internal GameObject go;
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string method) => go.SendMessage(method);

        internal virtual void DestroyComponent()
        {
            if (this is Transform) { go.DestroyTree(); return; }
            if (this is Behaviour b) { b.Shutdown(false); b.Shutdown(true); }
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [EngineState] internal bool awoken, on, started;
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; Refresh(); }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;

        internal void Refresh()
        {
            if (destroyed || go == null || go.destroyed) return;
            var activeNow = go.activeInHierarchy;
            if (activeNow && !awoken)
            {
                awoken = true;
                if (this is MonoBehaviour mb0) { PlayerLoop.Register(mb0); mb0.Message("Awake"); }
            }
            var shouldBeOn = activeNow && isEnabled && awoken;
            if (shouldBeOn == on) return;
            on = shouldBeOn;
            if (this is MonoBehaviour mb)
            {
                // Coroutines stop whenever the behaviour goes off, including through enabled =
                // false, unlike Unity, which stops them when the object is deactivated but keeps
                // them running when only the script is disabled.
                if (!on) mb.StopAllCoroutinesInternal();
                mb.Message(on ? "OnEnable" : "OnDisable");
            }
        }

        internal void Shutdown(bool destroy)
        {
            if (!destroy)
            {
                if (on) { on = false; if (this is MonoBehaviour mb) { mb.StopAllCoroutinesInternal(); mb.Message("OnDisable"); } }
                return;
            }
            if (awoken && this is MonoBehaviour m) { awoken = false; m.Message("OnDestroy"); }
            destroyed = true;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        [EngineState] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a message method (Awake, Update, OnMouseDown…) if the script has one; exceptions are logged as Unity does.</summary>
        internal object Message(string name, object arg = null)
        {
            var m = FindMessage(GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && !destroyed) StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)FindMessage(GetType(), methodName).Invoke(this, null));
        public void StopCoroutine(Coroutine co) { if (co != null) { co.Stop(); coroutines.Remove(co); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.Routine == routine).ToArray()) StopCoroutine(co);
        }
        public void StopAllCoroutines() => StopAllCoroutinesInternal();
        internal void StopAllCoroutinesInternal()
        {
            foreach (var co in coroutines.ToArray()) co.Stop();
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) =>
            PlayerLoop.Schedule(Time.time + time, () => { if (this) Message(methodName); }, this, methodName);
        public void CancelInvoke() => PlayerLoop.CancelScheduled(this, null);
        public void CancelInvoke(string methodName) => PlayerLoop.CancelScheduled(this, methodName);
        public bool IsInvoking(string methodName) => PlayerLoop.IsScheduled(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type[] types;
        public RequireComponent(Type type) { types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { types = new[] { type, type2 }; }
    }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    /// <summary>
    /// Nothing here reads this attribute, so AddComponent adds a second copy of such a component,
    /// unlike Unity, which refuses it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
