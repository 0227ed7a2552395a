// Stand-in for UnityEngine.Events (engine): UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        object owner; // the component holding the event; runtime listeners are not copied to clones

        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }
        protected void RemoveCall(Delegate call) { calls.RemoveAll(c => c.Equals(call)); }
        // Listeners added or removed during an Invoke take effect from the next Invoke.
        protected Delegate[] Snapshot() { return calls.ToArray(); }

        public void RemoveAllListeners() { calls.Clear(); }

        // Backing for event properties: a copied component (Instantiate) gets a fresh event of its own.
        internal static T Own<T>(ref T e, object holder) where T : UnityEventBase, new()
        {
            if (e == null || (e.owner != null && !ReferenceEquals(e.owner, holder))) e = new T();
            e.owner = holder;
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
