// Stand-in for QFramework's event kits: TypeEventSystem (events keyed by their type), StringEventSystem
// (events keyed by a string, with or without an argument), IUnRegister and the helpers that tie an
// unregistration to a GameObject's destruction or disabling (small trigger components).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public interface IUnRegister
    {
        void UnRegister();
    }

    /// <summary>An IUnRegister that runs the given action once.</summary>
    public class CustomUnRegister : IUnRegister
    {
        Action onUnRegister;
        public CustomUnRegister(Action onUnRegister) { this.onUnRegister = onUnRegister; }
        public void UnRegister()
        {
            var a = onUnRegister;
            onUnRegister = null;
            a?.Invoke();
        }
    }

    /// <summary>Events keyed by their C# type: Register&lt;T&gt;, UnRegister&lt;T&gt;, Send&lt;T&gt;.</summary>
    public class TypeEventSystem
    {
        public static readonly TypeEventSystem Global = new TypeEventSystem();

        readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

        public IUnRegister Register<T>(Action<T> onEvent)
        {
            if (onEvent == null) return new CustomUnRegister(null);
            if (!handlers.TryGetValue(typeof(T), out var list)) handlers[typeof(T)] = list = new List<Delegate>();
            list.Add(onEvent);
            return new CustomUnRegister(() => UnRegister(onEvent));
        }

        public void UnRegister<T>(Action<T> onEvent)
        {
            if (onEvent == null) return;
            if (handlers.TryGetValue(typeof(T), out var list))
            {
                var i = list.LastIndexOf(onEvent);
                if (i >= 0) list.RemoveAt(i);
            }
        }

        public void Send<T>() where T : new() => Send(new T());

        public void Send<T>(T e)
        {
            if (!handlers.TryGetValue(typeof(T), out var list) || list.Count == 0) return;
            foreach (var d in list.ToArray())
                if (list.Contains(d)) ((Action<T>)d)(e);
        }
    }

    /// <summary>Events keyed by a string; handlers take no argument or one argument of type T.</summary>
    public class StringEventSystem
    {
        public static readonly StringEventSystem Global = new StringEventSystem();

        readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        IUnRegister Add(string key, Delegate onEvent)
        {
            if (key == null || onEvent == null) return new CustomUnRegister(null);
            if (!handlers.TryGetValue(key, out var list)) handlers[key] = list = new List<Delegate>();
            list.Add(onEvent);
            return new CustomUnRegister(() => Remove(key, onEvent));
        }

        void Remove(string key, Delegate onEvent)
        {
            if (key == null || onEvent == null) return;
            if (handlers.TryGetValue(key, out var list))
            {
                var i = list.LastIndexOf(onEvent);
                if (i >= 0) list.RemoveAt(i);
            }
        }

        public IUnRegister Register(string key, Action onEvent) => Add(key, onEvent);
        public IUnRegister Register<T>(string key, Action<T> onEvent) => Add(key, onEvent);
        public void UnRegister(string key, Action onEvent) => Remove(key, onEvent);
        public void UnRegister<T>(string key, Action<T> onEvent) => Remove(key, onEvent);

        /// <summary>Raises the event: argument-less handlers are called; handlers that want an argument are skipped.</summary>
        public void Send(string key)
        {
            if (key == null || !handlers.TryGetValue(key, out var list) || list.Count == 0) return;
            foreach (var d in list.ToArray())
                if (d is Action a && list.Contains(d)) a();
        }

        /// <summary>Raises the event with data: handlers taking a T (or a base of it) get the data, argument-less handlers are called too.</summary>
        public void Send<T>(string key, T data)
        {
            if (key == null || !handlers.TryGetValue(key, out var list) || list.Count == 0) return;
            foreach (var d in list.ToArray())
            {
                if (!list.Contains(d)) continue;
                if (d is Action a) a();
                else if (d is Action<T> at) at(data);
                else
                {
                    var ps = d.Method.GetParameters();
                    if (ps.Length == 1 && (data == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(data)))
                        d.DynamicInvoke(data);
                }
            }
        }

        public void Clear() => handlers.Clear();
    }

    /// <summary>Ties an IUnRegister to a GameObject: unregistered when the object is destroyed / disabled.</summary>
    public static class UnRegisterExtension
    {
        public static IUnRegister UnRegisterWhenGameObjectDestroyed(this IUnRegister self, GameObject gameObject)
        {
            if (gameObject == null) { Debug.LogWarning("UnRegisterWhenGameObjectDestroyed: no GameObject"); return self; }
            var trigger = gameObject.GetComponent<UnRegisterOnDestroyTrigger>() ?? gameObject.AddComponent<UnRegisterOnDestroyTrigger>();
            trigger.Add(self);
            return self;
        }

        public static IUnRegister UnRegisterWhenGameObjectDestroyed<T>(this IUnRegister self, T component) where T : Component =>
            self.UnRegisterWhenGameObjectDestroyed(component == null ? null : component.gameObject);

        public static IUnRegister UnRegisterWhenDisabled(this IUnRegister self, GameObject gameObject)
        {
            if (gameObject == null) { Debug.LogWarning("UnRegisterWhenDisabled: no GameObject"); return self; }
            var trigger = gameObject.GetComponent<UnRegisterOnDisableTrigger>() ?? gameObject.AddComponent<UnRegisterOnDisableTrigger>();
            trigger.Add(self);
            return self;
        }

        public static IUnRegister UnRegisterWhenDisabled<T>(this IUnRegister self, T component) where T : Component =>
            self.UnRegisterWhenDisabled(component == null ? null : component.gameObject);
    }

    /// <summary>Hidden helper component's entries: unregistered together when its GameObject is destroyed.</summary>
    public abstract class UnRegisterTrigger : MonoBehaviour
    {
        [EngineState] readonly List<IUnRegister> unRegisters = new List<IUnRegister>();
        public void Add(IUnRegister u) { if (u != null) unRegisters.Add(u); }
        public void UnRegister()
        {
            var all = unRegisters.ToArray();
            unRegisters.Clear();
            foreach (var u in all) u.UnRegister();
        }
        void OnDestroy() => UnRegister();
    }

    /// <summary>Hidden helper component: unregisters its entries when its GameObject is destroyed.</summary>
    public class UnRegisterOnDestroyTrigger : UnRegisterTrigger { }

    /// <summary>Hidden helper component: unregisters its entries when its GameObject is disabled (or destroyed).</summary>
    public class UnRegisterOnDisableTrigger : UnRegisterTrigger
    {
        void OnDisable() => UnRegister();
    }
}
