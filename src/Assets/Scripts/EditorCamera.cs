/*
 * Places the editor camera at a ground point plus the inherited offset, scaled by a zoom level of
 * 1, 2 or 3. Panning, setting the point and zooming each recompute the position.
 */
using UnityEngine;

public class EditorCamera : OffsetBasedCamera
{
    [SerializeField]
    private float translateFactor = 1f;

    private int offsetLevel = 1;

    private Vector3 groundPoint = Vector3.zero;

    public override void Start()
    {
        base.Start();
        UpdateCameraPosition();
    }

    public void TranslateCamera(Vector3 translateOffset)
    {
        // The screen drag's x and y become ground x and z. They are rotated 45 degrees about the
        // vertical axis and scaled by the zoom level, so panning covers more ground when zoomed
        // out.
        groundPoint += Quaternion.Euler(0, 45, 0) * new Vector3(translateOffset.x, 0, translateOffset.y) * translateFactor * offsetLevel;
        UpdateCameraPosition();
    }

    public void SetCamera(Vector3 newGroundPoint)
    {
        groundPoint = newGroundPoint;
        UpdateCameraPosition();
    }

    private void UpdateCameraPosition()
    {
        transform.position = groundPoint + offset * offsetLevel;
    }

    public void ChangeOffsetLevel()
    {
        // Cycles the zoom level 1 → 2 → 3 → 1.
        offsetLevel = (offsetLevel % 3) + 1;
        UpdateCameraPosition();
    }
}
