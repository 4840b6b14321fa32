/*
 * Adds a buff to the caster for the span of an action. The same buff instance is removed on both
 * finish and cancel, so it does not outlive the action.
 */
using UnityEngine;
using UnityEngine.UI;

public class TemporaryBuffComponent : ActionComponent
{
    private Unit caster;
    private Buff buff;

    public TemporaryBuffComponent(Unit caster, Buff buff)
    {
        this.caster = caster;
        this.buff = buff;
    }

    public override void OnStart()
    {
        base.OnStart();
        caster.AddBuff(buff);
    }

    public override void OnCancel()
    {
        base.OnCancel();
        caster.RemoveBuff(buff, false);
    }

    public override void OnFinish()
    {
        base.OnFinish();
        caster.RemoveBuff(buff, false);
    }

}
