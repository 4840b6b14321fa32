/*
 * Chooses between two effects per target: impact and stay calls go to A when predicate P holds and
 * to B otherwise, while lifecycle calls and the casting action go to both. P is evaluated again on
 * every call, so the same target can switch branches between an impact and later stays.
 */
using UnityEngine;

public class ConditionalTargetEffect : ActionEffect
{
    /// <summary>
    /// Gets the same arguments as OnImpact and OnStay, minus timeDelta.
    /// </summary>
    public delegate bool Predicate(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation);

    private ActionEffect A;
    private ActionEffect B;
    private Predicate P;

    public ConditionalTargetEffect(ActionEffect A, ActionEffect B, Predicate P)
    {
        this.A = A;
        this.B = B;
        this.P = P;
    }

    public override void OnStart()
    {
        A.OnStart();
        B.OnStart();
    }

    public override void OnFinish()
    {
        A.OnFinish();
        B.OnFinish();
    }

    public override void OnParry()
    {
        A.OnParry();
        B.OnParry();
    }

    public override void OnCancel()
    {
        A.OnCancel();
        B.OnCancel();
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        if (P(source, target, abilityLocation, targetLocation))
        {
            A.OnImpact(source, target, abilityLocation, targetLocation);
        }
        else
        {
            B.OnImpact(source, target, abilityLocation, targetLocation);
        }
    }

    public override void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        if (P(source, target, abilityLocation, targetLocation))
        {
            A.OnStay(timeDelta, source, target, abilityLocation, targetLocation);
        }
        else
        {
            B.OnStay(timeDelta, source, target, abilityLocation, targetLocation);
        }
    }

    /// <summary>
    /// Forwards to A and B only; base is not called, so this wrapper's own CastingAction stays
    /// unset.
    /// </summary>
    public override void SetCastingAction(Action action)
    {
        A.SetCastingAction(action);
        B.SetCastingAction(action);
    }
}
