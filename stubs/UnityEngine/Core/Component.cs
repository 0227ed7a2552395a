// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and the coroutine yield types (engine).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool awoken;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        [NonSerialized] internal bool onEnabled, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return onEnabled; } }
    }

    // No Awake/Start here: the engine calls the most-derived method of each message name by reflection.
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine here is logged as an error and gives null, where Unity throws a
            // NullReferenceException.
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            return Begin(routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, new object[0]); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, new[] { value }); }

        Coroutine StartByName(string methodName, object[] args)
        {
            var m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Begin((IEnumerator)m.Invoke(this, args.Length == 0 ? null : args), methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCo(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) Engine.Kill(routine); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.coroutines.ToArray()) if (co.owner == this && co.root == routine) Engine.Kill(co);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.coroutines.ToArray()) if (co.owner == this && co.method == methodName) Engine.Kill(co);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new InvokeCall { owner = this, method = methodName, at = Time.now + time });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done, waitEof;
        internal int waitFrame, eofFrame;
        internal double waitTime = -1;
        internal Coroutine waitFor;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Empty here, with no isDone, progress or completed event, unlike Unity's; the coroutine
    /// runner treats a yielded one like null, so the coroutine resumes on the next frame, whereas
    /// Unity waits until the operation finishes.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
}
