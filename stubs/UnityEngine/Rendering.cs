// Stand-in for UnityEngine's rendering assets and renderers: Material, Shader, Texture/Texture2D/RenderTexture,
// Sprite, Mesh, MeshFilter, Bounds, Renderer/MeshRenderer/SkinnedMeshRenderer/LineRenderer and ScreenCapture.
// Nothing is drawn: these hold the state the project's code sets and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
        public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
        public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        public override string ToString() => "Center: " + center + ", Extents: " + extents;

        /// <summary>Slab test: distance along the ray to the box, false when missed or when the ray starts inside.</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            var lo = min; var hi = max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo[i] || o > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmax < 0) return false;
            distance = tmin;
            return tmin >= 0;
        }

        /// <summary>World-space axis-aligned bounds of a local box seen through a transform.</summary>
        internal static Bounds Transformed(Bounds local, Transform t)
        {
            var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
            var mn = local.min; var mx = local.max;
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
            return b;
        }
    }

    public class Shader : Object
    {
        Shader() { }
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>Shaders are not compiled here: every name gives one named shader object.</summary>
        public static Shader Find(string name)
        {
            // Unity gives null for a name with no such shader in the build, but here any non-empty
            // name returns an object, kept per name so that repeated finds give the same one.
            if (string.IsNullOrEmpty(name)) return null;
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, string> tags = new Dictionary<string, string>();
        readonly Dictionary<string, bool> passes = new Dictionary<string, bool>();

        Material() { name = "Default-Material"; shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set { SetColor("_Color", value); SetColor("_BaseColor", value); } }
        public Texture mainTexture { get => GetTexture("_MainTex"); set { SetTexture("_MainTex", value); SetTexture("_BaseMap", value); } }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", Vector2.one); set => props["_MainTex_ST"] = value; }
        public Vector2 mainTextureOffset { get => Get("_MainTex_Offset", Vector2.zero); set => props["_MainTex_Offset"] = value; }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); foreach (var k in value) keywords.Add(k); } }

        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        /// <summary>
        /// Answers from the values set on this material plus four fixed names, not from the
        /// shader's property list as Unity does.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex" || n == "_BaseColor" || n == "_BaseMap";
        public void SetFloat(string n, float v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? Convert.ToSingle(v) : 0f;
        public void SetInt(string n, int v) => props[n] = (float)v;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetInteger(string n, int v) => SetInt(n, v);
        public int GetInteger(string n) => GetInt(n);
        public void SetColor(string n, Color v) => props[n] = v;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Vector4 GetVector(string n) => Get(n, new Vector4());
        public void SetTexture(string n, Texture v) => props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public void SetOverrideTag(string tag, string val) => tags[tag] = val;
        /// <summary>
        /// searchFallbacks is ignored and only tags set with SetOverrideTag are seen, whereas Unity
        /// also reads the shader's own tags.
        /// </summary>
        public string GetTag(string tag, bool searchFallbacks) => tags.TryGetValue(tag, out var v) ? v : "";
        public void SetShaderPassEnabled(string pass, bool enabled) => passes[pass] = enabled;
        public bool GetShaderPassEnabled(string pass) => !passes.TryGetValue(pass, out var e) || e;
        public void CopyPropertiesFromMaterial(Material m)
        {
            shader = m.shader; renderQueue = m.renderQueue;
            props.Clear(); foreach (var p in m.props) props[p.Key] = p.Value;
            keywords.Clear(); foreach (var k in m.keywords) keywords.Add(k);
            tags.Clear(); foreach (var t in m.tags) tags[t.Key] = t.Value;
            passes.Clear(); foreach (var p in m.passes) passes[p.Key] = p.Value;
        }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        byte[] encoded;

        /// <summary>Blank placeholder (what Resources gives for missing art): 2×2, as Unity's own empty textures.</summary>
        Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public TextureFormat format { get; } = TextureFormat.RGBA32;
        /// <summary>
        /// Unity has one shared white texture, but here each read makes a new 4×4 texture whose
        /// pixels are left at zero, so GetPixel returns transparent black; the same holds for
        /// blackTexture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "UnityWhite" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "UnityBlack" };

        Color[] Pixels => pixels ??= new Color[Math.Max(0, w * h)];
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < w && y < h ? Pixels[y * w + x] : Color.clear;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) Pixels[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Reinitialize(int width, int height) { w = width; h = height; pixels = null; return true; }
        public void Resize(int width, int height) => Reinitialize(width, height);
        /// <summary>
        /// Gives the file bytes last passed to LoadImage, or an empty array, not the decoded pixel
        /// data Unity returns.
        /// </summary>
        public byte[] GetRawTextureData() => encoded ?? new byte[0];

        /// <summary>Keeps the file bytes and reads the picture size from a PNG or JPEG header.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// Only the size is taken and no pixels are decoded, so after loading GetPixel gives
        /// transparent black everywhere, unlike Unity, which decodes the image into the texture.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (!ImageSize(data, out var iw, out var ih)) return false;
            w = iw; h = ih; pixels = null; encoded = data;
            return true;
        }
        /// <summary>
        /// Whatever was set with SetPixel or LoadImage, the result is a white PNG of the texture's
        /// size, whereas Unity encodes the texture's own pixels.
        /// </summary>
        public byte[] EncodeToPNG() => ScreenCapture.BlankPng(w, h);

        static bool ImageSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() : this(256, 256, 0) { }
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary drops nothing, whereas Unity reuses
        /// textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depth = 0) => new RenderTexture(width, height, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
    }

    public class Sprite : Object
    {
        Sprite() { texture = new Texture2D(2, 2); rect = new Rect(0, 0, 2, 2); pivot = new Vector2(1, 1); pixelsPerUnit = 100; }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>Pivot in pixels, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
            new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name,
            };
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int vertexCount => verts.Length;
        public Bounds bounds { get; set; }
        public bool isReadable => true;
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        /// <summary>
        /// The submesh index is ignored and the list replaces all triangles, whereas Unity keeps a
        /// separate list per submesh.
        /// </summary>
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        public void Clear() { verts = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; bounds = default; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Every normal is set to Vector3.up, whereas Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { normals = new Vector3[verts.Length]; for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }

        /// <summary>A unit cube centred on the origin: the shape of objects whose art is missing.</summary>
        internal static Bounds UnitBounds => new Bounds(Vector3.zero, Vector3.one);
        internal static Bounds BoundsOf(Mesh m) => m != null && m.vertexCount > 0 ? m.bounds : UnitBounds;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            get { if (sharedMesh != null && !ownMesh) { sharedMesh = Copy(sharedMesh); ownMesh = true; } return sharedMesh ??= new Mesh(); }
            set { sharedMesh = value; ownMesh = true; }
        }
        [EngineState] bool ownMesh;
        internal static Mesh Copy(Mesh m)
        {
            return new Mesh { name = m.name + " Instance", vertices = m.vertices, triangles = m.triangles, normals = m.normals, uv = m.uv, colors = m.colors };
        }
    }

    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [EngineState] Material[] instanced;
        bool isEnabled = true;

        public bool enabled { get => isEnabled; set => isEnabled = value; }
        public bool isVisible => isEnabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; instanced = null; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); instanced = null; }
        }
        /// <summary>The renderer's own copy of its first material, made on first use (a default material when none is set).</summary>
        public Material material
        {
            get { var m = Instanced(); if (m.Length == 0) { sharedMaterial = new Material(Shader.Find(DefaultShader)); m = Instanced(); } return m[0]; }
            set { sharedMaterial = value; instanced = (Material[])shared.Clone(); }
        }
        public Material[] materials
        {
            get => (Material[])Instanced().Clone();
            set { sharedMaterials = value; instanced = (Material[])shared.Clone(); }
        }
        protected virtual string DefaultShader => "Standard";

        Material[] Instanced()
        {
            if (instanced == null || instanced.Length != shared.Length)
            {
                instanced = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                shared = (Material[])instanced.Clone();
            }
            return instanced;
        }

        /// <summary>World bounds: the mesh's box (a unit cube when there is no mesh) through the transform.</summary>
        public virtual Bounds bounds => Bounds.Transformed(LocalBounds, transform);
        public Bounds localBounds => LocalBounds;
        internal virtual Bounds LocalBounds => Mesh.BoundsOf(GetComponent<MeshFilter>()?.sharedMesh);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        internal override Bounds LocalBounds => Mesh.BoundsOf(sharedMesh);
        /// <summary>Copies the current pose (here: the shared mesh as it is) into the given mesh.</summary>
        public void BakeMesh(Mesh mesh) => BakeMesh(mesh, false);
        public void BakeMesh(Mesh mesh, bool useScale)
        {
            if (mesh == null) return;
            mesh.Clear();
            if (sharedMesh == null) return;
            var v = sharedMesh.vertices;
            if (useScale) { var s = transform.lossyScale; for (int i = 0; i < v.Length; i++) v[i] = Vector3.Scale(v[i], s); }
            mesh.vertices = v; mesh.triangles = sharedMesh.triangles; mesh.normals = sharedMesh.normals; mesh.uv = sharedMesh.uv;
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        protected override string DefaultShader => "Sprites/Default";
        internal override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds();
    }

    public enum LineTextureMode { Stretch, Tile, DistributePerSegment, RepeatPerSegment }
    public enum LineAlignment { View, TransformZ }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount
        {
            get => points.Length;
            set { var n = new Vector3[Math.Max(0, value)]; Array.Copy(points, n, Math.Min(points.Length, n.Length)); points = n; }
        }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public Vector2 textureScale { get; set; } = Vector2.one;
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        protected override string DefaultShader => "Sprites/Default";

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index " + index + " out of bounds (" + points.Length + ")");
            points[index] = position;
        }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < Math.Min(positions.Length, points.Length); i++) points[i] = positions[i]; }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, points.Length); Array.Copy(points, positions, n); return n; }

        internal override Bounds LocalBounds
        {
            get
            {
                if (points.Length == 0) return new Bounds();
                var local = points.Select(p => useWorldSpace ? transform.InverseTransformPoint(p) : p).ToArray();
                var b = new Bounds(local[0], Vector3.zero);
                foreach (var p in local) b.Encapsulate(p);
                return b;
            }
        }

        public void BakeMesh(Mesh mesh, bool useTransform = false) => BakeMesh(mesh, Camera.main, useTransform);
        /// <summary>Builds the line's ribbon: two vertices per point, the width across the line and the view direction,
        /// in the transform's local space.</summary>
        public void BakeMesh(Mesh mesh, Camera camera, bool useTransform = false)
        {
            // Cap and corner vertex counts, textureMode, alignment and the start and end colours
            // play no part in this ribbon, though Unity's baked line uses them.
            if (mesh == null) return;
            mesh.Clear();
            int n = points.Length;
            if (n == 0) return;
            var world = points.Select(p => useWorldSpace ? p : transform.TransformPoint(p)).ToArray();
            var verts = new Vector3[n * 2];
            var uvs = new Vector2[n * 2];
            for (int i = 0; i < n; i++)
            {
                var dir = n == 1 ? Vector3.right : (i < n - 1 ? world[i + 1] - world[i] : world[i] - world[i - 1]);
                var view = camera != null ? (world[i] - camera.transform.position) : Vector3.forward;
                var side = Vector3.Cross(dir, view).normalized;
                if (side.sqrMagnitude < 1e-6f) side = Vector3.Cross(dir, Vector3.up).normalized;
                if (side.sqrMagnitude < 1e-6f) side = Vector3.right;
                float t = n == 1 ? 0 : (float)i / (n - 1);
                float width = (startWidth + (endWidth - startWidth) * t) * widthMultiplier;
                var a = world[i] + side * (width / 2);
                var b = world[i] - side * (width / 2);
                verts[i * 2] = useTransform ? transform.InverseTransformPoint(a) : a - transform.position;
                verts[i * 2 + 1] = useTransform ? transform.InverseTransformPoint(b) : b - transform.position;
                uvs[i * 2] = new Vector2(t * textureScale.x, 0);
                uvs[i * 2 + 1] = new Vector2(t * textureScale.x, textureScale.y);
            }
            var tris = new List<int>();
            for (int i = 0; i < n - 1; i++) tris.AddRange(new[] { i * 2, i * 2 + 1, i * 2 + 2, i * 2 + 1, i * 2 + 3, i * 2 + 2 });
            mesh.vertices = verts;
            mesh.uv = uvs;
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is rendered here: the "screenshot" is a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// The file is written at once, while Unity writes the screenshot at the end of the frame,
        /// after rendering.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, BlankPng(Screen.width * Math.Max(1, superSize), Screen.height * Math.Max(1, superSize)));
        }
        /// <summary>
        /// Returns a screen-sized texture with all pixels left at transparent black rather than the
        /// rendered frame.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);

        /// <summary>A white RGB PNG of the given size.</summary>
        internal static byte[] BlankPng(int width, int height)
        {
            width = Math.Max(1, width); height = Math.Max(1, height);
            var raw = new byte[(width * 3 + 1) * height];
            for (int y = 0; y < height; y++) for (int x = 0; x < width * 3; x++) raw[y * (width * 3 + 1) + 1 + x] = 255;
            byte[] idat;
            using (var ms = new MemoryStream())
            {
                using (var z = new System.IO.Compression.ZLibStream(ms, System.IO.Compression.CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                idat = ms.ToArray();
            }
            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", idat); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len);
            var td = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
            s.Write(td);
            var crc = new byte[4]; BE(crc, 0, (int)Crc(td)); s.Write(crc);
        }
        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
