/*
 * Plays a PlayableDirector timeline on a scene object, optionally from a start frame to an end
 * frame at a given speed, or stops it instead. OnStart finds the object, positions the director
 * and starts it. OnExecute then polls every tick, holding the director on the end frame once
 * reached and finishing when it is no longer playing. Finished marks the action done and sends the
 * optional finishedEvent string event. Deinit stops the director before the instance goes back to
 * the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;
using UnityEngine.Playables;

/// <summary>
/// 时间轴动作
/// </summary>
public class TimeLineAction : IAction
{
    public ulong ActionID
    {
        get; set;
    }

    public bool Deinited
    {
        get; set;
    }

    public bool Paused { get; set; }
    public ActionStatus Status { get; set; }

    string path;
    string isShow = string.Empty;
    string deviceName = string.Empty;
    string finishedEvent = string.Empty;
    string isWait = "true";
    string frame;
    string endFrame;
    /// <summary>
    /// -1 means no end frame. Allocate puts it back because OnStart writes it only when endFrame is
    /// given.
    /// </summary>
    float curEndFrame = -1;
    string speed = "1";
    /// <summary>
    /// Frames are turned into seconds at a fixed 24 per second, e.g. frame 48 becomes time 2.
    /// </summary>
    float fps = 24;
    GameObject obj;
    PlayableDirector play;
    static readonly SimpleObjectPool<TimeLineAction> mPool = new SimpleObjectPool<TimeLineAction>(() => new TimeLineAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static TimeLineAction Allocate(string path, Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.path = path;
        alloc.isShow = datas.ContainsKey("isShow") ? datas["isShow"] : string.Empty;
        alloc.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : string.Empty;
        alloc.finishedEvent = datas.ContainsKey("finishedEvent") ? datas["finishedEvent"] : string.Empty;
        alloc.isWait = datas.ContainsKey("isWait") ? datas["isWait"] : "true";
        alloc.frame = datas.ContainsKey("frame") ? datas["frame"] : string.Empty;
        alloc.endFrame = datas.ContainsKey("endFrame") ? datas["endFrame"] : string.Empty;
        // A missing speed is stored as empty here, which OnStart's parse turns into 1.
        alloc.speed = datas.ContainsKey("speed") ? datas["speed"] : string.Empty;
        alloc.curEndFrame = -1;
        alloc.play = null;
        return alloc;
    }
    /// <summary>
    /// 停止播放并回收动作到池中
    /// </summary>
    public void Deinit()
    {
        if (!Deinited)
        {
            play?.Stop();
            play = null;
            Deinited = true;
            mPool.Recycle(this);
        }
    }
    public void OnExecute(float dt)
    {
        // Example: with endFrame 72 this fires once time × 24 ≥ 72, i.e. at 3 s. It then sets time
        // to exactly 3 s and evaluates, so the shown pose is the end frame rather than the
        // overshoot. After Stop the state is no longer Playing, so the check below finishes in the
        // same tick.
        if (curEndFrame != -1 && play.time * fps >= curEndFrame)
        {
            play.Stop();
            play.time = curEndFrame / fps;
            play.Evaluate();
        }
        // This also covers the timeline running to its natural end, and the hide branch of
        // OnStart, which stopped the director.
        if (play.state != PlayState.Playing)
        {
            Finished();
        }
    }
    public void OnFinish()
    {
    }
    public void OnStart()
    {
        if (!string.IsNullOrEmpty(deviceName))
        {
            obj = MonoSingleton<DeviceController>.Instance.GetDeviceObj(deviceName);
        }
        else
        {
            obj = Utility.FindObj(path);
        }
        if (obj == null)
        {
            Debug.LogError("没有找到物体 :" + path);
            this.Finish();
            return;
        }
        bool show = true;
        // TryParse writes false on failure, so show is reset to true: a missing or unparsable
        // isShow means play.
        if (!bool.TryParse(isShow, out show))
        {
            show = true;
        }
        play = obj.GetComponent<PlayableDirector>();
        if (show)
        {
            float startFrame = 0;
            if (!string.IsNullOrEmpty(frame))
            {
                float.TryParse(frame, out startFrame);
            }
            play.time = startFrame / fps;
            float playSpeed = 1;
            if (!float.TryParse(speed, out playSpeed))
            {
                playSpeed = 1;
            }
            if (!string.IsNullOrEmpty(endFrame))
            {
                float.TryParse(endFrame, out curEndFrame);
            }
            // The graph is rebuilt when invalid so that GetRootPlayable and SetSpeed below have a
            // graph to act on.
            if (!play.playableGraph.IsValid())
            {
                play.RebuildGraph();
            }
            // Equal start and end frames leave nothing to play, so the director is only evaluated
            // at that frame and the action finishes. With no endFrame, curEndFrame stays -1 and
            // this is false for any non-negative start.
            if (startFrame == curEndFrame)
            {
                play.time = curEndFrame / fps;
                play.Evaluate();
                Finished();
            }
            else
            {
                play.playableGraph.GetRootPlayable(0).SetSpeed(playSpeed);
                play.Play();
            }
            bool wait = true;
            // A missing key defaults to "true". bool.TryParse leaves false on failure, though, so
            // an empty or other unparsable isWait means do not wait. Not waiting finishes the
            // action at once while the timeline keeps playing. The Status check avoids finishing a
            // second time after the equal-frame case above.
            bool.TryParse(isWait, out wait);
            if (!wait && this.Status != ActionStatus.Finished)
            {
                Finished();
            }
        }
        else
        {
            // Hiding only stops the director. The action finishes when OnExecute next runs and
            // sees the state is no longer Playing.
            play.Stop();
        }
    }
    public void Finished()
    {
        // Finish runs before the event is sent, so listeners already see this action as finished.
        this.Finish();
        if (!string.IsNullOrEmpty(finishedEvent))
        {
            StringEventSystem.Global.Send(finishedEvent);
        }
    }
    /// <summary>
    /// 重置动作状态和暂停状态
    /// </summary>
    public void Reset()
    {
        this.Status = ActionStatus.NotStart;
        this.Paused = false;
    }
}
