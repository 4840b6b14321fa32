using UnityEngine;

/// <summary>
/// A camera kept at an offset from the ground point it looks at.
/// </summary>
public class OffsetBasedCamera : MonoBehaviour
{
    // From the ground point looked at to the camera
    [SerializeField]
    protected Vector3 offset;

    public virtual void Start()
    {
        InitializeOffset();
    }

    // Turns the camera to look along the offset, toward its ground point.
    public virtual void InitializeOffset()
    {
        transform.rotation = Quaternion.LookRotation(-offset.normalized, Vector3.up);
    }
}
