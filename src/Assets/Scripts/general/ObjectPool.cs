using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of a prefab and hands them out, so they are reused instead of created and destroyed.
/// Copies carry the prefab's name, so a level can name them back.
/// </summary>
public class ObjectPool<T> where T : PooledObject
{
    private GameObject prefab;
    private Stack<T> available = new Stack<T>();

    public ObjectPool(string prefabName, int size = 1) : this(PrefabLibrary.GetPrefab(prefabName), size)
    {
    }

    public ObjectPool(GameObject prefab, int size)
    {
        this.prefab = prefab;
        for (int i = 0; i < size; i++)
        {
            available.Push(Create());
        }
    }

    private T Create()
    {
        GameObject copy = Object.Instantiate(prefab);
        copy.name = prefab.name;
        copy.SetActive(false);
        T pooled = copy.GetComponent<T>();
        pooled.SetPool(o => available.Push((T)o));
        return pooled;
    }

    public T Give()
    {
        T pooled = available.Count > 0 ? available.Pop() : Create();
        pooled.Give();
        return pooled;
    }
}
