/*
 * Raises the caster along an arc between OnStart and finish or cancel. Falling and collision
 * detection are turned off for that time, and both are restored when it lands.
 */
using UnityEngine;

// Lifts the caster through a jump of the given height over the stage; it neither collides nor falls in the air.
public class JumpComponent : ActionComponent
{
    private Unit caster;
    private float height;
    private bool jumping;

    public JumpComponent(Unit caster, float height)
    {
        this.caster = caster;
        this.height = height;
    }

    public override void OnStart()
    {
        base.OnStart();
        this.jumping = true;
        this.caster.canFall = false;
        this.caster.GetCollisionAgent().detectCollisions = false;
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (this.jumping && maxTime > 0f)
        {
            float t = (maxTime - currentTime) / maxTime;
            // The arc peaks at height when half the stage is gone; with height 2 and a quarter
            // gone, t 0.25 gives 1.5.
            SetHeight(4f * this.height * t * (1f - t));
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        Land();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        Land();
    }

    private void Land()
    {
        if (!this.jumping)
        {
            return;
        }
        this.jumping = false;
        // Heights are absolute world y, so landing puts the caster at y 0. The jumping flag makes
        // finish and cancel land it only once.
        SetHeight(0f);
        this.caster.canFall = true;
        this.caster.GetCollisionAgent().detectCollisions = true;
    }

    private void SetHeight(float y)
    {
        Vector3 position = this.caster.transform.position;
        this.caster.Teleport(new Vector3(position.x, y, position.z));
    }
}
