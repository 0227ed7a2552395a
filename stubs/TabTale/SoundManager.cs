// Stand-in for the maker's sound manager (TabTale.SoundManager, SoundLayer): silent, keeps what plays per layer and the mute state.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale
{
    public enum SoundLayer { Main, Music }

    public class SoundManager : MonoBehaviour
    {
        readonly Dictionary<SoundLayer, List<string>> looping = new Dictionary<SoundLayer, List<string>>();
        readonly HashSet<SoundLayer> muted = new HashSet<SoundLayer>();

        List<string> Loops(SoundLayer layer)
        {
            List<string> l;
            if (!looping.TryGetValue(layer, out l)) looping[layer] = l = new List<string>();
            return l;
        }

        // Plays one cue picked from the list; a looping cue keeps playing until stopped.
        public void PlaySound(List<string> sounds, SoundLayer layer = SoundLayer.Main, bool loop = false)
        {
            if (sounds == null || sounds.Count == 0) return;
            string clip = sounds[UnityEngine.Random.Range(0, sounds.Count)];
            if (muted.Contains(layer)) return;
            if (loop && !Loops(layer).Contains(clip)) Loops(layer).Add(clip);
        }

        public void StopSound(List<string> sounds, SoundLayer layer)
        {
            if (sounds != null) Loops(layer).RemoveAll(sounds.Contains);
        }

        public void StopSoundLayer(SoundLayer layer) { Loops(layer).Clear(); }


        public bool IsLayerMuted(SoundLayer layer) { return muted.Contains(layer); }

        public void MuteAllLayers()
        {
            muted.Add(SoundLayer.Main);
            muted.Add(SoundLayer.Music);
        }

        public void UnMuteAllLayers(bool p0) { muted.Clear(); }
    }
}
