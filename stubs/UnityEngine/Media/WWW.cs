// Stand-in for UnityEngine.WWW (engine): reads file:// URLs at once (no network); texture decodes PNG.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    // Yielding it in a coroutine works like the engine's CustomYieldInstruction: it is already done.
    public sealed class WWW : IEnumerator, IDisposable
    {
        byte[] data;
        public string error { get; private set; }

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                try { data = File.ReadAllBytes(path); }
                catch (Exception) { error = "Couldn't open file " + path; }
            }
            else if (url != null && url.Contains("://"))
                error = "Cannot resolve destination host"; // no network in the stand-in
            else
                error = "<url> malformed";
        }

        // A new texture on each read, like the engine; data that is not a readable PNG gives an 8x8 blank.
        public Texture2D texture
        {
            get
            {
                if (data == null) return null;
                return Texture2D.FromPng(data) ?? new Texture2D(8, 8);
            }
        }

        public void Dispose() { data = null; }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return false; }
        void IEnumerator.Reset() { }
    }
}
