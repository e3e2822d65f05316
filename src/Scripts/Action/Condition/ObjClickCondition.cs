using UnityEngine;

/// <summary>
/// 条件 ObjClick：设备被点击了一次。
/// isRight 表示用哪个鼠标键：true 为右键，false（缺省）为左键。
/// 依据：这是点击物体的条件，没有可比对的“正确答案”（ResultTip/UITools 里的 isRight 才是“答对”）；
/// 程序里鼠标右键另有用处（FreeCameraController 用 GetMouseButton(1) 拖动旋转镜头，HighLightFlash 注释里的“右键菜单”），
/// 而 Unity 的 OnMouseUpAsButton 只报告左键，所以用 isRight 区分左右键点击。
/// 只算条件被连续轮询期间（上一帧或本帧轮询过）发生的点击，每次点击只成立一次：
/// 状态还没开始等（或停了一阵又回来）之前的点击不算，一次点击也不会连过两个状态。
/// </summary>
public class ObjClickCondition : ObjConditionBase
{
    public bool isRight;

    private int seenCount;

    public ObjClickCondition(string deviceName, bool isRight)
    {
        this.deviceName = deviceName;
        this.isRight = isRight;
    }

    protected override bool Check(bool continuous)
    {
        var count = isRight ? recorder.rightClickCount : recorder.leftClickCount;
        if (!continuous)
        {
            seenCount = count;
            return false;
        }
        if (count != seenCount)
        {
            seenCount = count;
            return true;
        }
        return false;
    }
}
