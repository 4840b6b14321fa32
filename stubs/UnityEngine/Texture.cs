// Stand-in for the Unity engine: Texture, the base of textures (row width and filter mode).
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1
    }

    public class Texture : Object
    {
        protected int m_Width;
        private FilterMode m_FilterMode = FilterMode.Bilinear;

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
