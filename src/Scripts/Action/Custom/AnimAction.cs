/*
 * Plays one Animator state on a found object as a pooled ActionKit action. Allocate takes an
 * instance from the pool, resets it and reads animName, deviceName, frame and speed from the data
 * map. OnStart finds the object and Animator and calls Play at the position from
 * FrameToNormalizedTime; OnExecute then polls the state each tick until it ends or seems missing.
 * Every exit goes through Finished, which marks the action done and invokes the callback; Deinit
 * clears references and returns the instance to the pool.
 */
using System;
using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// 动画：在物体（deviceName 指定的设备，没有则按 value 路径找）的 Animator 上播放 animName，
/// 从第 frame 帧开始（按同名动画片段的帧率换算；找不到片段时按 24 帧/秒，同 TimeLineAction），速度 speed（缺省 1）。
/// 播完一遍（状态的 normalizedTime 到 1；倒放到 0）时行为完成；speed 为 0 时只摆到那一帧即完成。
/// </summary>
public class AnimAction : IAction
{
    /// <summary>
    /// Instances are reused through this pool; the private constructor leaves Allocate as the only
    /// way to get one.
    /// </summary>
    private static readonly SimpleObjectPool<AnimAction> mPool =
        new SimpleObjectPool<AnimAction>(() => new AnimAction(), null, 10);

    /// <summary>找不到动画片段时假定的帧率</summary>
    private const float fps = 24;
    /// <summary>Play 之后等几帧状态还不是 animName，就当作没有这个状态</summary>
    private const int maxWaitFrames = 3;

    private string path;
    private string animName;
    private string deviceName;
    private float frame;
    private float speed = 1;

    private Animator animator;
    private int waitFrames;
    public Action OnFinished { get; set; }

    private AnimAction()
    {
    }

    public static AnimAction Allocate(string path, Dictionary<string, string> datas, Action OnFinished = null)
    {
        var action = mPool.Allocate();
        // Each allocation gets a fresh ID from the shared generator even when the instance is
        // reused.
        action.ActionID = ActionKit.ID_GENERATOR++;
        action.Deinited = false;
        // Clears Status and Paused left over from an earlier use of this pooled instance.
        action.Reset();
        action.path = path;
        action.animName = datas.ContainsKey("animName") ? datas["animName"] : string.Empty;
        action.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : string.Empty;
        // 0 and 1 are passed as the fallbacks for frame and speed.
        action.frame = ActionHelper.ParseFloat(datas.ContainsKey("frame") ? datas["frame"] : null, 0);
        action.speed = ActionHelper.ParseFloat(datas.ContainsKey("speed") ? datas["speed"] : null, 1);
        action.OnFinished = OnFinished;
        return action;
    }

    public ulong ActionID { get; set; }
    public ActionStatus Status { get; set; }

    public void OnStart()
    {
        GameObject go = null;
        // When deviceName is set, path is not consulted, even if the device lookup returns null.
        if (!string.IsNullOrEmpty(deviceName))
        {
            go = DeviceController.Instance.GetDeviceObj(deviceName);
        }
        else
        {
            go = Utility.FindObj(path);
        }
        if (go == null)
        {
            Debug.LogError("没有找到物体 :" + (string.IsNullOrEmpty(deviceName) ? path : deviceName));
            Finished();
            return;
        }

        animator = go.GetComponent<Animator>();
        if (animator == null)
        {
            // The object's own Animator wins; otherwise the first one found in its children is
            // used.
            animator = go.GetComponentInChildren<Animator>();
        }
        if (animator == null || string.IsNullOrEmpty(animName))
        {
            Debug.LogError("物体上没有 Animator 或没有指定动画 :" + go.name);
            Finished();
            return;
        }

        // Speed is set on the Animator itself, so it affects every layer, and the action does not
        // restore it when it ends.
        animator.speed = speed;
        animator.Play(animName, 0, FrameToNormalizedTime());
        waitFrames = 0;
        // Speed 0 just poses the animation at the given frame and finishes at once, so OnExecute's
        // end test never sees speed 0.
        if (speed == 0)
        {
            Finished();
        }
    }

    /// <summary>
    /// 第 frame 帧在动画中的位置（0~1）：按同名片段的帧率和长度换算，找不到片段时按 24 帧/秒、长度 1 秒估算
    /// </summary>
    private float FrameToNormalizedTime()
    {
        // Frame 0 skips the clip search and starts at the beginning.
        if (frame == 0)
        {
            return 0;
        }
        var clips = animator.runtimeAnimatorController != null ? animator.runtimeAnimatorController.animationClips : null;
        if (clips != null)
        {
            foreach (var clip in clips)
            {
                if (clip != null && clip.name == animName && clip.length > 0 && clip.frameRate > 0)
                {
                    // Example: a 30 fps clip 2 s long has 60 frames; frame 15 gives 15 / 60 =
                    // 0.25.
                    return frame / (clip.frameRate * clip.length);
                }
            }
        }
        // Without a matching clip, a 1-second clip at 24 fps is assumed: frame 12 gives 0.5, and
        // frames beyond 24 give values above 1.
        return frame / fps;
    }

    public void OnExecute(float dt)
    {
        // Guards ticks with no Animator, such as when OnStart ended early.
        if (animator == null)
        {
            Finished();
            return;
        }
        var info = animator.GetCurrentAnimatorStateInfo(0);
        // The state set by Play shows up only after the Animator updates, so a few mismatched
        // ticks are tolerated; after more than maxWaitFrames the state is treated as missing.
        if (!info.IsName(animName))
        {
            waitFrames++;
            if (waitFrames > maxWaitFrames)
            {
                Debug.LogError("Animator 上没有动画状态 :" + animName);
                Finished();
            }
            return;
        }
        // normalizedTime reaching 1 means one full forward pass; a reversed animation finishes
        // when it gets back to 0.
        if ((speed > 0 && info.normalizedTime >= 1) || (speed < 0 && info.normalizedTime <= 0))
        {
            Finished();
        }
    }

    private void Finished()
    {
        // Marks the action finished before the callback runs, so the callback sees a completed
        // action.
        this.Finish();
        OnFinished?.Invoke();
    }

    public void OnFinish()
    {
    }

    public void Reset()
    {
        Status = ActionStatus.NotStart;
        Paused = false;
    }

    public bool Paused { get; set; }

    public void Deinit()
    {
        // The Deinited flag keeps a second Deinit from returning the same instance to the pool
        // twice.
        if (!Deinited)
        {
            animator = null;
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }
    }

    public bool Deinited { get; set; }
}
