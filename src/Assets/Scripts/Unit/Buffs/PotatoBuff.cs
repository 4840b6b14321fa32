/*
 * A buff that stacks up to 3 times. Each stack adds 0.25 CDR and 0.2 action haste to the holder,
 * and losing a stack takes them away. Any positive damage removes the whole buff and the hit is
 * zeroed. Ending the buff recycles the holder's potatoes.
 */
using UnityEngine;

/// <summary>
/// Tracks buff data
/// </summary>
public class PotatoBuff : Buff
{
    float CDR = 0.25f;
    float actionHaste = 0.2f;

    public PotatoBuff() : base(3)
    {
    }

    public override bool OnDamage(ref int damage, LoseScreen.TextInfo methodInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None)
    {
        // Damage is always set to 0, but the buff is removed only when the incoming damage was
        // positive.
        if(damage > 0)
            holder.RemoveBuff(this, true);
        damage = 0;
        return true;
    }

    public override void OnStackAdded()
    {
        ((ActionUnit)holder).CDR += CDR;
        ((ActionUnit)holder).SetActionHaste(((ActionUnit)holder).ActionHaste + actionHaste);
    }

    public override void OnStackRemoved()
    {
        ((ActionUnit)holder).CDR -= CDR;
        ((ActionUnit)holder).SetActionHaste(((ActionUnit)holder).ActionHaste - actionHaste);
    }
    /// <summary>
    /// Requires the holder to be a Blueberry, otherwise the cast throws.
    /// </summary>
    public override void OnFinish()
    {
        Blueberry blueberry = (Blueberry)holder;

        foreach(BuffPotato potato in blueberry.potatoes)
        {
            potato.Recycle();
        }
        blueberry.potatoes.Clear();
    }
}
