using UnityEngine;

// The caster goes to the last missile of a launch component and eats it, ending the stage.
// The eaten effects land on the caster at most once every cooldown seconds.
public class EatMissileComponent : ActionComponent
{
    private ActionUnit caster;
    private LaunchMissileComponent missileComponent;
    private float cooldown;
    private float nextEffectTime;
    private float chaseSpeed;
    private Missile stoppedMissile;

    public EatMissileComponent(ActionUnit caster, LaunchMissileComponent missileComponent, float cooldown, ActionEffect[] missileEatenEffects)
    {
        this.caster = caster;
        this.missileComponent = missileComponent;
        this.cooldown = cooldown;
        this.effects = missileEatenEffects;
    }

    public override void OnStart()
    {
        base.OnStart();

        // The missile stops where it is; the caster chases it at the missile's own speed.
        Missile missile = this.missileComponent.GetLastMissile();
        if (missile != null)
        {
            // Speed is read before it is zeroed; OnCancel puts it back.
            this.chaseSpeed = missile.speed;
            missile.speed = 0f;
            this.stoppedMissile = missile;
        }
    }

    // A chase cut short lets the missile fly on.
    public override void OnCancel()
    {
        base.OnCancel();

        // Restored only while this is still the launcher's latest missile, since a recycled
        // missile may already be reused.
        if (this.stoppedMissile != null && this.stoppedMissile == this.missileComponent.GetLastMissile())
        {
            this.stoppedMissile.speed = this.chaseSpeed;
        }
        this.stoppedMissile = null;
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        Missile missile = this.missileComponent.GetLastMissile();
        // With no missile, or one already recycled, the stage ends without effects.
        if (missile == null)
        {
            EndStage();
            return;
        }

        Vector3 toMissile = missile.Get2DPosition() - this.caster.Get2DPosition();
        float step = this.chaseSpeed * timeDelta;
        // Caught within one step plus both radii: speed 10 at 0.02 s gives a step of 0.2, and
        // radii 0.5 and 0.3 make it 1.0.
        if (toMissile.magnitude > step + this.caster.GetCollisionAgent().GetColliderRadius() + missile.GetUnitRadius())
        {
            this.caster.Teleport(this.caster.transform.position + toMissile.normalized * step);
            return;
        }

        // Cleared first so a later OnCancel does not restore speed on the recycled missile.
        this.stoppedMissile = null;
        missile.Recycle();
        // Uses Time.time rather than stage time, so the cooldown spans separate casts.
        // nextEffectTime starts at 0, so the first eat applies.
        if (this.effects != null && Time.time >= this.nextEffectTime)
        {
            this.nextEffectTime = Time.time + this.cooldown;
            for (int i = 0; i < this.effects.Length; i++)
            {
                this.effects[i].OnImpact(this.caster, this.caster, this.caster.transform.position, this.caster.transform.position);
            }
        }
        EndStage();
    }

    private void EndStage()
    {
        this.CastingAction.currentStage.result = ActionStage.Result.Interrupted;
        this.CastingAction.AdvanceStage();
    }
}
