// Stand-in for StrangeIoC's signals (strange.extensions.signal.impl): typed listener lists with Dispatch.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class BaseSignal
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        readonly List<Delegate> onceListeners = new List<Delegate>();
        // Listeners that take the raw arguments (the command binder hooks in here).
        internal readonly List<Action<object[]>> rawListeners = new List<Action<object[]>>();
        internal Type[] types = Type.EmptyTypes;

        protected void Add(Delegate d)
        {
            if (d != null && !listeners.Contains(d)) listeners.Add(d);
        }

        protected void AddOnce(Delegate d)
        {
            if (d != null && !onceListeners.Contains(d)) onceListeners.Add(d);
        }

        protected void Remove(Delegate d)
        {
            listeners.Remove(d);
            onceListeners.Remove(d);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
            onceListeners.Clear();
        }

        // Listeners added during a dispatch wait for the next one; listeners removed during it are skipped.
        protected void Invoke(Action<Delegate> call, object[] args)
        {
            var once = onceListeners.ToArray();
            foreach (var d in listeners.ToArray())
                if (listeners.Contains(d)) call(d);
            foreach (var d in once)
                if (onceListeners.Remove(d)) call(d);
            foreach (var raw in rawListeners.ToArray()) raw(args);
        }
    }

    public class Signal : BaseSignal
    {
        public void AddListener(Action callback) { Add(callback); }
        public void AddOnce(Action callback) { base.AddOnce(callback); }
        public void RemoveListener(Action callback) { Remove(callback); }
        public void Dispatch() { Invoke(d => ((Action)d)(), new object[0]); }
    }

    public class Signal<T> : BaseSignal
    {
        public Signal() { types = new[] { typeof(T) }; }
        public void AddListener(Action<T> callback) { Add(callback); }
        public void AddOnce(Action<T> callback) { base.AddOnce(callback); }
        public void RemoveListener(Action<T> callback) { Remove(callback); }
        public void Dispatch(T type1) { Invoke(d => ((Action<T>)d)(type1), new object[] { type1 }); }
    }

    public class Signal<T, U> : BaseSignal
    {
        public Signal() { types = new[] { typeof(T), typeof(U) }; }
        /// <summary>
        /// No AddOnce here or on the three- and four-argument signals, though StrangeIoC's signals
        /// of those sizes have one.
        /// </summary>
        public void AddListener(Action<T, U> callback) { Add(callback); }
        public void RemoveListener(Action<T, U> callback) { Remove(callback); }
        public void Dispatch(T type1, U type2) { Invoke(d => ((Action<T, U>)d)(type1, type2), new object[] { type1, type2 }); }
    }

    public class Signal<T, U, V> : BaseSignal
    {
        public Signal() { types = new[] { typeof(T), typeof(U), typeof(V) }; }
        public void AddListener(Action<T, U, V> callback) { Add(callback); }
        public void RemoveListener(Action<T, U, V> callback) { Remove(callback); }
        public void Dispatch(T type1, U type2, V type3)
        {
            Invoke(d => ((Action<T, U, V>)d)(type1, type2, type3), new object[] { type1, type2, type3 });
        }
    }

    public class Signal<T, U, V, W> : BaseSignal
    {
        public Signal() { types = new[] { typeof(T), typeof(U), typeof(V), typeof(W) }; }
        /// <summary>
        /// No RemoveListener here; StrangeIoC's four-argument signal has one.
        /// </summary>
        public void AddListener(Action<T, U, V, W> callback) { Add(callback); }
        public void Dispatch(T type1, U type2, V type3, W type4)
        {
            Invoke(d => ((Action<T, U, V, W>)d)(type1, type2, type3, type4), new object[] { type1, type2, type3, type4 });
        }
    }
}
