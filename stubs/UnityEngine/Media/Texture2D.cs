// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat, RenderTexture and Sprite (engine): textures hold real 8-bit pixels.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only four of the engine's many texture formats exist here, with the same numeric values as
    /// the engine's members.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected int w, h;
        protected Texture() { }
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Color[] px; // bottom row first, like the engine
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored: no mip levels are built or kept, while the engine allocates a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public override int width { get { return w; } set { throw new NotSupportedException("Texture2D.width cannot be set; use Resize"); } }
        public override int height { get { return h; } set { throw new NotSupportedException("Texture2D.height cannot be set; use Resize"); } }

        void Allocate(int width, int height)
        {
            w = Math.Max(1, width); h = Math.Max(1, height);
            px = new Color[w * h];
            Color blank = Store(new Color(0f, 0f, 0f, 0f));
            for (int i = 0; i < px.Length; i++) px[i] = blank;
        }

        // What an 8-bit texture keeps of a colour: channels rounded to 1/255, no alpha in RGB24.
        Color Store(Color c)
        {
            float a = format == TextureFormat.RGB24 ? 1f : Png.ToByte(c.a) / 255f;
            if (format == TextureFormat.Alpha8) return new Color(1f, 1f, 1f, a);
            return new Color(Png.ToByte(c.r) / 255f, Png.ToByte(c.g) / 255f, Png.ToByte(c.b) / 255f, a);
        }

        static int Wrap(int v, int size) { v %= size; return v < 0 ? v + size : v; }

        public Color GetPixel(int x, int y) { return px[Wrap(y, h) * w + Wrap(x, w)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            px[y * w + x] = Store(color);
        }

        // Bilinear sample at normalized coordinates, repeat wrap (the default for textures made at runtime).
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Mix(a, b, ty);
        }

        static Color Mix(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public Color[] GetPixels() { return (Color[])px.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] res = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(px, (y + j) * w + x, res, j * blockWidth, blockWidth);
            return res;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            Color[] p = px;
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    p[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
        }

        void CheckBlock(int x, int y, int bw, int bh)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
                throw new ArgumentException("Texture rectangle is out of bounds");
        }

        /// <summary>
        /// Does nothing, since every pixel write already lands in px; the engine's Apply uploads
        /// the changed pixels to the GPU and rebuilds mip levels.
        /// </summary>
        public void Apply() { }

        // Like the engine, the contents after a resize are undefined (here: transparent black).
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        // Copies a rectangle of the active RenderTexture (or of a blank black screen) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            int sx = (int)source.x, sy = (int)source.y, rw = (int)source.width, rh = (int)source.height;
            Color[] p = px;
            for (int j = 0; j < rh; j++)
                for (int i = 0; i < rw; i++)
                {
                    int x = sx + i, y = sy + j, dx = destX + i, dy = destY + j;
                    if (x < 0 || y < 0 || x >= sw || y >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    p[dy * w + dx] = Store(rt != null ? rt.GetPixel(x, y) : new Color(0f, 0f, 0f, 1f));
                }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(px, w, h, format != TextureFormat.RGB24);
        }

        // Builds a texture from PNG bytes; null if the data is not a readable PNG.
        internal static Texture2D FromPng(byte[] data)
        {
            Color[] p = Png.Decode(data, out int width, out int height, out bool alpha);
            if (p == null) return null;
            var tex = new Texture2D(width, height, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
            tex.px = p;
            return tex;
        }
    }

    public class RenderTexture : Texture
    {
        static RenderTexture() { EngineLoop.Resetting += () => active = null; }

        Color[] px;
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Stored only; no multisampling ever happens here, unlike the engine, where values above 1
        /// give an anti-aliased target.
        /// </summary>
        public int antiAliasing { get; set; } = 1;

        /// <summary>
        /// depth is ignored and no depth buffer is kept, whereas the engine creates one with that
        /// many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            w = width; h = height;
        }

        public void Release() { px = null; }

        // Hook for Camera.Render: clears the whole target to one colour (the camera's background).
        public void Fill(Color color)
        {
            px = new Color[Math.Max(0, w * h)];
            for (int i = 0; i < px.Length; i++) px[i] = color;
        }

        internal Color GetPixel(int x, int y)
        {
            return px == null || y * w + x >= px.Length ? new Color(0f, 0f, 0f, 0f) : px[y * w + x];
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; } // in pixels from the rect's corner, like the engine

        // A blank sprite (missing art): a 2x2 texture.
        public Sprite() : this(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f)) { }

        Sprite(Texture2D texture, Rect rect, Vector2 pivot)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite(texture, rect, pivot);
        }
    }
}
