/*
 * Places a ground marker under the mouse each time Main calls UpdatePosition, turned to point away
 * from the player.
 */
using UnityEngine;

public class MouseTarget : MonoBehaviour
{
    [SerializeField] SpriteRenderer sr;

	public void UpdatePosition()
    {
        if (Main.player == null)
        {
            return;
        }

        transform.position = InputLibrary.GameplayMouseGroundPosition() + new Vector3(0, 0.015f, 0);
        Vector3 targetDirection = transform.position - Main.player.transform.position;
        targetDirection = new Vector3(targetDirection.x, 0, targetDirection.z).normalized;
        // Skipped when the flattened direction is zero; the extra 90 degree turn about X lays the
        // sprite flat.
        if (targetDirection.magnitude > 0)
        {
            transform.rotation = Quaternion.LookRotation(targetDirection, Vector3.up) * Quaternion.Euler(90, 0, 0);
        }
    }

    public void SetColor(Color color)
    {
        sr.color = color;
    }
}
