/*
 * Input source that never acts: no movement, a zero target, no button presses, and no parry or
 * charge. CreateAIHelper returns it for the Dead type.
 */
using UnityEngine;

public class DummyInput : InputSource
{
    public Vector3 GetControlAxes()
    {
        return Vector3.zero;
    }

    public Vector3 GetActionTarget()
    {
        return Vector3.zero;
    }

    public bool GetPrimaryInput()
    {
        return false;
    }

    public bool GetSecondaryInput()
    {
        return false;
    }

    public bool CanParry()
    {
        return false;
    }

    public bool CanCharge()
    {
        return false;
    }
}
