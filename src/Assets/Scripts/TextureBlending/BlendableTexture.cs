using UnityEngine;

/// <summary>
/// A texture made of tiles that TextureBlending can tile, blend and overlap with the textures of its neighbours.
/// </summary>
public interface BlendableTexture
{
    Color[,] GetTextureTile(int tileX, int tileY);
    void ApplyTextureTile(Color[,] tile, int tileX, int tileY);
    bool MatchesWith(BlendableTexture other);
    bool BlendsWith(BlendableTexture other);
    bool IsOverriddenBy(BlendableTexture other);
    BlendableTexture GetNeighbor(Direction8.Direction dir);
    /// <summary>
    /// TextureBlending caches tiles by this ID, so textures sharing an ID must share their base
    /// pixels.
    /// </summary>
    string GetTextureID();
}
