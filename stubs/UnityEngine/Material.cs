// Stand-in for the Unity engine: Material, with its main texture.
namespace UnityEngine
{
    public class Material : Object
    {
        private Texture m_MainTexture;

        /// <summary>
        /// The shader argument is ignored; Unity's material keeps it.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            m_MainTexture = source.m_MainTexture;
            name = source.name;
        }

        public Texture mainTexture
        {
            get { return m_MainTexture; }
            set { m_MainTexture = value; }
        }
    }
}
