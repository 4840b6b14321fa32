using UnityEngine;

public class WallConnector : PooledObject
{
    private BoxCollider boxCollider;

    /// <summary>
    /// Sets the wall connector's current y rotation
    /// </summary>
    public void SetYRotation(float yRotation)
    {
        transform.rotation = Quaternion.Euler(0, yRotation, 0);
    }

    /// <summary>
    /// Makes a blocker obj using the wall connector's collider
    /// </summary>
    public Pathing.Blocker GetBlocker()
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        // The collider's center and size are local, so they are rotated into world axes.
        Vector3 rotatedCenter = transform.rotation * boxCollider.center;

        Vector3 rotatedSize = transform.rotation * boxCollider.size;

        // Rotation can make a size negative. At 90°, size (2,1,4) becomes about (4,1,-2), and Abs
        // keeps the extents positive.
        rotatedSize = new Vector3(Mathf.Abs(rotatedSize.x), rotatedSize.y, Mathf.Abs(rotatedSize.z));

        return new Pathing.Blocker(transform.position.x + rotatedCenter.x, transform.position.z + rotatedCenter.z, rotatedSize.x, rotatedSize.z);
    }

}
