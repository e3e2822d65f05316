// Stand-in for QFramework's pools: SimpleObjectPool<T> (factory + optional reset, Allocate/Recycle)
// and ListPool<T> (shared List<T> instances, Get/Release).
using System;
using System.Collections.Generic;

namespace QFramework
{
    public class SimpleObjectPool<T>
    {
        readonly Stack<T> mCacheStack = new Stack<T>();
        readonly HashSet<T> mInCache = new HashSet<T>(ReferenceEqualityComparer.Instance as IEqualityComparer<T> ?? EqualityComparer<T>.Default);
        readonly Func<T> mFactory;
        readonly Action<T> mResetMethod;

        public SimpleObjectPool(Func<T> factoryMethod, Action<T> resetMethod = null, int initCount = 0)
        {
            mFactory = factoryMethod;
            mResetMethod = resetMethod;
            for (int i = 0; i < initCount; i++) Push(mFactory());
        }


        void Push(T obj)
        {
            if (obj == null || mInCache.Contains(obj)) return;
            mInCache.Add(obj);
            mCacheStack.Push(obj);
        }

        public T Allocate()
        {
            if (mCacheStack.Count == 0) return mFactory();
            var obj = mCacheStack.Pop();
            mInCache.Remove(obj);
            return obj;
        }

        /// <summary>Returns the object to the pool (a second Recycle of the same object is ignored).</summary>
        public bool Recycle(T obj)
        {
            if (obj == null || mInCache.Contains(obj)) return false;
            mResetMethod?.Invoke(obj);
            Push(obj);
            return true;
        }
    }

    public static class ListPool<T>
    {
        static readonly Stack<List<T>> mListStack = new Stack<List<T>>();

        public static List<T> Get() => mListStack.Count == 0 ? new List<T>() : mListStack.Pop();

        public static void Release(List<T> list)
        {
            if (list == null || mListStack.Contains(list)) return;
            list.Clear();
            mListStack.Push(list);
        }
    }
}
