// Stand-in for UnityEngine.EventSystems: UIBehaviour, EventSystem (current, selection, IsPointerOverGameObject),
// BaseEventData/PointerEventData, the pointer/drag/select handler interfaces, ExecuteEvents (delivery to a
// GameObject's handlers, as Unity does it) and EventTriggerType. No UI raycasting: the host says which object the
// pointer is on through EventSystem.current.Hover / PointerDown / PointerUp / Click / DragBy / Scroll.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used => m_Used;
        public virtual void Reset() => m_Used = false;
        public virtual void Use() => m_Used = true;
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        public GameObject selectedObject { get => system?.currentSelectedGameObject; set => system?.SetSelectedGameObject(value, this); }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance;
        public float index;
        public int depth;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        /// <summary>
        /// Only gameObject decides validity here, since there is no raycaster module; Unity's
        /// RaycastResult also needs a module to be valid.
        /// </summary>
        public bool isValid => gameObject != null;
        public void Clear() => this = default;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        GameObject press;
        public GameObject pointerPress { get => press; set { if (press != value) { lastPress = press; press = value; } } }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerClick { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; } = -1;
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; } = true;
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        /// <summary>
        /// Both cameras are always null in this stub, since nothing raycasts; in Unity they come
        /// from the camera of the raycaster that hit the object.
        /// </summary>
        public Camera enterEventCamera => null;
        public Camera pressEventCamera => null;
        public bool IsPointerMoving() => delta.magnitude > 0f;
        public bool IsScrolling() => scrollDelta.magnitude > 0f;
        public override string ToString() => $"<b>Position</b>: {position}\n<b>delta</b>: {delta}\n<b>pointerEnter</b>: {pointerEnter}\n<b>pointerPress</b>: {pointerPress}\n<b>pointerDrag</b>: {pointerDrag}";
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (!(data is T t)) throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T));
            return t;
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IScrollHandler> scrollHandler { get; } = (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler { get; } = (h, d) => h.OnUpdateSelected(d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);
        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (h, d) => h.OnCancel(d);

        /// <summary>The components of the object that handle T and may receive events (enabled behaviours of an active object).</summary>
        static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (target == null || !target.activeInHierarchy) return list;
            foreach (var c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            return list;
        }

        /// <summary>Calls the handler on every component of target that implements T; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        /// <summary>Sends the event to the first object from root upwards that handles it; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem currentSystem;

        /// <summary>The active event system; one is made (and kept across scenes) when the scene has none.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentSystem != null && currentSystem) return currentSystem;
                currentSystem = systems.FirstOrDefault(s => s && s.isActiveAndEnabled);
                // Unity's EventSystem.current gives null when no system is enabled, but this
                // getter builds one instead, so callers here never see null.
                if (currentSystem == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    currentSystem = go.AddComponent<EventSystem>();
                }
                return currentSystem;
            }
            set => currentSystem = value;
        }

        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        /// <summary>
        /// Nothing in this stub reads this value: DragBy begins a drag on the first move of any
        /// length, while Unity's input modules wait for this many pixels of movement when
        /// useDragThreshold is set.
        /// </summary>
        public int pixelDragThreshold = 10;
        GameObject selected;
        bool selecting;
        PointerEventData pointer;

        public GameObject currentSelectedGameObject => selected != null && selected ? selected : null;
        public bool alreadySelecting => selecting;
        /// <summary>
        /// Always true in this stub; in Unity this follows application focus.
        /// </summary>
        public bool isFocused => true;

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); if (currentSystem == null || !currentSystem) currentSystem = this; }
        void OnDisable() { systems.Remove(this); if (currentSystem == this) currentSystem = null; }

        public void SetSelectedGameObject(GameObject go) => SetSelectedGameObject(go, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject go, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + go + " while already selecting an object."); return; }
            selecting = true;
            try
            {
                if (go == currentSelectedGameObject) return;
                ExecuteEvents.Execute(currentSelectedGameObject, pointer, ExecuteEvents.deselectHandler);
                selected = go;
                ExecuteEvents.Execute(go, pointer, ExecuteEvents.selectHandler);
            }
            finally { selecting = false; }
        }

        /// <summary>True while the host's pointer is on a UI object (after Hover, during a press or a click).</summary>
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// pointerId is ignored, so the one host pointer answers for every id, and no raycast is
        /// done, only a check that it is on an active object; Unity asks the input module about the
        /// pointer with that id.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => pointer != null && pointer.pointerEnter != null && pointer.pointerEnter && pointer.pointerEnter.activeInHierarchy;

        // ---------- the host's pointer ----------
        PointerEventData Pointer => pointer ??= new PointerEventData(this) { pointerId = -1 };

        static Vector2 ScreenPos(GameObject go) => go != null ? (Vector2)go.transform.position : (Vector2)Input.mousePosition;

        static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (var t = a.transform; t != null; t = t.parent)
                if (b.transform.IsChildOf(t)) return t;
            return null;
        }

        /// <summary>The pointer moves onto go (null: off every object): exit/enter go to the objects left and entered,
        /// up to their common parent, as Unity does.</summary>
        public void Hover(GameObject go)
        {
            var e = Pointer;
            var old = e.pointerEnter != null && e.pointerEnter ? e.pointerEnter : null;
            var pos = ScreenPos(go);
            e.delta = go == null ? Vector2.zero : pos - e.position;
            if (go != null) e.position = pos;
            // The raycast has no module, distance or depth, and its world position is only the
            // screen position, unlike a real hit point in Unity.
            e.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = e.position, worldPosition = e.position };
            if (old == go) return;
            var common = CommonRoot(old, go);
            if (old != null)
                for (var t = old.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerExitHandler);
                    e.hovered.Remove(t.gameObject);
                }
            e.pointerEnter = go;
            if (go != null)
                for (var t = go.transform; t != null && t != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler);
                    if (!e.hovered.Contains(t.gameObject)) e.hovered.Add(t.gameObject);
                }
        }
        public void Unhover() => Hover(null);

        /// <summary>The left button goes down on go (the pointer moves there first).</summary>
        public void PointerDown(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Hover(go);
            var e = Pointer;
            e.button = button;
            e.eligibleForClick = true;
            e.delta = Vector2.zero;
            e.dragging = false;
            e.useDragThreshold = true;
            e.pressPosition = e.position;
            e.pointerPressRaycast = e.pointerCurrentRaycast;
            var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
            if (selectHandler != currentSelectedGameObject) SetSelectedGameObject(null, e);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            float time = Time.unscaledTime;
            if (pressed != null && pressed == e.lastPress && time - e.clickTime < 0.3f) e.clickCount++; else e.clickCount = 1;
            e.clickTime = time;
            e.pointerPress = pressed;
            e.rawPointerPress = go;
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (e.pointerDrag != null) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.initializePotentialDrag);
        }

        /// <summary>While the button is down, the pointer moves by delta: the first move begins a drag.</summary>
        public void DragBy(Vector2 delta)
        {
            var e = Pointer;
            e.delta = delta;
            e.position += delta;
            if (e.pointerDrag == null) return;
            if (!e.dragging)
            {
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                e.dragging = true;
                if (e.pointerPress != e.pointerDrag)
                {
                    ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                    e.eligibleForClick = false;
                    e.pointerPress = null;
                    e.rawPointerPress = null;
                }
            }
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        /// <summary>The button comes up where the pointer is (over): up, then click on the pressed object when
        /// it is still the one under the pointer, or drop/end-drag after a drag.</summary>
        public void PointerUp(GameObject over = null)
        {
            var e = Pointer;
            var cur = over ?? e.pointerEnter;
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(cur);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
            {
                e.pointerClick = clickHandler;
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
            }
            else if (e.pointerDrag != null && e.dragging)
                ExecuteEvents.ExecuteHierarchy(cur, e, ExecuteEvents.dropHandler);
            e.eligibleForClick = false;
            e.pointerPress = null;
            e.rawPointerPress = null;
            if (e.pointerDrag != null && e.dragging) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
            e.dragging = false;
            e.pointerDrag = null;
        }

        /// <summary>A whole click on go: enter, down, up, click, and the pointer leaves again.</summary>
        public void Click(GameObject go)
        {
            PointerDown(go);
            PointerUp(go);
            Unhover();
        }

        /// <summary>The wheel turns over go (ScrollRect and other IScrollHandlers).</summary>
        public void Scroll(GameObject go, Vector2 scrollDelta)
        {
            Hover(go);
            var e = Pointer;
            e.scrollDelta = scrollDelta;
            ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.scrollHandler);
            e.scrollDelta = Vector2.zero;
        }

        /// <summary>Submit (Enter key) on the selected object.</summary>
        public void Submit()
        {
            if (currentSelectedGameObject != null) ExecuteEvents.Execute(currentSelectedGameObject, new BaseEventData(this), ExecuteEvents.submitHandler);
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16,
    }

}
