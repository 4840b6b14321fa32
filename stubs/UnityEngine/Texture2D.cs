// Stand-in for the Unity engine: Texture2D, an RGBA32 pixel array (row by row from the bottom row), nothing drawn.
using Unity.Collections;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            pixels = new Color32[width * height];
        }

        public Texture2D(int width, int height, DefaultFormat format, TextureCreationFlags flags) : this(width, height)
        {
        }

        public TextureFormat format
        {
            get { return TextureFormat.RGBA32; }
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * m_Width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[y * m_Width + x];
        }

        // Uploads the pixels to the graphics card in the engine; the stand-in draws from the pixel array itself.
        public void Apply()
        {
        }

        // The texture's own pixel memory: writes through the array change the texture.
        public NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            return new NativeArray<T>((T[])(object)pixels);
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }
    }
}
