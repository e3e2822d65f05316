public partial class OperationController
{
    /// <summary>
    /// 进入下一步（NextOperationAction 结束时发送）
    /// </summary>
    public struct OnNextStep
    {
    }

    /// <summary>
    /// 切换了操作（ChangeOperation），操作列表据此刷新
    /// </summary>
    public struct OnOperationChanged
    {
    }
}

// OperationController.cs 引用的命名空间（状态管理），本工程中暂无类型
namespace ZStateManagment { }
