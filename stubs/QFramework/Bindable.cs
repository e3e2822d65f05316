// Stand-in for QFramework's BindableProperty<T> (a value that notifies its listeners when it changes)
// and PlayerPrefsFloatProperty (a float BindableProperty persisted in UnityEngine.PlayerPrefs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public class BindableProperty<T>
    {
        protected T mValue;
        readonly List<Action<T>> mListeners = new List<Action<T>>();

        public BindableProperty(T defaultValue = default) { mValue = defaultValue; }

        public T Value
        {
            get => GetValue();
            set
            {
                if (value == null && mValue == null) return;
                if (value != null && EqualityComparer<T>.Default.Equals(value, mValue)) return;
                SetValue(value);
                foreach (var l in mListeners.ToArray()) l(value);
            }
        }

        protected virtual T GetValue() => mValue;
        protected virtual void SetValue(T newValue) => mValue = newValue;

        public IUnRegister Register(Action<T> onValueChanged)
        {
            if (onValueChanged == null) return new CustomUnRegister(null);
            mListeners.Add(onValueChanged);
            return new CustomUnRegister(() => UnRegister(onValueChanged));
        }

        /// <summary>Registers and calls the listener at once with the current value.</summary>
        public IUnRegister RegisterWithInitValue(Action<T> onValueChanged)
        {
            onValueChanged?.Invoke(Value);
            return Register(onValueChanged);
        }

        public void UnRegister(Action<T> onValueChanged)
        {
            var i = mListeners.LastIndexOf(onValueChanged);
            if (i >= 0) mListeners.RemoveAt(i);
        }

        public static implicit operator T(BindableProperty<T> property) => property.Value;
        public override string ToString() => Value?.ToString();
    }

    public class PlayerPrefsFloatProperty : BindableProperty<float>
    {
        readonly string mKey;

        public PlayerPrefsFloatProperty(string saveKey, float defaultValue = 0f)
        {
            mKey = saveKey;
            mValue = PlayerPrefs.GetFloat(saveKey, defaultValue);
        }

        protected override void SetValue(float newValue)
        {
            mValue = newValue;
            PlayerPrefs.SetFloat(mKey, newValue);
        }
    }
}
