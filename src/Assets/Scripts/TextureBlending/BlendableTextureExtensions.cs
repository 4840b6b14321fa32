/*
 * Each extension fetches the neighbour in a direction and asks the texture's own MatchesWith,
 * BlendsWith or IsOverriddenBy about it. When there is no neighbour, all three return false
 * without calling the texture, so callers need no null check of their own.
 */
namespace BlendableTextureExtensions
{
    /// <summary>
    /// Whether the neighbour in a direction tiles, blends or overlaps with a texture.
    /// </summary>
    public static class BlendableTextureNeighbors
    {
        public static bool HasMatchingTile(this BlendableTexture texture, Direction8.Direction dir)
        {
            BlendableTexture neighbor = texture.GetNeighbor(dir);
            return neighbor != null && texture.MatchesWith(neighbor);
        }

        public static bool HasBlendingTile(this BlendableTexture texture, Direction8.Direction dir)
        {
            BlendableTexture neighbor = texture.GetNeighbor(dir);
            return neighbor != null && texture.BlendsWith(neighbor);
        }

        public static bool HasOverridingTile(this BlendableTexture texture, Direction8.Direction dir)
        {
            BlendableTexture neighbor = texture.GetNeighbor(dir);
            return neighbor != null && texture.IsOverriddenBy(neighbor);
        }
    }
}
