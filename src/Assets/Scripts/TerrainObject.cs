/*
 * A terrain tile copies its material's texture and lets TextureBlending edit it as a 4 by 4 grid
 * of 8-pixel tiles. It also reports which neighboring terrain tiles it tiles, blends or is
 * overridden with. PrepareForBlending must run first: it makes the copy, stores the Level used for
 * neighbor lookup and takes the raw pixel array that tile reads and writes use. BlendTexture then
 * runs the blend and uploads the result.
 */
using UnityEngine;

// A layer control object which handles the on-spot rendering of objects in the world. This is inteded to be the closest version to immediate rendering for real engines.
public class TerrainObject : LevelLayerObject, BlendableTexture
{

    [SerializeField] private MeshRenderer mr;
    Texture2D texture;
    Level currentParent;
    Unity.Collections.NativeArray<Color32> currentTextureData;

    [SerializeField] private string tilingGroup = "";
    [SerializeField] private string blendingGroup = "";
    [SerializeField] private string overridingGroup = "";
    [SerializeField] private int overrideLevel;
    private string textureID;

    //Declared for unit testing. THESE VALUES NEED TO REMAIN CONSTANT
    private static int topDimension = 32;
    private static int numTilesDimension = 4;
    private static int tileDimension = topDimension / numTilesDimension;

    #region blendstuff????
    public void PrepareForBlending(Level parent)
    {
        if (texture == null)
        {
            // Binding a one-time copy through a property block keeps edits off the shared texture;
            // later calls reuse it.
            texture = (Texture2D)Instantiate(mr.sharedMaterial.mainTexture);
            textureID = texture.name;
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            mr.GetPropertyBlock(block);
            block.SetTexture("_BaseMap", texture);
            mr.SetPropertyBlock(block);
        }
        currentParent = parent;

        // Writes to this array reach the GPU only when Apply runs.
        currentTextureData = texture.GetRawTextureData<Color32>();
    }

    public void BlendTexture()
    {
        TextureBlending.BlendTexture(this);

        texture.Apply();
    }

    private int GetIndex(int x, int y)
    {
        // Pixels are read as rows of 64 shifted up 32 rows, so x and y in 0..31 address a 32 by 32
        // block; x 3, y 5 gives 37 * 64 + 3 = 2371.
        return (y + topDimension) * topDimension * 2 + x;
    }

    public Color[,] GetTextureTile(int x, int y)
    {
        // Tile (1, 2) reads columns 8 to 15 and rows 16 to 23; the first index runs along x.
        Color[,] colors = new Color[tileDimension, tileDimension];


        int a = 0;
        for (int i = x * tileDimension; i < (x + 1) * tileDimension; i++)
        {
            int b = 0;
            for (int j = y * tileDimension; j < (y + 1) * tileDimension; j++)
            {
                colors[a, b] = currentTextureData[GetIndex(i, j)];
                b++;
            }
            a++;
        }

        return colors;
    }

    public void ApplyTextureTile(Color[,] newColors, int x, int y)
    {
        int a = 0;
        for (int i = x * tileDimension; i < (x + 1) * tileDimension; i++)
        {
            int b = 0;
            for (int j = y * tileDimension; j < (y + 1) * tileDimension; j++)
            {
                // Stays in the raw data until BlendTexture calls Apply.
                currentTextureData[GetIndex(i, j)] = newColors[a, b];
                b++;
            }
            a++;
        }

    }

    private Vector3Int VectorOffsetFromDirection(Direction8.Direction dir)
    {//Note that the numbers are 2.
        // An unknown direction yields zero, so GetNeighbor would look up this tile's own key.
        switch (dir)
        {
            case Direction8.Direction.Up:
                return new Vector3Int(0, 0, 2);
            case Direction8.Direction.Down:
                return new Vector3Int(0, 0, -2);
            case Direction8.Direction.Right:
                return new Vector3Int(2, 0, 0);
            case Direction8.Direction.Left:
                return new Vector3Int(-2, 0, 0);
            case Direction8.Direction.UpRight:
                return new Vector3Int(2, 0, 2);
            case Direction8.Direction.UpLeft:
                return new Vector3Int(-2, 0, 2);
            case Direction8.Direction.DownRight:
                return new Vector3Int(2, 0, -2);
            case Direction8.Direction.DownLeft:
                return new Vector3Int(-2, 0, -2);
            default:
                return Vector3Int.zero;
        }
    }

    public bool MatchesWith(BlendableTexture other)
    {
        // A null or empty group matches nothing, not even another empty group.
        if (tilingGroup == null || tilingGroup.Length == 0)
            return false;

        if (!(other is TerrainObject))
            return false;
        return ((TerrainObject)other).tilingGroup == tilingGroup;
    }

    public bool BlendsWith(BlendableTexture other)
    {
        if (blendingGroup == null || blendingGroup.Length == 0)
            return false;

        if (!(other is TerrainObject))
            return false;

        return ((TerrainObject)other).blendingGroup == blendingGroup;
    }

    public bool IsOverriddenBy(BlendableTexture other)
    {
        if (overridingGroup == null || overridingGroup.Length == 0)
            return false;

        if (!(other is TerrainObject))
            return false;
        // Same group and a strictly higher level are required, so equal levels never override each
        // other.
        return ((TerrainObject)other).overridingGroup == overridingGroup && ((TerrainObject)other).overrideLevel > overrideLevel;
    }

    public BlendableTexture GetNeighbor(Direction8.Direction dir)
    {
        var offsetVector = VectorOffsetFromDirection(dir);
        // Null when the Terrain layer has nothing at that key or holds a non-terrain object; needs
        // currentParent from PrepareForBlending.
        if (!currentParent.layers[(int)Level.Layer.Terrain].ContainsKey(key + offsetVector))
            return null;

        var neighbor = currentParent.layers[(int)Level.Layer.Terrain][key + offsetVector];
        if (!(neighbor is TerrainObject))
            return null;

        return (TerrainObject)neighbor;
    }

    public string GetTextureID()
    {
        return textureID;
    }
    #endregion
}
