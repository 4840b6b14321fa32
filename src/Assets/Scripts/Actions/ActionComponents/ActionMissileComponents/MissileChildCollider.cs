/*
 * An extra trigger volume under a Missile that forwards its trigger entries, tagged as wall or
 * unit, to the parent, and reports its own radius.
 */
using UnityEngine;

public class MissileChildCollider : MonoBehaviour
{
    private Missile parent;
    [SerializeField] private bool wallCollider;
    [SerializeField] private SphereCollider C;

    private void OnTriggerEnter(Collider other)
    {
        if (parent == null)
        {
            // Looked up on first contact; this object must be a direct child of a Missile.
            parent = transform.parent.GetComponent<Missile>();
        }
        parent.OnChildTrigger(wallCollider, other);
    }

    public float GetRadius()
    {
        return C.radius;
    }
}
