// Stand-in for QFramework's singletons: Singleton<T> (plain class made through its non-public
// constructor) and MonoSingleton<T> (component; Instance finds one in the scene or creates a
// persistent GameObject with it, then calls OnSingletonInit; OnDestroy clears it).
using System;
using System.Reflection;
using UnityEngine;

namespace QFramework
{
    public interface ISingleton
    {
        void OnSingletonInit();
    }

    public abstract class Singleton<T> : ISingleton where T : Singleton<T>
    {
        protected static T mInstance;
        static readonly object mLock = new object();

        protected Singleton() { }

        public static T Instance
        {
            get
            {
                if (mInstance != null) return mInstance;
                lock (mLock)
                {
                    if (mInstance == null)
                    {
                        var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                        if (ctor == null) throw new Exception("Singleton<" + typeof(T).Name + ">: no parameterless constructor");
                        mInstance = (T)ctor.Invoke(null);
                        mInstance.OnSingletonInit();
                    }
                }
                return mInstance;
            }
        }

        public virtual void OnSingletonInit() { }

    }

    public abstract class MonoSingleton<T> : MonoBehaviour, ISingleton where T : MonoSingleton<T>
    {
        protected static T mInstance;
        [EngineState] bool mInited;

        public static T Instance
        {
            get
            {
                if (mInstance != null) return mInstance;
                var found = FindObjectOfType<T>(true);
                if (found != null)
                {
                    mInstance = found;
                }
                else
                {
                    // Built inactive so that Awake (which may read Instance) runs once Instance is set.
                    var go = new GameObject(typeof(T).Name);
                    go.SetActive(false);
                    mInstance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                    go.SetActive(true);
                }
                if (!mInstance.mInited)
                {
                    mInstance.mInited = true;
                    mInstance.OnSingletonInit();
                }
                return mInstance;
            }
        }

        public virtual void OnSingletonInit() { }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(mInstance, this)) mInstance = null;
        }
    }
}
