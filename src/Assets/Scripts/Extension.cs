/*
 * Provides Transform helpers that destroy every child, either deferred or at once.
 */
using UnityEngine;

/// <summary>
/// 拓展函数
/// </summary>
public static class Extension
{
    /// <summary>
    /// 让父节点删除全部子节点
    /// </summary>
    public static void RemoveAllChildren(this Transform content)
    {
        for (int i = content.childCount - 1; i >= 0; i--)
            GameObject.Destroy(content.GetChild(i).gameObject);
    }

    /// <summary>
    /// 让父节点删除全部子节点
    /// </summary>
    public static void RemoveAllChildrenImmediate(this Transform content)
    {
        // Going from the last child down matters here: each DestroyImmediate detaches a child at
        // once, so a forward loop would shift indices and skip children.
        for (int i = content.childCount - 1; i >= 0; i--)
            GameObject.DestroyImmediate(content.GetChild(i).gameObject);
    }
}
