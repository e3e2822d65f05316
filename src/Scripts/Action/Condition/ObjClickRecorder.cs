/*
 * Records mouse clicks and left-button presses on one object, read by the click conditions. Get
 * finds the object and adds the recorder on first use; Unity's mouse messages update its public
 * fields. ObjConditionBase.Check polls those fields, works out whether the previous poll was on
 * this or the last frame, and passes that as "continuous" to the subclass's Check.
 */
using QFramework;
using UnityEngine;

/// <summary>
/// 记录物体被鼠标点击、按住的情况，供 ObjClick / ObjClickLong 条件读取。
/// DeviceItem 只在 OnMouseUpAsButton 里关掉高亮，不对外公布点击，所以条件第一次用到某个设备时把本组件挂上去。
/// OnMouseDown / OnMouseUp / OnMouseUpAsButton 只对应鼠标左键（Unity 的约定）；右键靠 OnMouseOver 里读 Input。
/// </summary>
public class ObjClickRecorder : MonoBehaviour
{
    /// <summary>左键点击次数</summary>
    public int leftClickCount;

    /// <summary>右键点击次数</summary>
    public int rightClickCount;

    /// <summary>左键是否正按在物体上、按下的时刻、第几次按下</summary>
    public bool pressed;
    public float pressTime;
    /// <summary>
    /// Rises on each press, so a condition can tell a new press from one it has already judged.
    /// </summary>
    public int pressId;

    /// <summary>最近一次松开的时刻</summary>
    public float releaseTime;

    /// <summary>
    /// Set only when button 1 goes down over the object, so a right click counts only if both down
    /// and up happen while the pointer is over it.
    /// </summary>
    private bool rightDown;

    /// <summary>
    /// 取得（必要时挂上）设备物体上的记录器；deviceName 不是设备名时按路径找；找不到为 null
    /// </summary>
    public static ObjClickRecorder Get(string deviceName)
    {
        // An empty name gives null; the condition stays false and retries on its next poll.
        if (string.IsNullOrEmpty(deviceName))
        {
            return null;
        }
        // Device lookup comes first; a path lookup is tried only if it finds nothing.
        var go = DeviceController.Instance.GetDeviceObj(deviceName);
        if (go == null)
        {
            go = Utility.FindObj(deviceName);
        }
        // GetOrAddComponent means all conditions on the same object share one recorder and its
        // counters.
        return go == null ? null : go.GetOrAddComponent<ObjClickRecorder>();
    }

    private void OnMouseDown()
    {
        pressed = true;
        pressTime = Time.time;
        pressId++;
    }

    private void OnMouseUp()
    {
        // An up without a recorded press, e.g. after OnDisable already ended it, leaves
        // releaseTime unchanged.
        if (pressed)
        {
            pressed = false;
            releaseTime = Time.time;
        }
    }

    private void OnMouseUpAsButton()
    {
        // Unity sends this only when the button is released over the same collider it was pressed
        // on.
        leftClickCount++;
    }

    private void OnMouseOver()
    {
        // OnMouseOver runs each frame the pointer is over the collider, so Input can be read here.
        if (Input.GetMouseButtonDown(1))
        {
            rightDown = true;
        }
        if (Input.GetMouseButtonUp(1) && rightDown)
        {
            rightDown = false;
            rightClickCount++;
        }
    }

    /// <summary>
    /// Ends an open press so pressed never stays true while disabled; the disable time serves as
    /// the release time for ObjClickLong.
    /// </summary>
    private void OnDisable()
    {
        if (pressed)
        {
            pressed = false;
            releaseTime = Time.time;
        }
        rightDown = false;
    }
}

/// <summary>
/// 点击类条件的共同部分：找到设备的点击记录，并判断条件是否被连续轮询（上一帧或本帧轮询过）。
/// 只算连续轮询期间发生的点击：状态还没开始等（或停了一阵又回来）之前的点击不算。
/// </summary>
public abstract class ObjConditionBase : ICondition
{
    public string deviceName;

    protected ObjClickRecorder recorder;
    /// <summary>
    /// int.MinValue marks "not polled since the recorder was found".
    /// </summary>
    private int lastCheckFrame = int.MinValue;

    public bool Check()
    {
        if (recorder == null)
        {
            recorder = ObjClickRecorder.Get(deviceName);
            // Each poll retries the lookup until the object exists; the reset makes the first poll
            // after finding it non-continuous, so it only takes a baseline.
            lastCheckFrame = int.MinValue;
            if (recorder == null)
            {
                return false;
            }
        }

        var frame = Time.frameCount;
        // Example: polls on frames 100 and 101 are continuous, as are two polls in one frame; a
        // poll on frame 105 after 101 is not, and the subclass re-takes its baseline.
        var continuous = lastCheckFrame != int.MinValue && lastCheckFrame >= frame - 1;
        lastCheckFrame = frame;
        return Check(continuous);
    }

    /// <param name="continuous">false 时是刚开始等：只记下当前的点击状态，不成立</param>
    protected abstract bool Check(bool continuous);
}
