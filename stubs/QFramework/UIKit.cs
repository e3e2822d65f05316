// Stand-in for QFramework's UIKit: UIPanel (lifecycle OnInit/OnOpen/OnShow/OnHide/OnClose), panel data,
// UILevel, UIRoot, and UIKit which opens a panel from its view (Resources.Load<GameObject>(panelName)),
// instantiates it under UIRoot, binds the panel's [SerializeField] fields to the children of the same
// name, then runs Init -> Open -> Show; Get/Hide/Close panels by type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    /// <summary>Draw order of panels (later = on top).</summary>
    public enum UILevel
    {
        Bg = -3,
        Bg1 = -2,
        Bot = -1,
        Common = 0,
        Pop = 1,
        PopUI = 2,
    }

    public interface IUIData
    {
    }

    public class UIPanelData : IUIData
    {
    }

    public enum PanelState
    {
        Opening,
        Opened,
        Hide,
        Closed,
    }

    public abstract class UIPanel : MonoBehaviour
    {
        protected IUIData mUIData;

        public UILevel Level { get; internal set; }
        public string PanelName { get; internal set; }
        public PanelState State { get; internal set; } = PanelState.Opening;

        internal void Init(IUIData uiData)
        {
            mUIData = uiData;
            OnInit(uiData);
        }

        public void Open(IUIData uiData = null)
        {
            if (uiData != null) mUIData = uiData;
            State = PanelState.Opened;
            OnOpen(uiData);
        }

        public virtual void Show()
        {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            State = PanelState.Opened;
            OnShow();
        }

        public virtual void Hide()
        {
            State = PanelState.Hide;
            OnHide();
            if (this && gameObject.activeSelf) gameObject.SetActive(false);
        }

        public void HideSelf() => Hide();


        /// <summary>OnClose, ClearUIComponents, then the panel's GameObject is destroyed.</summary>
        public void Close()
        {
            if (State == PanelState.Closed) return;
            State = PanelState.Closed;
            UIKit.Forget(this);
            try { OnClose(); }
            finally
            {
                ClearUIComponents();
                if (this) Destroy(gameObject);
            }
        }

        protected virtual void OnInit(IUIData uiData = null) { }
        protected virtual void OnOpen(IUIData uiData = null) { }
        protected virtual void OnShow() { }
        protected virtual void OnHide() { }
        protected virtual void OnClose() { }
        protected virtual void ClearUIComponents() { }
    }

    /// <summary>The persistent root that holds every panel (its view "UIRoot" also carries ZFrame, ZMouse, ZStylus).</summary>
    public class UIRoot : MonoBehaviour
    {
        static UIRoot mInstance;

        public static UIRoot Instance
        {
            get
            {
                if (mInstance != null) return mInstance;
                mInstance = FindObjectOfType<UIRoot>(true);
                if (mInstance != null) return mInstance;

                GameObject go;
                var template = Resources.Load<GameObject>("UIRoot");
                if (template != null)
                {
                    go = Instantiate(template);
                }
                else
                {
                    Debug.LogError("UIKit: no view \"UIRoot\"; using a bare UIRoot object");
                    go = new GameObject("UIRoot");
                }
                go.name = "UIRoot";
                DontDestroyOnLoad(go);
                mInstance = go.GetComponent<UIRoot>() ?? go.AddComponent<UIRoot>();
                if (!go.activeSelf) go.SetActive(true);
                return mInstance;
            }
        }

        void OnDestroy()
        {
            if (ReferenceEquals(mInstance, this)) mInstance = null;
        }
    }

    public static class UIKit
    {
        static readonly List<UIPanel> mPanels = new List<UIPanel>();
        static Transform mStaging;

        /// <summary>Inactive holder where a new panel is built (fields bound) before it wakes up under UIRoot.</summary>
        static Transform Staging
        {
            get
            {
                if (mStaging != null) return mStaging;
                var go = new GameObject("[UIKit staging]");
                go.SetActive(false);
                Object.DontDestroyOnLoad(go);
                mStaging = go.transform;
                return mStaging;
            }
        }

        /// <summary>Panels currently loaded (open or hidden), bottom first.</summary>
        public static IReadOnlyList<UIPanel> Panels
        {
            get { Prune(); return mPanels.ToArray(); }
        }

        // ---------------------------------------------------------------- open

        /// <summary>Opens the panel when the returned coroutine runs (use .ToAction().Start(...)/StartGlobal(...)).</summary>
        public static IEnumerator OpenPanelAsync<T>(UILevel level = UILevel.Common, IUIData uiData = null,
            string assetBundleName = null, string prefabName = null) where T : UIPanel =>
            OpenPanelAsync(typeof(T), level, uiData, assetBundleName, prefabName);

        /// <summary>
        /// The panel is opened in full on the first step of this coroutine, with the view loaded
        /// synchronously. QFramework's asynchronous open loads the view over several frames.
        /// </summary>
        public static IEnumerator OpenPanelAsync(Type panelType, UILevel level = UILevel.Common, IUIData uiData = null,
            string assetBundleName = null, string prefabName = null)
        {
            OpenPanel(panelType, level, uiData, assetBundleName, prefabName);
            yield break;
        }

        public static T OpenPanel<T>(UILevel level = UILevel.Common, IUIData uiData = null,
            string assetBundleName = null, string prefabName = null) where T : UIPanel =>
            (T)OpenPanel(typeof(T), level, uiData, assetBundleName, prefabName);

        /// <summary>Opens at once: a loaded panel is re-opened (OnOpen, OnShow); a new one is built then Init/Open/Show.</summary>
        public static UIPanel OpenPanel(Type panelType, UILevel level = UILevel.Common, IUIData uiData = null,
            string assetBundleName = null, string prefabName = null)
        {
            if (panelType == null || !typeof(UIPanel).IsAssignableFrom(panelType))
            {
                Debug.LogError("UIKit: " + panelType + " is not a UIPanel");
                return null;
            }
            var panel = GetPanel(panelType);
            if (panel == null)
            {
                panel = Create(panelType, level, prefabName ?? panelType.Name, assetBundleName);
                mPanels.Add(panel);
                panel.Init(uiData);
                if (!panel) return null;
            }
            panel.Open(uiData);
            if (panel) panel.Show();
            return panel;
        }

        static UIPanel Create(Type panelType, UILevel level, string viewName, string altViewName)
        {
            var root = UIRoot.Instance;
            var template = Resources.Load<GameObject>(viewName);
            if (template == null && !string.IsNullOrEmpty(altViewName) && altViewName != viewName)
                template = Resources.Load<GameObject>(altViewName);

            GameObject go;
            if (template != null)
            {
                go = Object.Instantiate(template, Staging);
            }
            else
            {
                Debug.LogError("UIKit: no view \"" + viewName + "\"; " + panelType.Name + " opens on a bare GameObject");
                go = new GameObject(viewName);
                go.transform.SetParent(Staging, false);
            }
            go.name = viewName;
            var panel = (UIPanel)(go.GetComponent(panelType) ?? go.AddComponent(panelType));
            panel.PanelName = viewName;
            panel.Level = level;
            BindFields(panel);

            go.transform.SetParent(root.transform, false);
            PlaceByLevel(panel);
            if (!go.activeSelf) go.SetActive(true);
            return panel;
        }

        /// <summary>Puts the panel after every panel of a lower or equal level and before the higher ones.</summary>
        static void PlaceByLevel(UIPanel panel)
        {
            var t = panel.transform;
            t.SetAsLastSibling();
            var parent = t.parent;
            for (int i = 0; i < parent.childCount; i++)
            {
                var other = parent.GetChild(i).GetComponent<UIPanel>();
                if (other != null && other != panel && other.Level > panel.Level)
                {
                    t.SetSiblingIndex(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Each [SerializeField] field of the panel class (GameObject or Component) still empty is bound to the
        /// child of the same name (shallowest first, inactive ones too). A missing child is made blank, with a warning.
        /// </summary>
        static void BindFields(UIPanel panel)
        {
            for (var type = panel.GetType(); type != null && type != typeof(UIPanel); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(SerializeField), true)) continue;
                    var ft = f.FieldType;
                    bool isGo = ft == typeof(GameObject);
                    if (!isGo && !typeof(Component).IsAssignableFrom(ft)) continue;
                    if (f.GetValue(panel) is Object current && current) continue;

                    var child = FindChild(panel.transform, f.Name);
                    if (child == null)
                    {
                        if (!isGo && ft.IsAbstract) { Debug.LogWarning("UIKit: " + panel.PanelName + " has no child \"" + f.Name + "\""); continue; }
                        Debug.LogWarning("UIKit: " + panel.PanelName + " has no child \"" + f.Name + "\"; made a blank one");
                        var blank = new GameObject(f.Name);
                        blank.transform.SetParent(panel.transform, false);
                        child = blank.transform;
                    }
                    if (isGo) { f.SetValue(panel, child.gameObject); continue; }
                    var comp = child.GetComponent(ft);
                    if (comp == null)
                    {
                        if (ft.IsAbstract) { Debug.LogWarning("UIKit: " + panel.PanelName + "/" + f.Name + " has no " + ft.Name); continue; }
                        if (ft != typeof(Transform) && ft != typeof(RectTransform))
                            Debug.LogWarning("UIKit: " + panel.PanelName + "/" + f.Name + " has no " + ft.Name + "; added one");
                        comp = child.gameObject.AddComponent(ft);
                    }
                    f.SetValue(panel, comp);
                }
            }
        }

        static Transform FindChild(Transform root, string name)
        {
            var queue = new Queue<Transform>();
            for (int i = 0; i < root.childCount; i++) queue.Enqueue(root.GetChild(i));
            while (queue.Count > 0)
            {
                var t = queue.Dequeue();
                if (t.name == name) return t;
                for (int i = 0; i < t.childCount; i++) queue.Enqueue(t.GetChild(i));
            }
            return null;
        }

        // ---------------------------------------------------------------- get / hide / close

        static void Prune() => mPanels.RemoveAll(p => p == null);

        internal static void Forget(UIPanel panel) => mPanels.Remove(panel);

        public static T GetPanel<T>() where T : UIPanel => (T)GetPanel(typeof(T));

        /// <summary>The loaded panel of that type (open or hidden), or null.</summary>
        public static UIPanel GetPanel(Type panelType)
        {
            Prune();
            return mPanels.FirstOrDefault(p => p.GetType() == panelType) ?? mPanels.FirstOrDefault(p => panelType.IsInstanceOfType(p));
        }

        public static void HidePanel<T>() where T : UIPanel => HidePanel(typeof(T));

        public static void HidePanel(Type panelType)
        {
            var panel = GetPanel(panelType);
            if (panel != null) panel.Hide();
        }

        public static void ClosePanel<T>() where T : UIPanel => ClosePanel(typeof(T));

        public static void ClosePanel(Type panelType)
        {
            var panel = GetPanel(panelType);
            if (panel != null) panel.Close();
        }

        public static void ClosePanel(UIPanel panel)
        {
            if (panel != null) panel.Close();
        }

        public static void CloseAllPanel()
        {
            Prune();
            foreach (var p in mPanels.ToArray()) p.Close();
        }
    }
}
