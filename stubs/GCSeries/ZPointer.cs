// Stand-in for the GCSeries (zSpace-style) pointers in GCSeries.Core.Input: ZPointer with its hover events
// OnObjectEntered / OnObjectExited, and the ZMouse / ZStylus pointers. Nothing is ray-cast here: the host
// moves a pointer onto an object with Hover(go) (or ZMouse.HoverMouse(go)) and off it with Hover(null).
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GCSeries.Core.Input
{
    public class ZPointer : MonoBehaviour
    {
        [Serializable] public class IntersectionEvent : UnityEvent<ZPointer, GameObject> { }

        /// <summary>Raised with (pointer, object) when the pointer starts pointing at an object.</summary>
        public IntersectionEvent OnObjectEntered = new IntersectionEvent();
        /// <summary>Raised with (pointer, object) when the pointer stops pointing at an object.</summary>
        public IntersectionEvent OnObjectExited = new IntersectionEvent();

        [EngineState] GameObject hovered;

        /// <summary>Host helper: the pointer moves onto target (null: onto nothing). Raises OnObjectExited
        /// for the object it leaves, then OnObjectEntered for the new one; nothing when it stays on the same object.</summary>
        public void Hover(GameObject target)
        {
            if (target == null) target = null; // a destroyed object counts as nothing
            if (ReferenceEquals(hovered, target)) return;
            var left = hovered;
            hovered = target;
            if (!ReferenceEquals(left, null)) OnObjectExited.Invoke(this, left);
            if (target != null) OnObjectEntered.Invoke(this, target);
        }

        /// <summary>Host helper: the pointer leaves whatever it points at.</summary>
        public void Unhover() => Hover(null);

        void Update()
        {
            // an object that is destroyed or hidden can no longer be under the pointer
            if (!ReferenceEquals(hovered, null) && (hovered == null || !hovered.activeInHierarchy)) Hover(null);
        }

        void OnDisable() => Hover(null);
    }

    public class ZMouse : ZPointer
    {
        /// <summary>Host helper: the first active ZMouse points at target (null: at nothing); false when there is no mouse pointer.</summary>
        public static bool HoverMouse(GameObject target)
        {
            var mouse = FindObjectOfType<ZMouse>();
            if (mouse == null) return false;
            mouse.Hover(target);
            return true;
        }
    }

    public class ZStylus : ZPointer { }
}
