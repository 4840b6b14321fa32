/*
 * Turns the unit's pivotManagerRotation by yAngle degrees about the world y axis, either on start
 * or on finish, as onFinish chooses. A turn made on start is undone on cancel by applying the
 * inverse rotation. When onFinish is set, cancel changes nothing.
 */
using UnityEngine;

public class SetFacingDirectionComponent : ActionComponent
{
    private Unit unit;
    private float yAngle;
    private bool onFinish;

    public SetFacingDirectionComponent(Unit unit, float yAngle, bool onFinish = false)
    {
        this.unit = unit;
        this.yAngle = yAngle;
        this.onFinish = onFinish;
    }

    public override void OnStart()
    {
        base.OnStart();

        if (!this.onFinish)
        {
            // Multiplying on the left applies the yaw in world space on top of the existing
            // rotation, so yAngle 90 adds a quarter turn.
            this.unit.pivotManagerRotation = Quaternion.Euler(0f, this.yAngle, 0f) * this.unit.pivotManagerRotation;
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();

        if (this.onFinish)
        {
            this.unit.pivotManagerRotation = Quaternion.Euler(0f, this.yAngle, 0f) * this.unit.pivotManagerRotation;
        }
    }

    public override void OnCancel()
    {
        base.OnCancel();

        if (!this.onFinish)
        {
            this.unit.pivotManagerRotation = Quaternion.Inverse(Quaternion.Euler(0f, this.yAngle, 0f)) * this.unit.pivotManagerRotation;
        }
    }

}
