// Stand-in for the Unity engine: the texture creation options of UnityEngine.Experimental.Rendering.
namespace UnityEngine.Experimental.Rendering
{
    public enum DefaultFormat
    {
        LDR = 0
    }

    public enum TextureCreationFlags
    {
        None = 0
    }
}
