using UnityEngine;

/// <summary>
/// Where the mouse points on the ground.
/// </summary>
public class InputLibrary
{
    // The point under the mouse on the ground plane (y = 0).
    public static Vector3 MouseGroundPosition()
    {
        return MouseGroundPosition(0);
    }

    // The point under the mouse on the plane the player stands on, so aiming is relative to the player.
    public static Vector3 GameplayMouseGroundPosition()
    {
        return MouseGroundPosition(Main.player != null ? Main.player.transform.position.y : 0);
    }

    private static Vector3 MouseGroundPosition(float height)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float distance = (height - ray.origin.y) / ray.direction.y;
        return ray.origin + ray.direction * distance;
    }
}
