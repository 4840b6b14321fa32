/*
 * Disables units the effect touches for as long as the stage lasts. Each non-invulnerable unit hit
 * on impact or stay is disabled and recorded once, and finishing or cancelling re-enables every
 * recorded unit and clears the set. Subclasses can react to each newly added unit through
 * OnAddTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisablingEffect : ActionEffect
{
    public HashSet<Unit> targets = new HashSet<Unit>();


    public override void OnStart()
    {
        base.OnStart();
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(source, target, abilityLocation, targetLocation);

        // The set check keeps repeated contacts from disabling a unit twice or calling OnAddTarget
        // again.
        if (!target.IsInvulnerable() && !targets.Contains(target))
        {
            target.disabled = true;
            targets.Add(target);
            OnAddTarget(target);
        }
    }

    public override void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnStay(timeDelta, source, target, abilityLocation, targetLocation);

        if (!target.IsInvulnerable() && !targets.Contains(target))
        {
            target.disabled = true;
            targets.Add(target);
            OnAddTarget(target);
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        foreach (Unit unit in targets)
        {
            unit.disabled = false;
        }
        targets.Clear();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        foreach (Unit unit in targets)
        {
            unit.disabled = false;
        }
        targets.Clear();
    }

    /// <summary>
    /// Called once per unit added, after it is disabled.
    /// </summary>
    public virtual void OnAddTarget(Unit U) { }
}
