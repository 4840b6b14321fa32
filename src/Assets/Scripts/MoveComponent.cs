using UnityEngine;

// Moves the caster along the action's direction at a speed, for a time, starting parryDuration into the stage.
public class MoveComponent : ActionComponent
{
    private ActionUnit caster;
    private float speed;
    private float timeInAction;
    private float parryDuration;
    private bool lockFacing;
    private bool carryMomentum;
    private bool preventStacking;

    private Vector3 direction;
    private float remainingTime;
    private bool moving;

    // lockFacing: the legs keep to the action's facing instead of turning to the way of travel.
    // carryMomentum: a move cut short leaves the caster sliding over the distance left.
    // preventStacking: the caster's knockback is cleared when the move starts, so the two don't add up.
    public MoveComponent(ActionUnit caster, float speed, float timeInAction, float parryDuration = 0f, bool lockFacing = true, bool carryMomentum = false, bool preventStacking = false)
    {
        this.caster = caster;
        this.speed = speed;
        this.timeInAction = timeInAction;
        this.parryDuration = parryDuration;
        this.lockFacing = lockFacing;
        this.carryMomentum = carryMomentum;
        this.preventStacking = preventStacking;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);
        this.direction = new Vector3(direction.x, 0f, direction.z).normalized;
        this.remainingTime = this.timeInAction;
    }

    public override void OnStart()
    {
        base.OnStart();
        this.moving = true;

        if (this.preventStacking)
        {
            this.caster.GetCollisionAgent().ClearState();
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (!this.moving || this.remainingTime <= 0f)
        {
            return;
        }

        // The part of this step that falls in the move's window.
        float elapsed = maxTime - currentTime;
        float moveEnd = this.parryDuration + this.timeInAction;
        float moveTime = Mathf.Min(elapsed, moveEnd) - Mathf.Max(elapsed - timeDelta, this.parryDuration);
        if (moveTime <= 0f)
        {
            return;
        }
        moveTime = Mathf.Min(moveTime, this.remainingTime);

        this.remainingTime -= moveTime;
        this.caster.Teleport(this.caster.transform.position + this.direction * this.speed * moveTime);

        if (this.caster.pivotManager != null)
        {
            this.caster.pivotManager.SetLegTargetDirection(this.lockFacing || this.speed >= 0f ? this.direction : -this.direction);
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        StopMoving();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        StopMoving();
    }

    private void StopMoving()
    {
        if (this.moving && this.carryMomentum && this.remainingTime > 0f)
        {
            // The speed that slides the caster over the distance left before the collision agent's deceleration stops it.
            float distance = Mathf.Abs(GetRemainingMove());
            this.caster.GetCollisionAgent().AddVelocity(this.direction * Mathf.Sign(this.speed) * Mathf.Sqrt(2f * CollisionAgent.deceleration * distance));
        }
        this.moving = false;
        this.remainingTime = 0f;
    }

    public float GetRemainingMove()
    {
        return this.speed * this.remainingTime;
    }

    public void SetDirection(Vector3 direction)
    {
        this.direction = direction;
    }

    public void SetMovement(float speed, float timeInAction)
    {
        this.speed = speed;
        this.timeInAction = timeInAction;
        this.remainingTime = timeInAction;
    }
}
