// 全局事件（TypeEventSystem.Global 收发的结构体）

/// <summary>
/// 模块开始：选好模块、场景加载完成后发送，各控制器据此初始化
/// </summary>
public struct OnModuleStart
{
}

/// <summary>
/// 退出当前模块：面板隐藏、控制器清空数据
/// </summary>
public struct OnModuleQuit
{
}

/// <summary>
/// 显示加载界面
/// </summary>
public struct OnLoadingShow
{
}

/// <summary>
/// 隐藏加载界面
/// </summary>
public struct OnLoadingHide
{
}
