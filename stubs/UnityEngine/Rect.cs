// Stand-in for the Unity engine: Rect, a rectangle by position and size (a sprite's area of its texture).
namespace UnityEngine
{
    /// <summary>
    /// All four values are dropped; Unity's Rect keeps them.
    /// </summary>
    public struct Rect
    {
        // Nothing reads a sprite's area here: a sprite is its whole texture.
        public Rect(float x, float y, float width, float height)
        {
        }
    }
}
