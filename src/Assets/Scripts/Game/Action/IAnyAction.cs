namespace QFramework
{
    /// <summary>
    /// 并行执行若干行为，任一个完成即结束（见 AnyAction）。
    /// 和 ISequence 一样用 Append 添加子行为，所以能交给 Action&lt;ISequence&gt; 配置。
    /// </summary>
    public interface IAnyAction : ISequence
    {
    }
}
