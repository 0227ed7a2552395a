// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo, RuntimeAnimatorController (engine): state tracking in game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Stands in for a controller asset. Without entries: the entry state is "Idle", every state lasts
    // 1 s, a trigger goes to the state of the same name, a bool changes no state, and a state other
    // than the entry state goes back to the entry state when its length has passed.
    public class RuntimeAnimatorController : Object
    {
        public string entryState = "Idle";
        public readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
        public readonly Dictionary<string, string> onParameter = new Dictionary<string, string>(); // trigger, or bool set true -> state
        public readonly Dictionary<string, string> afterEnd = new Dictionary<string, string>();    // state -> next state (itself = loops)
    }

    public struct AnimatorStateInfo
    {
        string state;
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        internal AnimatorStateInfo(string state, float normalizedTime, float length)
        {
            this.state = state;
            fullPathHash = Animator.Hash("Base Layer." + state);
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        // Matches the state's name or its full path ("Base Layer.Name").
        public bool IsName(string name)
        {
            return state != null && name != null && Animator.ShortName(name) == state;
        }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        static readonly RuntimeAnimatorController Defaults = new RuntimeAnimatorController();
        RuntimeAnimatorController controller;
        // Run-time state: a clone (Instantiate) starts afresh in the entry state, like the engine.
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string state;
        [NonSerialized] float stateTime, lastTime = -1f, animSpeed = 1f;
        [NonSerialized] bool stopped;

        RuntimeAnimatorController Graph { get { return controller ?? Defaults; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; parameters.Clear(); state = null; stopped = false; }
        }

        public float speed { get { return animSpeed; } set { Advance(); animSpeed = value; } }

        internal static string ShortName(string name)
        {
            return name.StartsWith("Base Layer.", StringComparison.Ordinal) ? name.Substring(11) : name;
        }

        public static int StringToHash(string name) { return Hash(name); }

        internal static int Hash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s) h = (h ^ c) * 16777619;
                return h;
            }
        }

        float Length(string s) { return Graph.lengths.TryGetValue(s, out float l) && l > 0f ? l : 1f; }

        // Brings the current state up to the present game time, following end-of-state transitions.
        void Advance()
        {
            float now = Time.time;
            if (state == null) { state = Graph.entryState; stateTime = 0f; lastTime = now; }
            if (lastTime < 0f || now < lastTime) lastTime = now;
            if (!stopped && enabled) stateTime += (now - lastTime) * animSpeed;
            lastTime = now;
            for (int guard = 0; guard < 100; guard++)
            {
                float len = Length(state);
                if (stateTime < len) break;
                if (!Graph.afterEnd.TryGetValue(state, out string next))
                    next = state == Graph.entryState ? state : Graph.entryState;
                if (next == state) break; // loops: normalizedTime keeps growing
                stateTime -= len;
                state = next;
            }
        }

        void Enter(string s, float normalizedTime)
        {
            Advance();
            state = ShortName(s);
            stateTime = normalizedTime * Length(state);
            stopped = false;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        // normalizedTime left out: the state restarts unless it is already the current one.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Advance();
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == ShortName(stateName) && !stopped) return;
                normalizedTime = 0f;
            }
            Enter(stateName, normalizedTime);
        }

        public void Stop() { Advance(); stopped = true; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float len = Length(state);
            return new AnimatorStateInfo(state, stateTime / len, len);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (controller == null) return new AnimatorClipInfo[0];
            Advance();
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state, length = Length(state) } } };
        }

        public bool HasState(int layerIndex, int stateID) { return true; }
        public bool IsInTransition(int layerIndex) { return false; }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            if (value && Graph.onParameter.TryGetValue(name, out string target)) Enter(target, 0f);
        }

        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        // The trigger is taken at once by the transition it stands for.
        public void SetTrigger(string name)
        {
            parameters.Remove(name);
            Enter(Graph.onParameter.TryGetValue(name, out string target) ? target : name, 0f);
        }

        public void ResetTrigger(string name) { parameters.Remove(name); }
    }
}
