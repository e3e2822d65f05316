/*
 * Edits the colliders on one scene object: it adds a box or a mesh collider, removes the existing
 * colliders, or enables or disables them. The target is looked up by device name when one is
 * given, otherwise by path. All of the work happens in OnStart, which then finishes and invokes
 * OnFinished, including when the target is missing or the type is unknown.
 */
using QFramework;
using System;
using UnityEngine;

namespace QFramework
{
    /// <summary>
    /// 添加碰撞体Action
    /// </summary>
    internal class ColliderAction : IAction
    {
        private static readonly SimpleObjectPool<ColliderAction> mPool =
                new SimpleObjectPool<ColliderAction>(() => new ColliderAction(), null, 10);
        private ColliderAction()
        {

        }
        public System.Action OnFinished { get; set; }
        private string type;
        private string path;
        private string args;
        private string deviceName;

        /// <summary>
        /// The meaning of args depends on type. "AddBox" expects two vector strings separated by
        /// '|': center, then size. "Active" expects boolean text. Other types ignore args.
        /// </summary>
        public static ColliderAction Allocate(
            string path,
            string deviceName,
            string type,
            string args,
            Action OnFinished = null)
        {
            ColliderAction action = mPool.Allocate();
            action.ActionID = ActionKit.ID_GENERATOR++;
            action.Deinited = false;
            action.Reset();
            action.type = type;
            action.path = path;
            action.args = args;
            action.deviceName = deviceName;
            action.OnFinished = OnFinished;
            return action;
        }


        public ulong ActionID { get; set; }

        public ActionStatus Status { get; set; }

        public void OnStart()
        {
            GameObject obj = null;
            // The device name takes precedence. The path is used only when the device name is null
            // or empty.
            if(string.IsNullOrEmpty(deviceName))
            {
                obj = Utility.FindObj(path);
            }
            else
            {
                obj = DeviceController.Instance.GetDeviceObj(deviceName);
            }
            
            if(obj != null)
            {
                // Only colliders on this object itself are gathered, not those on its children.
                // The list is used only by Remove and Active.
                Collider[] colliders = obj.GetComponents<Collider>();
                switch (type)
                {
                    case "AddBox":
                        // Text before the first '|' is the box center and the next part is its
                        // size, so args needs at least one '|'.
                        string[] temp = args.Split('|');
                        Vector3 center = Utility.GetVector3FromStrArray(temp[0]);
                        Vector3 boxSize = Utility.GetVector3FromStrArray(temp[1]);
                        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
                        boxCollider.center = center;
                        boxCollider.size = boxSize;
                        break;

                    case "AddMesh":
                        obj.AddComponent<MeshCollider>();
                        break;

                    case "Remove":
                        for (int i = 0; i < colliders.Length; i++)
                        {
                            // Unity defers Destroy to the end of the frame, so the removed
                            // colliders still exist for the rest of this frame.
                            GameObject.Destroy(colliders[i]);
                        }
                        break;

                    case "Active":
                        bool isActive = true;
                        // Missing or unparsable text makes TryParse give false, which disables
                        // every collider.
                        bool.TryParse(args, out isActive);
                        foreach (var item in colliders)
                        {
                            item.enabled = isActive;
                        }
                        break;

                    default:
                        // An unknown type only logs an error. The action still finishes below.
                        Debug.LogError($"找不到类型：{type}");
                        break;
                }
            }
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
            if (Deinited)
            {
                return;
            }
            OnFinished = null;
            Deinited = true;
            mPool.Recycle(this);
        }

        public bool Deinited { get; set; }
    }
}
