/*
 * Holds when a left-button press on the device lasts at least time seconds, reading press state
 * from the shared ObjClickRecorder. firedPressId stores the press already used, so each press
 * fires at most once and presses begun before polling started are ignored.
 */
using UnityEngine;

/// <summary>
/// 条件 ObjClickLong：在设备上按住（左键）达到 time 秒。
/// 按住期间一到时间就成立；若在两次轮询之间按下又松开，松开时按住的时长够也算。每次按下只成立一次。
/// 与 ObjClick 一样，只算条件被连续轮询期间开始的按下。
/// </summary>
public class ObjClickLongCondition : ObjConditionBase
{
    public float time;

    private int firedPressId;

    public ObjClickLongCondition(string deviceName, float time)
    {
        this.deviceName = deviceName;
        this.time = time;
    }

    protected override bool Check(bool continuous)
    {
        if (!continuous)
        {
            // 开始等之前已经按下（或按过）的那一次不算
            firedPressId = recorder.pressId;
            return false;
        }
        if (recorder.pressId == firedPressId)
        {
            return false;
        }

        // 帧时间累加有误差，留一点余量
        const float epsilon = 0.001f;
        if (recorder.pressed)
        {
            // Example: time 2, pressed at 10.0, now 11.9995: 1.9995 + 0.001 ≥ 2, so it holds.
            if (Time.time - recorder.pressTime + epsilon >= time)
            {
                firedPressId = recorder.pressId;
                return true;
            }
            return false;
        }

        // 两次轮询之间按下又松开：按松开时的时长算，只判一次
        firedPressId = recorder.pressId;
        // Reached when pressId moved on but the button is already up, so the whole press happened
        // between polls.
        return recorder.releaseTime - recorder.pressTime + epsilon >= time;
    }
}
