// Stand-in for the Unity engine: Shader, found by name (nothing is drawn).
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always a new shader, never null; Unity returns null for an unknown name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }
}
