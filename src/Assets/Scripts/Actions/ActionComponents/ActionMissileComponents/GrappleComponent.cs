/*
 * Turns a missile into a grapple. The first unit or wall it strikes after launch freezes it and
 * sets the caster's movement toward it over a fixed time, then fires the stage trigger. canGrapple
 * limits this to once per launch, and OnLaunch arms it again.
 */
using UnityEngine;

public class GrappleComponent : MissileComponent
{
    private MoveComponent backingComponent;
    private ITrigger stageTrigger;
    private float grappleTime;

    //Variables
    private bool canGrapple;

    #region Constructors
    public GrappleComponent(MoveComponent backingComponent, ITrigger stageTrigger, float grappleTime)
    {
        this.backingComponent = backingComponent;
        this.stageTrigger = stageTrigger;
        this.grappleTime = grappleTime;
    }
    #endregion

    #region Component Methods
    public override void OnLaunch()
    {
        base.OnLaunch();
        canGrapple = true;
    }

    public override void OnWallImpact(Missile parent)
    {
        base.OnWallImpact(parent);
        StartGrapple(parent);
    }


    public override void OnImpact(Unit U, Missile parent)
    {
        base.OnImpact(U, parent);
        StartGrapple(parent);
    }
    #endregion

    private void StartGrapple(Missile parent)
    {
        if(canGrapple == false)
        {
            return;
        }

        canGrapple = false;

        // At speed 0 the missile halts, and Missile stops adding to its travelled distance, so it
        // is no longer recycled by range.
        parent.speed = 0;
        // Measured on the XZ plane from the caster to the missile. SetMovement gets distance over
        // time and the time itself: 6 units with grappleTime 0.5 gives 12 and 0.5.
        Vector3 grappleDirection = parent.Get2DPosition() - parent.caster.Get2DPosition();
        backingComponent.SetDirection(grappleDirection.normalized);
        backingComponent.SetMovement(grappleDirection.magnitude / grappleTime, grappleTime);
        stageTrigger.Trigger();
    }
}
