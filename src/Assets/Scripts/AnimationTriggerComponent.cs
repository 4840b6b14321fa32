/*
 * Fires one animation trigger on the caster once per stage run. It fires at OnStart when duration
 * is zero or less, and otherwise from the first Update whose elapsed time reaches duration.
 */
using UnityEngine;

// Sets an animation trigger on the caster's arms (toggle) or legs, duration seconds into the stage.
public class AnimationTriggerComponent : ActionComponent
{
    private ActionUnit caster;
    private string name;
    private bool toggle;
    private float duration;
    /// <summary>
    /// Reset in OnStart, so Trigger runs only once per run.
    /// </summary>
    private bool triggered;

    public AnimationTriggerComponent(ActionUnit caster, string name, bool toggle = false, float duration = 0f)
    {
        this.caster = caster;
        this.name = name;
        this.toggle = toggle;
        this.duration = duration;
    }

    public override void OnStart()
    {
        base.OnStart();
        this.triggered = false;

        if (this.duration <= 0f)
        {
            Trigger();
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // maxTime - currentTime is taken as the time gone in the stage: with maxTime 1 and
        // duration 0.3 it fires once currentTime is 0.7 or less.
        if (!this.triggered && maxTime - currentTime >= this.duration)
        {
            Trigger();
        }
    }

    private void Trigger()
    {
        this.triggered = true;

        if (this.caster.animations != null)
        {
            this.caster.animations.SetTrigger(this.name, this.toggle);
        }
    }
}
