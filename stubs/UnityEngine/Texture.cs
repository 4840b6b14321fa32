// Stand-in for the Unity engine: Texture, the base of textures (size and filter mode).
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;
        private FilterMode m_FilterMode = FilterMode.Bilinear;

        public int width
        {
            get { return m_Width; }
        }

        public int height
        {
            get { return m_Height; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }

        // The stand-in keeps one level of pixels, no mipmaps.
        public int mipmapCount
        {
            get { return 1; }
        }
    }
}
