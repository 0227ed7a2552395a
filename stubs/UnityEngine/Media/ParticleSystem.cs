// Stand-in for UnityEngine.ParticleSystem (engine): no particles; play state follows game time.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool woken, playing; // a clone (Instantiate) wakes afresh
        [NonSerialized] float startedAt;

        // A blank system (missing art) plays on awake, once, for 1 second; the host may change these.
        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        // Play-on-awake counts from the first time anything asks (a component gets no Awake here).
        void Wake()
        {
            if (woken) return;
            woken = true;
            if (playOnAwake && !playing) { playing = true; startedAt = Time.time; }
        }

        public bool isPlaying
        {
            get
            {
                Wake();
                if (playing && !loop && Time.time - startedAt >= duration) playing = false;
                return playing;
            }
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying) return true;
            if (withChildren) foreach (ParticleSystem ps in Children()) if (ps.isPlaying) return true;
            return false;
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            woken = true;
            if (!isPlaying) startedAt = Time.time;
            playing = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            woken = true;
            playing = false;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Stop(false);
        }

        ParticleSystem[] Children()
        {
            return Array.FindAll(GetComponentsInChildren<ParticleSystem>(), ps => !ReferenceEquals(ps, this));
        }
    }
}
