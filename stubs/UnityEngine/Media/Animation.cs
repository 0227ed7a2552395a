// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState (engine, legacy animation): clips play out in game time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        // A blank clip (missing art) lasts 1 second; the host may set another length.
        public float length { get; set; } = 1f;
    }

    public sealed class AnimationState
    {
        float baseTime, stamp, spd = 1f;
        internal bool playing;

        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }

        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        // Plays once (the default wrap mode): at the end the state stops and rewinds.
        public float time
        {
            get
            {
                if (!playing) return baseTime;
                float t = baseTime + Math.Max(0f, Time.time - stamp) * spd;
                if (t >= length || t < 0f) { playing = false; baseTime = 0f; return 0f; }
                return t;
            }
            set { baseTime = value; stamp = Time.time; }
        }

        public float normalizedTime { get { return time / length; } set { time = value * length; } }

        public float speed { get { return spd; } set { time = time; spd = value; } }

        internal bool IsRunning { get { _ = time; return playing; } } // reading time ends a finished state

        internal void Start() { if (!IsRunning) time = 0f; playing = true; }
        internal void Halt() { playing = false; baseTime = 0f; }
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>(); // a clone starts with none
        AnimationClip defaultClip;

        public bool playAutomatically { get; set; } = true;

        // States for clips the missing art would hold are made on first use, as 1-second blank clips.
        AnimationState State(string name)
        {
            if (!states.TryGetValue(name, out AnimationState s))
            {
                bool isDefault = !ReferenceEquals(defaultClip, null) && defaultClip.name == name;
                states[name] = s = new AnimationState(isDefault ? defaultClip : new AnimationClip { name = name });
            }
            return s;
        }

        public AnimationClip clip
        {
            get { return defaultClip ?? (defaultClip = GetClip(gameObject != null ? gameObject.name : "Default")); }
            set { defaultClip = value; if (!ReferenceEquals(value, null)) State(value.name); }
        }

        public AnimationState this[string name] { get { return State(name); } }

        public AnimationClip GetClip(string name) { return State(name).clip; }

        public bool isPlaying
        {
            get { foreach (var s in states.Values) if (s.IsRunning) return true; return false; }
        }

        public bool Play() { return Play(clip.name); }

        // An animation already playing goes on; other states stop.
        public bool Play(string animation)
        {
            AnimationState target = State(animation);
            foreach (var s in states.Values) if (s != target) s.Halt();
            target.Start();
            return true;
        }

        public void Stop() { foreach (var s in states.Values) s.Halt(); }
    }
}
