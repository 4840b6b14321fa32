/*
 * Picks one of two components each time it is activated and forwards each later stage event only
 * to that one, so the other is left untouched for that run.
 */
using UnityEngine;

// Runs A when the predicate holds as the action starts, B otherwise.
public class ConditionalComponent : ActionComponent
{
    public delegate bool Predicate(ActionUnit caster);

    private ActionUnit caster;
    private ActionComponent A;
    private ActionComponent B;
    private Predicate P;
    private ActionComponent active;

    public ConditionalComponent(ActionUnit caster, ActionComponent A, ActionComponent B, Predicate P)
    {
        this.caster = caster;
        this.A = A;
        this.B = B;
        this.P = P;
        // Until the first Activate, events go to A.
        this.active = A;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);
        // The predicate is read once per Activate, not per frame, so a change in the caster's
        // state mid-stage does not switch branches.
        this.active = this.P(this.caster) ? this.A : this.B;
        this.active.Activate(position, direction);
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);
        this.active.Update(timeDelta, currentTime, maxTime);
    }

    public override void OnStart()
    {
        base.OnStart();
        this.active.OnStart();
    }

    public override void OnFinish()
    {
        base.OnFinish();
        this.active.OnFinish();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        this.active.OnCancel();
    }

    public override void OnParry()
    {
        base.OnParry();
        this.active.OnParry();
    }

    public override void SetCastingAction(Action action)
    {
        base.SetCastingAction(action);
        // Both branches are told the action, since which one runs is only decided at Activate.
        this.A.SetCastingAction(action);
        this.B.SetCastingAction(action);
    }

    public ActionComponent GetActiveComponent()
    {
        return this.active;
    }
}
