/*
 * Holds one level as one dictionary per Layer, keyed by integer grid position, plus a per-layer
 * map of chosen option indices for objects implementing ILevelLayerOptions, along with the level's
 * times. AddBlock and RemoveBlock keep neighbouring terrain blending and wall tiling current.
 * Unload recycles scene objects but keeps the dictionaries, so Reload can rebuild fresh objects by
 * each stored object's name and reapply saved options. LoadForPlay and UnloadForPlay wrap these
 * for gameplay, and the Selectable members forward to an optional menu label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Level : Selectable
{
    public enum Layer
    {
        Terrain,
        Walls,
        Units
    }

    /// <summary>
    /// The eight neighbours of a cell on the 2-unit grid: four edge-adjacent and four diagonal.
    /// </summary>
    private readonly Vector3Int[] squareOffsets =
    { new Vector3Int(2, 0, 0), new Vector3Int(-2, 0, 0), new Vector3Int(0, 0, 2), new Vector3Int(0, 0, -2),
        new Vector3Int(2, 0, 2), new Vector3Int(2, 0, -2), new Vector3Int(-2, 0, 2), new Vector3Int(-2, 0, -2) };
    public string name;
    private LevelMenuLabel label;

    #region Fields

    /// <summary>
    /// Indexed by (int)Layer. Keys are rounded world positions.
    /// </summary>
    public Dictionary<Vector3Int, LevelLayerObject>[] layers;
    /// <summary>
    /// Has entries only for objects implementing ILevelLayerOptions. Reload and ReloadUnitsOnly
    /// read the index back by the same key.
    /// </summary>
    public Dictionary<Vector3Int, int>[] layerOptionIndices;
    public int time;

    /// <summary>
    /// -1 means no record. SetBestTime treats only positive values as an existing best.
    /// </summary>
    public int bestTime = -1;
    public int goldTime;
    public int silverTime;
    public int bronzeTime;

    public bool isRealLevel;

    #endregion

    public Level()
    {
        // One dictionary pair per Layer value, so both arrays have exactly as many entries as the
        // enum.
        int numLayers = System.Enum.GetNames(typeof(Layer)).Length;
        layers = new Dictionary<Vector3Int, LevelLayerObject>[numLayers];
        layerOptionIndices = new Dictionary<Vector3Int, int>[numLayers];
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i] = new Dictionary<Vector3Int, LevelLayerObject>();
            layerOptionIndices[i] = new Dictionary<Vector3Int, int>();
        }

        // Default time values
        time = -1;
        goldTime = -1;
        silverTime = -1;
        bronzeTime = -1;
    }

    public void SetLabel(LevelMenuLabel label)
    {
        this.label = label;
    }

    /// <summary>
    /// Rounds each component, e.g. (3.6, 0.2, -1.5) → (4, 0, -2). Mathf.RoundToInt sends a .5 to
    /// the even integer.
    /// </summary>
    public static Vector3Int Vector3ToInt(Vector3 V)
    {
        return new Vector3Int(Mathf.RoundToInt(V.x), Mathf.RoundToInt(V.y), Mathf.RoundToInt(V.z));
    }

    public void AddBlock(LevelLayerObject block, Layer layer, bool blendTextures = false)
    {
        // The key comes from the current transform, so callers set the position first.
        // Dictionary.Add throws if that cell on this layer is already taken.
        block.key = Vector3ToInt(block.transform.position);
        layers[(int)layer].Add(block.key, block);
        if (block is ILevelLayerOptions)
        {
            layerOptionIndices[(int)layer].Add(block.key, ((ILevelLayerOptions)block).GetCurrentOption());
        }
        // Asked to blend textures.
        if (blendTextures)
        {
            // Terrain
            if (layer == Layer.Terrain)
            {
                // Prepare neighbors
                ((TerrainObject)block).PrepareForBlending(this);
                // Every terrain neighbour, and the new block, is prepared before any of them
                // blends. Blending therefore runs only after all affected tiles have been
                // prepared.
                foreach (Vector3Int v in squareOffsets)
                    if (layers[(int)Layer.Terrain].ContainsKey(block.key + v))
                        ((TerrainObject)layers[(int)Layer.Terrain][block.key + v]).PrepareForBlending(this);
                // Blend neighbors
                ((TerrainObject)block).BlendTexture();
                foreach (Vector3Int v in squareOffsets)
                    if (layers[(int)Layer.Terrain].ContainsKey(block.key + v))
                        ((TerrainObject)layers[(int)Layer.Terrain][block.key + v]).BlendTexture();
            }
            // Only the new wall is prepared for tiling. Its existing wall neighbours are just
            // re-tiled.
            if (layer == Layer.Walls)
            {
                ((WallObject)block).PrepareForTiling(this);
                ((WallObject)block).Tile();
                foreach (Vector3Int v in squareOffsets)
                    if (layers[(int)Layer.Walls].ContainsKey(block.key + v))
                        ((WallObject)layers[(int)Layer.Walls][block.key + v]).Tile();
            }
        }
    }

    public void RemoveBlock(Vector3Int pos, Layer layer)
    {
        // Throws if nothing is at pos on this layer. LevelEditor.RemoveBlock checks this before
        // calling.
        LevelLayerObject block = layers[(int)layer][pos];
        // The recycled block is still read below for its key.
        block.Recycle();
        layers[(int)layer].Remove(pos);
        if (block is ILevelLayerOptions)
        {
            layerOptionIndices[(int)layer].Remove(pos);
        }
        // Update neighbors
        foreach (Vector3Int v in squareOffsets)
            if (layers[(int)Layer.Terrain].ContainsKey(block.key + v))
                ((TerrainObject)layers[(int)Layer.Terrain][block.key + v]).PrepareForBlending(this);
        // Terrain neighbours were all prepared in the loop above before any blends here. Wall
        // neighbours are re-tiled whichever layer lost the block.
        foreach (Vector3Int v in squareOffsets)
        {
            if (layers[(int)Layer.Terrain].ContainsKey(block.key + v))
                ((TerrainObject)layers[(int)Layer.Terrain][block.key + v]).BlendTexture();
            if (layers[(int)Layer.Walls].ContainsKey(block.key + v))
                ((WallObject)layers[(int)Layer.Walls][block.key + v]).Tile();
        }
    }

    /// <summary>
    /// Recycles every scene object but leaves the dictionaries and option indices intact, so the
    /// data can still be written or reloaded.
    /// </summary>
    public void Unload()
    {
        for (int i = 0; i < layers.Length; i++)
        {
            foreach (LevelLayerObject block in layers[i].Values)
            {
                block.Recycle();
            }
        }
    }

    public void Reload()
    {
        for (int i = 0; i < layers.Length; i++)
        {
            // Keys are copied to an array because the loop assigns into the same dictionary.
            Vector3Int[] keys = layers[i].Keys.ToArray();
            foreach (Vector3Int key in keys)
            {
                // A new object is taken by the stored object's name. The old object is read only
                // for that name and is not recycled here.
                LevelLayerObject block = LevelIO.GetLayerObject(layers[i][key].name);
                layers[i][key] = block;
                block.transform.position = key;
                block.key = key;
                // Reapplies the saved option index stored under this key when the block was added.
                if (block is ILevelLayerOptions)
                {
                    ((ILevelLayerOptions)block).ApplyOption(layerOptionIndices[i][key]);
                }
            }
        }
        // All terrain is prepared before any blends, then walls likewise, keeping the two-phase
        // order used by AddBlock.
        foreach (LevelLayerObject terrain in layers[(int)Layer.Terrain].Values)
        {
            ((TerrainObject)terrain).PrepareForBlending(this);
        }
        foreach (LevelLayerObject terrain in layers[(int)Layer.Terrain].Values)
        {
            ((TerrainObject)terrain).BlendTexture();
        }
        foreach (LevelLayerObject wall in layers[(int)Layer.Walls].Values)
        {
            ((WallObject)wall).PrepareForTiling(this);
        }
        foreach (LevelLayerObject wall in layers[(int)Layer.Walls].Values)
        {
            ((WallObject)wall).Tile();
        }
    }

    /// <summary>
    /// Rebuilds only the units, recycling them first, and leaves terrain and walls as they are.
    /// LoadForPlay uses this for a restart.
    /// </summary>
    public void ReloadUnitsOnly()
    {
        foreach (LevelLayerObject unit in layers[(int)Layer.Units].Values)
        {
            unit.Recycle();
        }
        Vector3Int[] keys = layers[(int)Layer.Units].Keys.ToArray();
        foreach (Vector3Int key in keys)
        {
            LevelLayerObject block = LevelIO.GetLayerObject(layers[(int)Layer.Units][key].name);
            layers[(int)Layer.Units][key] = block;
            block.transform.position = key;
            block.key = key;
            if (block is ILevelLayerOptions)
            {
                ((ILevelLayerOptions)block).ApplyOption(layerOptionIndices[(int)Layer.Units][key]);
            }
        }
    }

    // Returns true if the we have exactly 1 player on this level.
    public bool HasCorrectNumberOfPlayers()
    {
        int numPlayers = 0;
        foreach (int i in layerOptionIndices[(int)Level.Layer.Units].Values)
        {
            // A unit option index below 1 counts as a player. E.g. indices {0, 2, 3} give one
            // player and pass, while {0, 0} fails.
            if (i < 1)
            {
                numPlayers++;
            }
        }
        return numPlayers == 1;
    }

    /// <summary>
    /// A restart rebuilds only units, otherwise everything. The level is then made the one in play
    /// and every object gets LoadForPlay.
    /// </summary>
    public void LoadForPlay(bool restart = false)
    {
        if (restart)
        {
            ReloadUnitsOnly();
        } else
        {
            Reload();
        }
        Main.levelInPlay = this;
        Main.instance.SetIngame(true);
        for (int i = 0; i < layers.Length; i++)
        {
            foreach (LevelLayerObject block in layers[i].Values)
            {
                block.LoadForPlay();
            }
        }
    }

    /// <summary>
    /// With unload true, objects are recycled first. Then any still flagged LoadedForPlay get
    /// UnloadForPlay.
    /// </summary>
    public void UnloadForPlay(bool unload = true)
    {
        if (unload)
        {
            Unload();
        }
        for (int i = 0; i < layers.Length; i++)
        {
            foreach (LevelLayerObject block in layers[i].Values)
            {
                if (block.LoadedForPlay)
                {
                    block.UnloadForPlay();
                }
            }
        }
    }

    public void Delete()
    {
        Unload();
        if (label != null)
        {
            label.Recycle();
        }
    }

    public void ChangeName(string newName)
    {
        name = newName;

        // Name is not set if we are creating a new level in the editor.
        if (label != null)
        {
            label.SetName(newName);
        }
    }

    public void SetBestTime(int newTime)
    {
        // A time no better than an existing positive best is ignored, while with bestTime -1 any
        // time is taken. E.g. with a best of 40, 45 and 40 are ignored and 38 replaces it.
        if (bestTime > 0 && newTime >= bestTime)
            return;
        bestTime = newTime;
        SetLabelColor(newTime);

        // Save this level's best time.
        if (isRealLevel)
        {
            // The PlayerPrefs key is built from the level name.
            PlayerPrefs.SetInt("LevelTime" + name, bestTime);
        } else // Save this 'level's best time
        {
            // Otherwise the best time is saved in the level file. Play state is undone, objects
            // are rebuilt, and the level is written.
            UnloadForPlay();
            Reload();
            LevelIO.WriteLevel(this);
        }
    }

    public void SetLabelColor(int newTime)
    {
        // White unless time and newTime are positive and newTime is within bronze. Then the first
        // threshold met picks the colour. E.g. gold 20, silver 30, bronze 40: 25 gives silver, and
        // 45 gives white.
        label.SetColor(time > 0 && newTime > 0 && newTime <= bronzeTime ?
                        newTime <= goldTime ? LevelTimer.goldTimeColor : newTime <= silverTime ? LevelTimer.silverTimeColor : LevelTimer.bronzeTimeColor :
                        Color.white);
    }

    // Pathfinding will check if there's a terrain at this point, and also make sure there's nothing blocking path.
    public bool IsPathable(Vector3 pos)
    {
        // Snapping to the 2-unit grid maps any point within a cell to that cell's key.
        Vector3Int vecPos = LevelEditor.GetTerrainPosition(pos);
        return layers[(int)Layer.Terrain].ContainsKey(vecPos) &&
            !layers[(int)Layer.Walls].ContainsKey(vecPos);
    }

    public void GetBoundingBox(out int xMin, out int xMax, out int zMin, out int zMax)
    {
        // Needs at least one terrain block. It seeds min and max from the first key, then widens
        // over all keys (the first is seen again with no effect).
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection keys = layers[(int)Layer.Terrain].Keys;
        var keysEnumerator = keys.GetEnumerator();
        keysEnumerator.MoveNext();
        xMin = keysEnumerator.Current.x;
        xMax = keysEnumerator.Current.x;
        zMin = keysEnumerator.Current.z;
        zMax = keysEnumerator.Current.z;

        foreach (Vector3Int key in keys)
        {
            if (key.x < xMin) xMin = key.x;
            if (key.x > xMax) xMax = key.x;
            if (key.z < zMin) zMin = key.z;
            if (key.z > zMax) zMax = key.z;
        }
    }

    public Vector3 GetCenterPoint()
    {
        int xMin, xMax, zMin, zMax;
        GetBoundingBox(out xMin, out xMax, out zMin, out zMax);
        // Integer division can land off the even grid, e.g. x from 0 to 6 gives 3.
        return new Vector3((xMin + xMax) / 2, 0, (zMin + zMax) / 2);
    }

    /// <summary>
    /// The Selectable members do nothing while no label is set.
    /// </summary>
    void Selectable.Hide()
    {
        if (label != null)
        {
            label.Hide();
        }
    }

    void Selectable.Show()
    {
        if (label != null)
        {
            label.Show();
        }
    }

    void Selectable.SetUIPosition(Transform newTransform)
    {
        if (label != null)
        {
            // Reparents without keeping the world position, then moves the label to the new
            // parent's position.
            label.transform.SetParent(newTransform, false);
            label.SetUIPosition(newTransform.position);
        }
    }

}
