// Stand-in for the maker's sound manager (TabTale.SoundManager, SoundLayer): silent, keeps the mute state and the looping sounds.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public enum SoundLayer { Main, Music }

    public class SoundManager : MonoBehaviour
    {
        readonly HashSet<SoundLayer> muted = new HashSet<SoundLayer>();
        // The looping sounds playing until stopped, with their layer.
        public readonly Dictionary<List<string>, SoundLayer> Looping = new Dictionary<List<string>, SoundLayer>();

        // Picks one cue from the list as the real one does (the pick uses Random); nothing is heard.
        public void PlaySound(List<string> sounds, SoundLayer layer = SoundLayer.Main, bool loop = false)
        {
            if (sounds != null && sounds.Count > 0) UnityEngine.Random.Range(0, sounds.Count);
            if (loop && sounds != null) Looping[sounds] = layer;
        }

        public void StopSound(List<string> sounds, SoundLayer layer) { if (sounds != null) Looping.Remove(sounds); }

        public void StopSoundLayer(SoundLayer layer)
        {
            foreach (var s in new List<List<string>>(Looping.Keys)) if (Looping[s] == layer) Looping.Remove(s);
        }

        public bool IsLayerMuted(SoundLayer layer) { return muted.Contains(layer); }

        public void MuteAllLayers()
        {
            muted.Add(SoundLayer.Main);
            muted.Add(SoundLayer.Music);
        }

        public void UnMuteAllLayers(bool p0) { muted.Clear(); }
    }
}
