/*
 * Turns the caster's pivots off at OnStart and back on once duration seconds have gone, or at
 * finish or cancel, whichever comes first.
 */
using UnityEngine;

// Stops the caster's facing pivots from turning for the first duration seconds of the stage.
public class DisablePivotsComponent : ActionComponent
{
    private Unit caster;
    private float duration;
    private bool disabled;

    public DisablePivotsComponent(Unit caster, float duration)
    {
        this.caster = caster;
        this.duration = duration;
    }

    public override void OnStart()
    {
        base.OnStart();
        SetDisabled(true);
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // Elapsed time is maxTime - currentTime; with duration 0 the pivots come back on at the
        // first Update.
        if (this.disabled && maxTime - currentTime >= this.duration)
        {
            SetDisabled(false);
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        SetDisabled(false);
    }

    public override void OnCancel()
    {
        base.OnCancel();
        SetDisabled(false);
    }

    private void SetDisabled(bool disabled)
    {
        // Skipping an unchanged state keeps SetPivotsEnabled from being called every frame, or
        // twice on finish and cancel.
        if (this.disabled == disabled)
        {
            return;
        }
        this.disabled = disabled;

        if (this.caster.pivotManager != null)
        {
            this.caster.pivotManager.SetPivotsEnabled(!disabled);
        }
    }
}
