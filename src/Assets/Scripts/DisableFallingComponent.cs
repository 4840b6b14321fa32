/*
 * Turns off the caster's falling at OnStart and turns it back on at finish or cancel.
 */
using UnityEngine;

// Keeps the caster from falling while the stage runs.
public class DisableFallingComponent : ActionComponent
{
    private Unit caster;
    private bool active;

    public DisableFallingComponent(Unit caster)
    {
        this.caster = caster;
    }

    public override void OnStart()
    {
        base.OnStart();
        this.active = true;
        this.caster.canFall = false;
    }

    public override void OnFinish()
    {
        base.OnFinish();
        Enable();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        Enable();
    }

    private void Enable()
    {
        // Falling is turned back on only if this component turned it off, and only once, so a
        // cancel after a finish does nothing.
        if (this.active)
        {
            this.active = false;
            this.caster.canFall = true;
        }
    }
}
