/*
 * A pooled action that tweens an object's local position, local rotation or scale to a target over
 * a duration, and finishes when the tween completes. Allocate takes an instance from a shared
 * pool, gives it a new ID and resets its status. OnStart looks up the target and starts the tween.
 * Deinit kills any running tween and returns the instance to the pool. A target that cannot be
 * found finishes the action immediately instead of tweening.
 */
using System;
using DG.Tweening;
using QFramework;
using UnityEngine;

/// <summary>
/// 移动 / 旋转 / 缩放（type 为 Move、Rotate、Scale）：用 DOTween 把 value 指向的物体（路径，找不到时当作设备名）
/// 在 time 秒内移动、旋转、缩放到 to（本地坐标、欧拉角、缩放），补间结束时行为完成
/// </summary>
public class MoveAction : IAction
{
    private static readonly SimpleObjectPool<MoveAction> mPool =
        new SimpleObjectPool<MoveAction>(() => new MoveAction(), null, 10);

    private string type;
    private string path;
    private Vector3 to;
    private float time;
    private Tween tween;
    public Action OnFinished { get; set; }

    private MoveAction()
    {
    }

    public static MoveAction Allocate(string type, string path, Vector3 to, float time, Action OnFinished = null)
    {
        var action = mPool.Allocate();
        action.ActionID = ActionKit.ID_GENERATOR++;
        action.Deinited = false;
        action.Reset();
        action.type = type;
        action.path = path;
        action.to = to;
        action.time = time;
        action.OnFinished = OnFinished;
        return action;
    }

    public ulong ActionID { get; set; }
    public ActionStatus Status { get; set; }

    public void OnStart()
    {
        // Kills a tween left over from an earlier start, so two tweens never drive this action.
        tween?.Kill();
        tween = null;
        var go = ActionHelper.FindObjOrDevice(path);
        if (go == null)
        {
            Debug.LogError("没有找到物体 :" + path);
            this.Finish();
            OnFinished?.Invoke();
            return;
        }
        // 与 Inspector 里看到的数值一致：用本地坐标
        var t = go.transform;
        // Any type other than Rotate or Scale, Move included, uses DOLocalMove.
        tween = (type == "Rotate" ? t.DOLocalRotate(to, time) : type == "Scale" ? (Tween)t.DOScale(to, time) : t.DOLocalMove(to, time))
            .OnComplete(OnTweenComplete);
    }

    private void OnTweenComplete()
    {
        tween = null;
        this.Finish();
        OnFinished?.Invoke();
    }

    public void OnExecute(float dt)
    {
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
        // Deinited keeps the same instance from being recycled into the pool twice.
        if (!Deinited)
        {
            // 没播完就被回收（步骤被跳过等）：停在当前位置
            tween?.Kill();
            tween = null;
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }
    }

    public bool Deinited { get; set; }
}
