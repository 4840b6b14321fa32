// Stand-in for the Unity engine: the texture creation options of UnityEngine.Experimental.Rendering.
using System;

namespace UnityEngine.Experimental.Rendering
{
    public enum DefaultFormat
    {
        LDR = 0,
        HDR = 1
    }

    [Flags]
    public enum TextureCreationFlags
    {
        None = 0,
        MipChain = 1
    }
}
