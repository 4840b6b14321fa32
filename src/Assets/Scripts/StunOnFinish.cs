/*
 * Collects each unit hit during an action, and when the action finishes stuns the hit ActionUnits
 * for stunDuration. Because the units are kept in a set, a unit hit many times is stunned once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StunOnFinish : ActionEffect
{
    
    private HashSet<Unit> unitsToStun;
    private float stunDuration;

    public StunOnFinish(float stunDuration)
    {
        this.stunDuration = stunDuration;
    }

    public override void OnStart()
    {
        base.OnStart();
        // A new set on each start keeps hits from an earlier run from carrying over.
        this.unitsToStun = new HashSet<Unit>();
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(source, target, abilityLocation, targetLocation);

        if (!this.unitsToStun.Contains(target))
        {
            this.unitsToStun.Add(target);
        }

    }

    public override void OnFinish()
    {
        base.OnFinish();

        foreach (Unit unit in unitsToStun)
        {
            // Hit units that are not ActionUnits stay in the set but get no stun.
            if (unit is ActionUnit actionUnit)
            {
                actionUnit.AddStun(this.stunDuration);
            }
        }

    }

}
