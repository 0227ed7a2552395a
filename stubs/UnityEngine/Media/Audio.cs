// Stand-in for UnityEngine.AudioClip and AudioSource (engine): silent; play state follows game time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // A blank clip (missing sound) lasts 1 second; the host may set another length.
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool playing, paused; // a clone (Instantiate) starts silent
        [NonSerialized] float position, resumedAt;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spread { get; set; }

        float Position { get { return position + (playing && !paused ? Math.Max(0f, Time.time - resumedAt) : 0f); } }

        public bool isPlaying { get { return playing && !paused && clip != null && Position < clip.length; } }

        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false; position = 0f; resumedAt = Time.time;
        }

        public void Stop() { playing = paused = false; position = 0f; }

        public void Pause()
        {
            if (!playing || paused) return;
            position = Position; paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false; resumedAt = Time.time;
        }
    }
}
