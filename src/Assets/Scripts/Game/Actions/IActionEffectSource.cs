using UnityEngine;

// Whatever an action effect comes from: a unit or one of its missiles.
public interface IActionEffectSource
{
    ActionUnit GetCaster();
    Vector3 GetFacing();
    IParryable GetParryable();
}
