using UnityEngine;

/// <summary>
/// An object handed out by an ObjectPool. Active while given, inactive once recycled, and given again later.
/// </summary>
public class PooledObject : MonoBehaviour
{
    private System.Action<PooledObject> returnToPool;
    private bool inPool;

    public void SetPool(System.Action<PooledObject> returnToPool)
    {
        this.returnToPool = returnToPool;
        inPool = true;
    }

    public void Give()
    {
        inPool = false;
        gameObject.SetActive(true);
        OnGive();
    }

    // Hides the object and returns it to its pool; a part that no pool handed out (a potato's missile) is only switched off.
    public void Recycle()
    {
        if (returnToPool == null)
        {
            enabled = false;
            OnRecycle();
            return;
        }
        if (inPool)
        {
            return;
        }
        inPool = true;
        OnRecycle();
        gameObject.SetActive(false);
        returnToPool(this);
    }

    public virtual void OnGive()
    {
    }

    public virtual void OnRecycle()
    {
    }
}
