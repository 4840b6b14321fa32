using UnityEngine;

/// <summary>
/// What controls a unit: the player's keyboard and mouse, or an AI.
/// </summary>
public interface InputSource
{
    Vector3 GetControlAxes();
    Vector3 GetActionTarget();
    bool GetPrimaryInput();
    bool GetSecondaryInput();
    bool CanParry();
    bool CanCharge();
}
