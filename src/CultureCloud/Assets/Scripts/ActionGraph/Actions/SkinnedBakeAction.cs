/*
 * Copies the current pose of a skinned mesh into the object's MeshCollider, so collider queries
 * work on the shape as posed at that moment. The target comes from deviceName when given, else
 * from path. OnStart bakes and finishes at once; Allocate resets the pooled instance and Deinit
 * returns it.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;

public class SkinnedBakeAction : IAction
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
    string deviceName;

    static readonly SimpleObjectPool<SkinnedBakeAction> mPool = new SimpleObjectPool<SkinnedBakeAction>(() => new SkinnedBakeAction(), null, 10);

    /// <summary>
    /// 分配一个动作，如果SD池中有就用sd池中的动作没有就构建一个
    /// </summary>
    /// <param name="onDelayFinish">延时回调</param>
    /// <returns></returns>
    public static SkinnedBakeAction Allocate(string path, Dictionary<string, string> datas, System.Action onDelayFinish = null)
    {
        var alloc = mPool.Allocate();
        alloc.ActionID = ActionKit.ID_GENERATOR++;
        alloc.Deinited = false;
        alloc.Reset();
        alloc.path = path;
        alloc.deviceName = datas.ContainsKey("deviceName") ? datas["deviceName"] : string.Empty;
        return alloc;
    }
    /// <summary>
    /// 回收动作到池中
    /// </summary>
    public void Deinit()
    {
        if (!Deinited)
        {
            Deinited = true;
            mPool.Recycle(this);
        }
    }
    public void OnExecute(float dt)
    {

    }
    public void OnFinish()
    {
    }
    public void OnStart()
    {
        GameObject obj = null;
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
        }
        else
        {
            MeshCollider collider = obj.GetComponent<MeshCollider>();
            // Only a mesh this action created earlier, recognised by the "SkinnedBake" name, is
            // destroyed before rebaking. This way repeated bakes do not pile up meshes, while a
            // mesh the collider got from elsewhere is left alone.
            if (collider.sharedMesh != null && collider.sharedMesh.name == "SkinnedBake")
                Object.Destroy(collider.sharedMesh);
            Mesh m = new Mesh { name = "SkinnedBake" };
            // BakeMesh fills the new mesh with the renderer's currently deformed vertices. The
            // mesh is assigned to the collider only after it has been filled.
            obj.GetComponent<SkinnedMeshRenderer>().BakeMesh(m);
            collider.sharedMesh = m;
        }
        this.Finish();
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
