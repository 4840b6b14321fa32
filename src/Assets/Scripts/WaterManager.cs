using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places pooled water pieces in empty cells fully enclosed by terrain, and bobs them each frame.
/// </summary>
public class WaterManager : MonoBehaviour
{
    public static WaterManager instance;
    private ObjectPool<PooledObject> waterPool;
    private PooledObject[] waterObjects;
    private float magnitude = 1;
    private int xMin;
    private int xMax;
    private int zMin;
    private int zMax;

    private Sinusoid baseFunction;

    void Awake()
    {
        // The most recently awoken instance wins.
        instance = this;
        baseFunction = new Sinusoid(5, new List<float>() { 2, 5, 7 }, true, 2, true);
    }

    // Start is called before the first frame update
    public void Start()
    {
        waterPool = new ObjectPool<PooledObject>("Water", 5);
    }

    // Update is called once per frame
    public void Update()
    {
        baseFunction.UpdateAxes();
        if (waterObjects != null)
        {
            for(int i = 0; i < waterObjects.Length; i++)
            {
                // Height is -0.9 plus the scaled wave sample. With magnitude 1 and a sample of 0,
                // the piece sits at -0.9.
                float y = -.9f + magnitude * baseFunction.Sample(waterObjects[i].transform.position.x, waterObjects[i].transform.position.z);
                waterObjects[i].transform.position = new Vector3(waterObjects[i].transform.position.x, y, waterObjects[i].transform.position.z);
            }
        }
    }

    // Unload the water
    public void UnloadWater()
    {
        // Does nothing before any load or after an unload. Nulling the array also stops Update
        // from moving pieces.
        if (waterObjects == null)
        {
            return;
        }
        for (int i = 0; i < waterObjects.Length; i++)
        {
            waterObjects[i].Recycle();
        }
        waterObjects = null;
    }

    // Load the water in for the new level.
    public void LoadWater(Level newLevel)
    {
        // Without any terrain there is no start key for the search.
        if (newLevel.layers[(int)Level.Layer.Terrain].Count == 0)
        {
            return;
        }
        // Construct list of water location.
        List<Vector3Int> waterLocations = new List<Vector3Int>();

        // Breadth-first search to find enclosed positions.
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection keys = newLevel.layers[(int) Level.Layer.Terrain].Keys;
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection.Enumerator keysEnumerator = keys.GetEnumerator();
        // The search starts from whichever terrain key the dictionary enumerates first.
        keysEnumerator.MoveNext();

        // Determine boundaries of the water area.
        newLevel.GetBoundingBox(out xMin, out xMax, out zMin, out zMax);

        // Construct visited set and frontier queue. Start search at some random terrain object.
        HashSet<Vector3Int> visited = new HashSet<Vector3Int>();
        Queue<Vector3Int> terrainFrontier = new Queue<Vector3Int>();
        Queue<Vector3Int> holesFrontier = new Queue<Vector3Int>();
        // Breadth-first walk over terrain cells in steps of 2. Each empty in-box cell it meets
        // starts a hole search.
        terrainFrontier.Enqueue(keysEnumerator.Current);
        visited.Add(terrainFrontier.Peek());
        while (terrainFrontier.Count > 0)
        {
            // Peek is used for all four neighbours, and the cell is dequeued only afterwards.
            AddToTerrainFrontierHelper(keys, waterLocations, visited, terrainFrontier, holesFrontier, terrainFrontier.Peek() + new Vector3Int(2, 0, 0));
            AddToTerrainFrontierHelper(keys, waterLocations, visited, terrainFrontier, holesFrontier, terrainFrontier.Peek() + new Vector3Int(-2, 0, 0));
            AddToTerrainFrontierHelper(keys, waterLocations, visited, terrainFrontier, holesFrontier, terrainFrontier.Peek() + new Vector3Int(0, 0, 2));
            AddToTerrainFrontierHelper(keys, waterLocations, visited, terrainFrontier, holesFrontier, terrainFrontier.Peek() + new Vector3Int(0, 0, -2));

            terrainFrontier.Dequeue();
        }

        // Each water cell gets four pieces offset by 0.5. For example, cell (4,0,6) gets pieces at
        // (4.5,6.5), (4.5,5.5), (3.5,6.5) and (3.5,5.5) on x,z.
        waterObjects = new PooledObject[4*waterLocations.Count];
        // Place water at those locations.
        Vector3[] offsets = new Vector3[] { new Vector3(.5f, 0, .5f), new Vector3(.5f, 0, -.5f), new Vector3(-.5f, 0, .5f), new Vector3(-.5f, 0, -.5f) };
        for (int i = 0; i < waterLocations.Count; i++)
        {
            for (int k = 0; k < 4; k++)
            {
                waterObjects[4 * i + k] = waterPool.Give();
                waterObjects[4*i + k].transform.position = waterLocations[i] + offsets[k];
            }
        }
    }

    /// <summary>
    /// Helper for Breadth-first search above.
    ///     Checks if key is terrain or not. If terrain, enqueue as part of terrain frontier.
    ///     If holes, check for bounding and execute search to determine enclosure.
    /// </summary>
    /// <param name="keys"></param>
    /// <param name="waterLocations"></param>
    /// <param name="visited"></param>
    /// <param name="terrainFrontier"></param>
    /// <param name="holesFrontier"></param>
    /// <param name="key"></param>
    private void AddToTerrainFrontierHelper(
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection keys,
        List<Vector3Int> waterLocations,
        HashSet<Vector3Int> visited,
        Queue<Vector3Int> terrainFrontier,
        Queue<Vector3Int> holesFrontier,
        Vector3Int key
    )
    {
        // The visited set is shared with the hole searches, so each empty region is searched only
        // once.
        if (visited.Contains(key) || !KeyInBoundingBox(key, xMin, xMax, zMin, zMax))
            return;

        visited.Add(key);

        // If terrain, add to terrain frontier.
        if (keys.Contains(key))
        {
            terrainFrontier.Enqueue(key);
        }
        // If not terrain, do a separate search of spaces enclosed by visited.
        // These are the potential holes.
        else
        {
            // Terrain cells are never added to visited by the hole search, so this walk can still
            // reach them later.
            HolesSearch(keys, waterLocations, visited, holesFrontier, key);
        }
    }

    /// <summary>
    /// Breadth-first search to determine if the enclosure is boundless.
    ///     If so, place water at all locations. If not, place no water.
    /// </summary>
    /// <param name="keys"></param>
    /// <param name="waterLocations"></param>
    /// <param name="visited"></param>
    /// <param name="holesFrontier"></param>
    /// <param name="startingKey"></param>
    private void HolesSearch(
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection keys,
        List<Vector3Int> waterLocations,
        HashSet<Vector3Int> visited,
        Queue<Vector3Int> holesFrontier,
        Vector3Int startingKey
    )
    {
        // Flood-fills one empty region. If any step would leave the bounding box, the region is
        // open and gets no water.
        holesFrontier.Enqueue(startingKey);
        // Bounded keeps being combined until the queue drains, so the whole region is marked
        // visited even after it is found open.
        bool bounded = true;
        HashSet<Vector3Int> shouldAddWater = new HashSet<Vector3Int>();

        while (holesFrontier.Count > 0)
        {
            bool aXp = AddToHolesFrontierHelper(keys, visited, holesFrontier, holesFrontier.Peek() + new Vector3Int(2, 0, 0));
            bool aXm = AddToHolesFrontierHelper(keys, visited, holesFrontier, holesFrontier.Peek() + new Vector3Int(-2, 0, 0));
            bool aZp = AddToHolesFrontierHelper(keys, visited, holesFrontier, holesFrontier.Peek() + new Vector3Int(0, 0, 2));
            bool aZm = AddToHolesFrontierHelper(keys, visited, holesFrontier, holesFrontier.Peek() + new Vector3Int(0, 0, -2));

            bounded = bounded && aXp && aXm && aZp && aZm;

            shouldAddWater.Add(holesFrontier.Dequeue());
        }

        // We found an enclosed region. Add water.
        if (bounded)
        {
            foreach(Vector3Int pos in shouldAddWater)
            {
                waterLocations.Add(pos);
            }
        }
    }

    private bool AddToHolesFrontierHelper(
        Dictionary<Vector3Int, LevelLayerObject>.KeyCollection keys,
        HashSet<Vector3Int> visited,
        Queue<Vector3Int> holesFrontier,
        Vector3Int key
    )
    {
        // An already visited cell counts as closed, whether it is terrain or part of a region.
        if (visited.Contains(key))
        {
            return true;
        }
        if (!KeyInBoundingBox(key, xMin, xMax, zMin, zMax))
        {
            return false;
        }
        // Terrain cells stop the fill but are left unvisited for the terrain walk.
        if (!keys.Contains(key))
        {
            visited.Add(key);
            holesFrontier.Enqueue(key);
        }
        return true;
    }

    /// <summary>
    /// The bounds are inclusive on both ends.
    /// </summary>
    private bool KeyInBoundingBox(Vector3Int key, int xMin, int xMax, int zMin, int zMax)
    {
        return key.x >= xMin && key.x <= xMax && key.z >= zMin && key.z <= zMax;
    }
}
