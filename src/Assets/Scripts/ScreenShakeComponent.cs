/*
 * Adds one shake force to the shared camera shake per stage run. It shakes at OnStart for a delay
 * of zero or less, and otherwise from the first Update whose elapsed time reaches delay.
 */
using UnityEngine;

// Shakes the camera with a force, delay seconds into the stage.
public class ScreenShakeComponent : ActionComponent
{
    private Vector3 force;
    private float delay;
    private bool shaken;

    public ScreenShakeComponent(Vector3 force, float delay = 0f)
    {
        this.force = force;
        this.delay = delay;
    }

    public override void OnStart()
    {
        base.OnStart();
        // Reset each start so every run of the stage shakes once.
        this.shaken = false;

        if (this.delay <= 0f)
        {
            Shake();
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (!this.shaken && maxTime - currentTime >= this.delay)
        {
            Shake();
        }
    }

    private void Shake()
    {
        this.shaken = true;
        CameraShake.instance.AddForce(this.force);
    }
}
