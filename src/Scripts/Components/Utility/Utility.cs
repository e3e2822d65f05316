/*
 * Shared helpers for scene lookup, for parsing vector and color text from XML, and for material
 * setup. FindObj tries the engine's lookup for active objects first. It then walks every root
 * object, including inactive ones and those outside the active scene, first by exact root path and
 * then by a path suffix matched at any depth. The number splitter feeds both vector converters and
 * the comma branch of the color parser, so all of them share its separators and read unparsable
 * parts as zero.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 通用工具：查找物体、解析XML里的向量/颜色字符串、贴图转精灵、材质透明切换
/// </summary>
public static class Utility
{
    #region 查找物体

    /// <summary>
    /// 按层级路径查找物体（包括未激活的物体），找不到返回null
    /// 路径形如 "Lab/Table/Beaker"：第一段是场景根物体的名字；
    /// 只有一段时按名字在所有物体中查找
    /// </summary>
    public static GameObject FindObj(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        //激活的物体直接用引擎查找
        var go = GameObject.Find(path);
        if (go != null)
        {
            return go;
        }

        // Leading slashes mark a path from a root. They are stripped here, while the original path
        // is still checked below to skip the suffix search.
        var trimPath = path.Trim().TrimStart('/');
        if (trimPath.Length == 0)
        {
            return null;
        }
        int split = trimPath.IndexOf('/');
        string rootName = split < 0 ? trimPath : trimPath.Substring(0, split);
        // For "Lab/Table/Beaker", rootName is "Lab" and subPath is "Table/Beaker". A single name
        // leaves subPath null, so the root itself is returned.
        string subPath = split < 0 ? null : trimPath.Substring(split + 1);

        var roots = GetAllRootObjects();
        //从根物体开始按路径查找
        foreach (var root in roots)
        {
            if (root.name != rootName)
            {
                continue;
            }
            if (string.IsNullOrEmpty(subPath))
            {
                return root;
            }
            // Several roots can share a name, so a miss here moves on to the next root.
            var child = root.transform.Find(subPath);
            if (child != null)
            {
                return child.gameObject;
            }
        }

        //不是从根开始的路径（或只有名字）：在所有物体中找层级以该路径结尾的物体
        if (!path.StartsWith("/"))
        {
            // Suffix search: the names must appear as a chain of children starting at any depth,
            // and the first match in depth-first order wins.
            string[] names = trimPath.Split('/');
            foreach (var root in roots)
            {
                var found = FindInChildren(root.transform, names);
                if (found != null)
                {
                    return found.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 所有场景根物体：当前场景 + DontDestroyOnLoad 及其他已加载场景
    /// </summary>
    private static List<GameObject> GetAllRootObjects()
    {
        var roots = new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
        // Passing true includes inactive objects. Roots from DontDestroyOnLoad and other loaded
        // scenes are added once each, after the active scene's roots.
        foreach (var t in Object.FindObjectsOfType<Transform>(true))
        {
            if (t.parent == null && !roots.Contains(t.gameObject))
            {
                roots.Add(t.gameObject);
            }
        }
        return roots;
    }

    private static Transform FindInChildren(Transform parent, string[] names)
    {
        if (parent.name == names[0])
        {
            Transform cur = parent;
            // Walks the remaining names below a matching node; if any step misses, the search
            // continues into this node's children.
            for (int i = 1; i < names.Length && cur != null; i++)
            {
                cur = cur.Find(names[i]);
            }
            if (cur != null)
            {
                return cur;
            }
        }
        for (int i = 0; i < parent.childCount; i++)
        {
            var found = FindInChildren(parent.GetChild(i), names);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    #endregion

    #region 字符串解析

    /// <summary>
    /// 把 "x,y,z" 格式的字符串分成数字（也接受中文逗号、空格、括号），解析失败的分量为0
    /// </summary>
    private static float[] GetFloatsFromStr(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new float[0];
        }
        // For "(1，2; 3)", the brackets are trimmed and the separators split it into 1, 2 and 3;
        // empty pieces are dropped.
        var arr = str.Trim().Trim('(', ')', '[', ']').Split(new[] { ',', '，', ' ', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
        var result = new float[arr.Length];
        for (int i = 0; i < arr.Length; i++)
        {
            // A failed TryParse sets that slot to 0 and is not reported.
            float.TryParse(arr[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]);
        }
        return result;
    }

    /// <summary>
    /// "x,y,z" 转 Vector3，为空返回 Vector3.zero
    /// </summary>
    public static Vector3 GetVector3FromStrArray(string str)
    {
        var arr = GetFloatsFromStr(str);
        // Missing components default to 0, so "1,2" gives (1, 2, 0).
        return new Vector3(arr.Length > 0 ? arr[0] : 0, arr.Length > 1 ? arr[1] : 0, arr.Length > 2 ? arr[2] : 0);
    }

    /// <summary>
    /// "x,y" 转 Vector2，为空返回 Vector2.zero
    /// </summary>
    public static Vector2 GetVector2FromStrArray(this string str)
    {
        var arr = GetFloatsFromStr(str);
        return new Vector2(arr.Length > 0 ? arr[0] : 0, arr.Length > 1 ? arr[1] : 0);
    }

    /// <summary>
    /// 字符串转颜色：支持 "#RRGGBB" / "#RRGGBBAA" 以及 "r,g,b" / "r,g,b,a"
    /// （分量都不大于1时按0~1，否则按0~255）
    /// </summary>
    public static Color ToColor(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return Color.white;
        }
        str = str.Trim();
        var hex = str.TrimStart('#');
        // A bare six- or eight-character string without a comma is read as hex even without a
        // leading #.
        if (str.StartsWith("#") || (!hex.Contains(",") && (hex.Length == 6 || hex.Length == 8)))
        {
            if ((hex.Length == 6 || hex.Length == 8) &&
                uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
            {
                if (hex.Length == 6)
                {
                    // Six digits get a full alpha byte appended, so #FF8000 becomes FF8000FF and
                    // reads as about (1, 0.5, 0, 1).
                    v = (v << 8) | 0xFF;
                }
                return new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            }
            Debug.LogError("颜色格式错误：" + str);
            return Color.white;
        }

        var arr = GetFloatsFromStr(str);
        if (arr.Length < 3)
        {
            Debug.LogError("颜色格式错误：" + str);
            return Color.white;
        }
        bool isNormalized = true;
        foreach (var f in arr)
        {
            // A single component above 1 switches all of them to the 0..255 scale: "255,128,0"
            // gives about (1, 0.5, 0, 1), while "1,0.5,0" is used as is.
            if (f > 1)
            {
                isNormalized = false;
                break;
            }
        }
        float scale = isNormalized ? 1f : 255f;
        // Without a fourth component, alpha is 1.
        float a = arr.Length > 3 ? arr[3] / scale : 1f;
        return new Color(arr[0] / scale, arr[1] / scale, arr[2] / scale, a);
    }

    #endregion

    #region 资源

    /// <summary>
    /// 贴图转精灵（整张图，中心为轴心）
    /// </summary>
    public static Sprite GetSprite(this Texture2D tex)
    {
        if (tex == null)
        {
            return null;
        }
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 切换材质（URP Lit）的表面类型：透明 / 不透明
    /// </summary>
    public static void SetSurfaceType(this Material material, bool transparent)
    {
        if (material == null)
        {
            return;
        }
        // The color is read before the changes and written back with alpha 0.3 for transparent or
        // 1 for opaque.
        var color = material.color;
        if (transparent)
        {
            // Together, these properties and the keyword switch URP Lit to alpha blending without
            // depth writes, drawn in the transparent queue.
            material.SetFloat("_Surface", 1);
            material.SetOverrideTag("RenderType", "Transparent");
            material.SetFloat("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            material.SetFloat("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            material.SetFloat("_ZWrite", 0);
            material.EnableKeyword("_SURFACE_TYPE_TRANSPARENT");
            material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
            color.a = 0.3f;
        }
        else
        {
            material.SetFloat("_Surface", 0);
            material.SetOverrideTag("RenderType", "Opaque");
            material.SetFloat("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            material.SetFloat("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            material.SetFloat("_ZWrite", 1);
            material.DisableKeyword("_SURFACE_TYPE_TRANSPARENT");
            material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Geometry;
            color.a = 1f;
        }
        material.color = color;
    }

    #endregion
}
