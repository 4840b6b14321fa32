/*
 * Aims, then fires one pooled missile per stage run. Activate turns the offset and direction by
 * angleOffset about the vertical axis. OnStart clears the launched flag and fires at once when
 * there is no delay; otherwise Update fires once the delay has passed. Launch keeps the missile as
 * the last one, which GetLastMissile hands to other components. InvalidateLastMissile forgets it
 * and shows the hidden launch transform again.
 */
using UnityEngine;

// Launches a missile from the pool along the action's direction, launchDelay seconds into the stage.
public class LaunchMissileComponent : ActionComponent
{
    private ActionUnit caster;
    private ObjectPool<Missile> missilePool;
    private MissileComponent[] missileComponents;
    private float launchSpeed;
    private float launchDistance;
    private float launchDelay;
    private bool stopOnUnits;
    private bool stopOnWalls;
    private Transform launchTransform;
    private bool hideLaunchTransform;
    private float angleOffset;

    private Vector3 offset;
    private Vector3 direction;
    private bool launched;
    private Missile lastMissile;

    // launchTransform: where the missile is shown at first (the thing held in hand), from which it moves onto its path.
    // hideLaunchTransform: that thing is hidden while the missile is out.
    public LaunchMissileComponent(ActionUnit caster, ObjectPool<Missile> missilePool, MissileComponent[] missileComponents, float launchSpeed, float launchDistance, float launchDelay = 0f, bool stopOnUnits = false, bool stopOnWalls = true, Transform launchTransform = null, bool hideLaunchTransform = false, float angleOffset = 0f)
    {
        this.caster = caster;
        this.missilePool = missilePool;
        this.missileComponents = missileComponents;
        this.launchSpeed = launchSpeed;
        this.launchDistance = launchDistance;
        this.launchDelay = launchDelay;
        this.stopOnUnits = stopOnUnits;
        this.stopOnWalls = stopOnWalls;
        this.launchTransform = launchTransform;
        this.hideLaunchTransform = hideLaunchTransform;
        this.angleOffset = angleOffset;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);
        // Turning about y alone keeps both vectors on the ground plane; with angleOffset 90, a
        // direction of (0, 0, 1) becomes (1, 0, 0).
        Quaternion rotation = Quaternion.Euler(0f, this.angleOffset, 0f);
        this.offset = rotation * position;
        this.direction = rotation * direction;
    }

    public override void OnStart()
    {
        base.OnStart();
        // Clearing the flag lets every run of the stage fire again; without it only the first run
        // would launch.
        this.launched = false;

        // A delay of zero or less fires on start, so no Update step is waited for.
        if (this.launchDelay <= 0f)
        {
            Launch();
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // maxTime - currentTime is read as time passed in the stage: with maxTime 1 and
        // launchDelay 0.3, the first step where currentTime is 0.7 or less fires.
        if (!this.launched && maxTime - currentTime >= this.launchDelay)
        {
            Launch();
        }
    }

    private void Launch()
    {
        this.launched = true;

        Missile missile = this.missilePool.Give();
        missile.SetProperties(this.caster, this, this.missileComponents, this.launchSpeed, this.launchDistance, this.stopOnUnits, this.stopOnWalls);
        // A newer launch replaces the one held, so only the latest missile can be fetched or
        // cleared.
        this.lastMissile = missile;

        Vector3 position = this.caster.Get2DPosition() + this.offset;
        if (this.launchTransform != null)
        {
            missile.Launch(position, this.direction, true, this.launchTransform.position, this.launchTransform.rotation);
            if (this.hideLaunchTransform)
            {
                this.launchTransform.gameObject.SetActive(false);
            }
        }
        else
        {
            missile.Launch(position, this.direction);
        }
    }

    public Missile GetLastMissile()
    {
        return this.lastMissile;
    }

    // Called by a missile as it is recycled.
    public void InvalidateLastMissile(Missile missile)
    {
        // An older missile coming back after a newer launch leaves the record and the hidden
        // launch transform alone.
        if (this.lastMissile != missile)
        {
            return;
        }
        this.lastMissile = null;

        if (this.hideLaunchTransform && this.launchTransform != null)
        {
            this.launchTransform.gameObject.SetActive(true);
        }
    }
}
