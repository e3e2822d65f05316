using UnityEngine;

// 3D人体（结构）模块的事件

/// <summary>
/// 进入3D结构展示
/// </summary>
public struct OnBody3DStart
{
}

/// <summary>
/// 选择方式切换：多选（组）/ 单选
/// </summary>
public struct OnBody3DGroupTypeChanged
{
    public bool isGroup;
}

/// <summary>
/// 模型被选中 / 取消选中
/// </summary>
public struct OnBody3DSelected
{
    public bool isOn;
    public GameObject obj;
}

/// <summary>
/// 拖拽状态改变
/// </summary>
public struct OnBody3DDragChanged
{
}
