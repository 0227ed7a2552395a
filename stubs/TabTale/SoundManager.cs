// Stand-in for the maker's sound manager (TabTale.SoundManager, SoundLayer): silent, keeps the mute state.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public enum SoundLayer { Main, Music }

    public class SoundManager : MonoBehaviour
    {
        readonly HashSet<SoundLayer> muted = new HashSet<SoundLayer>();

        // Picks one cue from the list as the real one does (the pick uses Random); nothing is heard.
        public void PlaySound(List<string> sounds, SoundLayer layer = SoundLayer.Main, bool loop = false)
        {
            if (sounds != null && sounds.Count > 0) UnityEngine.Random.Range(0, sounds.Count);
        }

        public void StopSound(List<string> sounds, SoundLayer layer) { }

        public void StopSoundLayer(SoundLayer layer) { }

        public bool IsLayerMuted(SoundLayer layer) { return muted.Contains(layer); }

        public void MuteAllLayers()
        {
            muted.Add(SoundLayer.Main);
            muted.Add(SoundLayer.Music);
        }

        public void UnMuteAllLayers(bool p0) { muted.Clear(); }
    }
}
