/*
 * Heals each target the effect reaches by a fixed amount on impact; stays and lifecycle hooks do
 * nothing.
 */
using UnityEngine;

public class HealEffect : ActionEffect
{
    private int healAmount;

    public HealEffect(int healAmount)
    {
        this.healAmount = healAmount;
    }

    public override void OnImpact(IActionEffectSource caster, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(caster, target, abilityLocation, targetLocation);
        target.Heal(healAmount);
    }
}
