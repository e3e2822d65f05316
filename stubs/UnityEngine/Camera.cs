// Stand-in for UnityEngine.Camera (a pinhole projection from its transform onto Screen.width × Screen.height,
// or onto its targetTexture) and for the engine's OnMouse* messages (SendMouseEvents), which follow Input's
// mouse through the cameras' rays to colliders, once a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;

        public int pixelWidth => (int)(ScreenWidth * rect.width);
        public int pixelHeight => (int)(ScreenHeight * rect.height);
        public Rect pixelRect => new Rect(rect.x * ScreenWidth, rect.y * ScreenHeight, pixelWidth, pixelHeight);
        float ScreenWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float ScreenHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect { get => aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => aspectOverride = value; }
        float? aspectOverride;
        public void ResetAspect() => aspectOverride = null;

        static IEnumerable<Camera> Live => all.Where(c => !c.destroyed && c.gameObject != null && c.isActiveAndEnabled);
        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return Live.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? Live.FirstOrDefault();
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras => Live.ToArray();
        public static int allCamerasCount => Live.Count();

        // ---------- projection ----------
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        /// <summary>Screen pixels (z = distance along the view direction) of a world point.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var pr = pixelRect;
            return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else
            {
                var z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                hy = z * TanHalf; hx = hy * aspect;
            }
            return new Vector3(0.5f + local.x / hx * 0.5f, 0.5f + local.y / hy * 0.5f, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            var pr = pixelRect;
            return new Vector3((p.x - pr.x) / pr.width, (p.y - pr.y) / pr.height, p.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            var pr = pixelRect;
            return new Vector3(pr.x + v.x * pr.width, pr.y + v.y * pr.height, v.z);
        }
        /// <summary>The world point at screen pixel (x, y) and distance z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hx, hy;
            if (orthographic) { hy = orthographicSize; hx = hy * aspect; }
            else { hy = v.z * TanHalf; hx = hy * aspect; }
            var local = new Vector3((v.x - 0.5f) * 2 * hx, (v.y - 0.5f) * 2 * hy, v.z);
            return transform.position + transform.rotation * local;
        }
        /// <summary>The ray from the near plane through screen pixel (x, y).</summary>
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public void Render() { }
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth;
            cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor; rect = other.rect;
            transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
    }

    /// <summary>Unity's OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton messages. Once a frame (before Update) the
    /// pointer (Input.mousePosition) is cast through the enabled cameras, highest depth first, onto the colliders;
    /// left-button presses and releases of Input go to the object hit. The host may also aim at an object directly
    /// with Press/Release (a press held over frames sends OnMouseDrag).</summary>
    public static class SendMouseEvents
    {
        static GameObject hovered, pressed;
        static bool virtualPress;

        /// <summary>The object under screen point p (first collider hit through the cameras), or null.</summary>
        public static GameObject Pick(Vector2 p)
        {
            foreach (var cam in Camera.allCameras.OrderByDescending(c => c.depth))
            {
                if (!cam.pixelRect.Contains(p)) continue;
                var mask = cam.cullingMask & cam.eventMask & Physics.DefaultRaycastLayers;
                if (Physics.Raycast(cam.ScreenPointToRay(p), out var hit, cam.farClipPlane - cam.nearClipPlane, mask))
                    return hit.collider.gameObject;
            }
            return null;
        }

        /// <summary>Called by PlayerLoop.Tick once a frame after the host's input.</summary>
        internal static void Process()
        {
            if (pressed != null && !pressed) pressed = null;
            if (hovered != null && !hovered) hovered = null;
            if (virtualPress)
            {
                if (pressed != null) Send(pressed, "OnMouseDrag");
                return;
            }
            var hit = Camera.allCamerasCount > 0 ? Pick(Input.mousePosition) : null;
            if (Input.GetMouseButtonDown(0))
            {
                pressed = hit;
                if (hit != null) Send(hit, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && pressed != null) Send(pressed, "OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                var p = pressed;
                pressed = null;
                Send(p, "OnMouseUp");
                if (p == hit) Send(p, "OnMouseUpAsButton");
            }
            if (hit != hovered)
            {
                if (hovered != null) Send(hovered, "OnMouseExit");
                hovered = hit;
                if (hit != null) Send(hit, "OnMouseEnter");
            }
            if (hovered != null) Send(hovered, "OnMouseOver");
        }

        /// <summary>The host presses the left button on this object (OnMouseEnter, OnMouseDown); OnMouseDrag follows each frame.</summary>
        public static void Press(GameObject go)
        {
            if (go == null) return;
            if (go != hovered) { if (hovered != null) Send(hovered, "OnMouseExit"); hovered = go; Send(go, "OnMouseEnter"); }
            virtualPress = true;
            pressed = go;
            Send(go, "OnMouseDown");
        }
        /// <summary>The host releases the button pressed with Press (OnMouseUp, OnMouseUpAsButton, OnMouseExit).</summary>
        public static void Release()
        {
            var p = pressed;
            virtualPress = false;
            pressed = null;
            if (p == null || !p) return;
            Send(p, "OnMouseUp");
            Send(p, "OnMouseUpAsButton");
            if (hovered == p) { hovered = null; Send(p, "OnMouseExit"); }
        }
        /// <summary>Press and release at once: a click on a 3D object.</summary>
        public static void Click(GameObject go) { Press(go); Release(); }

        static void Send(GameObject go, string message)
        {
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled) mb.Message(message);
        }
    }
}
