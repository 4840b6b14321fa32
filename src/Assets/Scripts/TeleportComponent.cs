/*
 * Moves the caster by distance along the activation direction, either at once on start or after a
 * delay counted down in Update. The offset is fixed at Activate. The destination is the caster's
 * position at the moment of teleport plus that offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeleportComponent : ActionComponent
{
    private ActionUnit caster;
    private Vector3 offset;
    private Timer delayTimer;
    private float delayTime;
    private float distance;


    public TeleportComponent(ActionUnit caster, float distance, float delay)
    {

        this.caster = caster;
        this.distance = distance;

        this.delayTime = delay;

        // A timer exists only for a positive delay. Every later use checks delayTime first, so a
        // zero or negative delay never touches the timer.
        if (this.delayTime > 0f)
        {
            this.delayTimer = new Timer(delay, 0);
        }
        
    }

    public override void Activate(Vector3 offset, Vector3 direction)
    {
        base.Activate(offset, direction);
        this.offset = direction * this.distance;
    }

    public override void OnStart()
    {
        base.OnStart();

        if (this.delayTime > 0f)
        {
            this.delayTimer.Activate(false);
        }
        else
        {
            this.caster.Teleport(this.caster.transform.position + this.offset);
        }

    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (this.delayTime > 0f && !this.delayTimer.done)
        {
            // The frame delta is taken off with a negative AddTime. The teleport fires on the
            // update where done first becomes true, and the outer check then stops further
            // updates, so it happens once.
            this.delayTimer.AddTime(-timeDelta);

            if (this.delayTimer.done)
            {
                this.caster.Teleport(this.caster.transform.position + this.offset);
            }
        }

    }

}
