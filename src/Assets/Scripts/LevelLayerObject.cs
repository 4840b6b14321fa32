/*
 * A pooled level object that tracks whether it is loaded for play. OnFirstTimeLoadForPlay runs
 * once per instance, and OnLoadForPlay runs on every LoadForPlay.
 */
using UnityEngine;

public class LevelLayerObject : PooledObject
{
    [System.NonSerialized]
    public Vector3Int key;

    private bool firstTimeLoad = true;

    public bool LoadedForPlay { get; private set; }

    protected virtual void OnFirstTimeLoadForPlay()
    { 
    }

    protected virtual void OnLoadForPlay()
    {
    }

    public virtual void LoadForPlay()
    {
        if (firstTimeLoad)
        {
            OnFirstTimeLoadForPlay();
            firstTimeLoad = false;
        }

        OnLoadForPlay();
        LoadedForPlay = true;
    }

    public virtual void UnloadForPlay()
    {
        LoadedForPlay = false;
    }
}
