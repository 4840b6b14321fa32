/*
 * Reads the human player's keyboard and mouse as an InputSource. Movement and both buttons are
 * suppressed while PlayerRing has a transfer target.
 */
using UnityEngine;

public class PlayerInput : InputSource
{
    /// <summary>
    /// Shared wrapper around a single PlayerInput, eased with 10.
    /// </summary>
    public static InputSource instance = new EasedInputSource(new PlayerInput(), 10);

    public Vector3 GetControlAxes()
    {
        if (PlayerRing.instance.transferTarget != null)
        {
            return Vector3.zero;
        }
        Vector3 result = Vector3.zero;
        // Opposite keys cancel out; W plus D sums to (1,0,1) before normalising.
        if (Input.GetKey(KeyCode.W))
        {
            result += Vector3.forward;
        }
        if (Input.GetKey(KeyCode.S))
        {
            result += Vector3.back;
        }
        if (Input.GetKey(KeyCode.A))
        {
            result += Vector3.left;
        }
        if (Input.GetKey(KeyCode.D))
        {
            result += Vector3.right;
        }
        // The camera's forward is flattened to the ground plane, so movement follows only the
        // camera's yaw.
        Vector3 forward = CameraFollowPlayer.instance.transform.forward;
        forward = new Vector3(forward.x, 0, forward.z).normalized;
        // Normalising keeps diagonal speed equal to straight speed. With no key held, the zero
        // vector stays zero.
        return Quaternion.LookRotation(forward, Vector3.up) * result.normalized;
    }

    public Vector3 GetActionTarget()
    {
        return InputLibrary.GameplayMouseGroundPosition();
    }

    public bool GetPrimaryInput()
    {
        if (PlayerRing.instance.transferTarget != null)
        {
            return false;
        }
        // Left button is primary and right button is secondary, both suppressed during a transfer.
        return Input.GetMouseButton(0);
    }

    public bool GetSecondaryInput()
    {
        if (PlayerRing.instance.transferTarget != null)
        {
            return false;
        }
        return Input.GetMouseButton(1);
    }

    public bool CanParry()
    {
        return true;
    }

    public bool CanCharge()
    {
        return true;
    }
}
