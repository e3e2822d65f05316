// Stand-in for QFramework's fluent extension methods (the ones the project calls): As<T>,
// GetOrAddComponent, Position()/EulerAngles() on GameObjects and Components, OnPointerEnterEvent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QFramework
{
    public static class ObjectExtensions
    {
        /// <summary>Cast with 'as': null when the object is not a T.</summary>
        public static T As<T>(this object self) where T : class => self as T;
    }

    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject self) where T : Component
        {
            var c = self.GetComponent<T>();
            return c != null ? c : self.AddComponent<T>();
        }

        public static T GetOrAddComponent<T>(this Component self) where T : Component => self.gameObject.GetOrAddComponent<T>();
    }

    public static class TransformExtensions
    {
        public static Vector3 Position(this GameObject self) => self.transform.position;
        public static Vector3 Position(this Component self) => self.transform.position;
        public static Vector3 EulerAngles(this GameObject self) => self.transform.eulerAngles;
        public static Vector3 EulerAngles(this Component self) => self.transform.eulerAngles;
    }

    public static class PointerEventExtensions
    {
        /// <summary>Calls the action each time the pointer enters the object (through a small IPointerEnterHandler trigger).</summary>
        public static IUnRegister OnPointerEnterEvent(this Component self, Action<PointerEventData> onPointerEnter)
        {
            var trigger = self.gameObject.GetOrAddComponent<OnPointerEnterEventTrigger>();
            trigger.Handlers.Add(onPointerEnter);
            return new CustomUnRegister(() => trigger.Handlers.Remove(onPointerEnter));
        }
    }

    public class OnPointerEnterEventTrigger : MonoBehaviour, IPointerEnterHandler
    {
        [EngineState] internal readonly List<Action<PointerEventData>> Handlers = new List<Action<PointerEventData>>();

        public void OnPointerEnter(PointerEventData eventData)
        {
            foreach (var h in Handlers.ToArray()) h?.Invoke(eventData);
        }
    }
}
