/*
 * Keeps a scene-wide table of named float variables behind a MonoSingleton. OnSingletonInit
 * creates the table and hooks the module-quit event, so Set and Get work only after it has run.
 * Each module quit empties the table, and destroying the object drops it.
 */
using System.Collections.Generic;
using QFramework;
using TMPro;
using UnityEngine;
namespace XMLTool
{
    //管理控制器里的本地拓展，变量
    public class VarController : MonoSingleton<VarController>
    {
        public Dictionary<string, float> varDict;

        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            varDict = new();
            // The subscription is removed together with this GameObject, so no handler outlives
            // the singleton.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
        }

        private void OnQuit(OnModuleQuit quit)
        {
            varDict.Clear();
        }

        public void Set(string key, float value)
        {
            if (varDict.ContainsKey(key))
            {
                varDict[key] = value;
            }
            else
            {
                varDict.Add(key, value);
            }
        }

        public float Get(string key)
        {
            if (varDict.ContainsKey(key))
            {
                return varDict[key];
            }

            // Unknown keys read as 0, so a missing key looks the same as a key set to 0.
            return 0;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (varDict != null)
            {
                varDict.Clear();
                varDict = null;
            }
        }
    }
}
