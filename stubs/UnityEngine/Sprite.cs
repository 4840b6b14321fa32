// Stand-in for the Unity engine: Sprite, an area of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture };
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }
    }
}
