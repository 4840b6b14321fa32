/*
 * Can be parried: gives its parry direction and takes the parry.
 */
using UnityEngine;

public interface IParryable
{
    Vector3 GetParryDirection();
    void GetParried(ActionUnit U, Vector3 direction);
}
