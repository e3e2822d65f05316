/// <summary>
/// 状态机切换条件（XMLTool.Condition 的运行时形式），由 StateMachineController 每帧轮询
/// </summary>
public interface ICondition
{
    /// <summary>
    /// 条件此刻是否满足
    /// </summary>
    bool Check();
}
