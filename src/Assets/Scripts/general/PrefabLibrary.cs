using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the pooled prefabs by name. Every prefab under Resources/PooledPrefabs (in any subfolder) is known by its own name.
/// </summary>
public class PrefabLibrary
{
    private static Dictionary<string, GameObject> prefabs;

    public static void Initialize()
    {
        prefabs = new Dictionary<string, GameObject>();
        foreach (GameObject prefab in Resources.LoadAll<GameObject>("PooledPrefabs"))
        {
            prefabs[prefab.name] = prefab;
        }
    }

    public static GameObject GetPrefab(string name)
    {
        return prefabs[name];
    }
}
