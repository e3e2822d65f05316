// Stand-in for URP's per-camera data (UnityEngine.Rendering.Universal): the render type and the camera stack
// the code builds; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum AntialiasingMode { None, FastApproximateAntialiasing, SubpixelMorphologicalAntiAliasing, TemporalAntiAliasing }

    [DisallowMultipleComponent]
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        /// <summary>
        /// cameraStack always returns this list, but URP returns null for a non-Base camera.
        /// </summary>
        [SerializeField] List<Camera> m_Cameras = new List<Camera>();
        /// <summary>The overlay cameras drawn over this base camera.</summary>
        public List<Camera> cameraStack => m_Cameras;
        public bool renderPostProcessing { get; set; }
        public AntialiasingMode antialiasing { get; set; }
        public bool requiresDepthTexture { get; set; }
        public bool requiresColorTexture { get; set; }
        public bool renderShadows { get; set; } = true;
    }

    public static class CameraExtensions
    {
        /// <summary>The camera's URP data, added when the camera has none (as URP does).</summary>
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            var data = camera.GetComponent<UniversalAdditionalCameraData>();
            return data != null ? data : camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
        }
    }
}
