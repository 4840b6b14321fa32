using System;
using UnityEngine;

public class Buff
{
    public int stackCount;
    public Unit holder;

    public int maxStackCount = 1;

    public Buff(int maxStackCount)
    {
        this.maxStackCount = maxStackCount;
    }

    // This is to determine the equality of two buffs. With this, two buffs are "equal" if their name is the same. That means only 1 buff can be applied of that type per unit.
    public override bool Equals(object obj)
    {
        // Only the runtime type name is compared, so stackCount, maxStackCount and holder play no
        // part in equality.
        return this.GetType().Name == obj.GetType().Name;
    }

    public override int GetHashCode()
    {
        // Hashes the same type name that Equals compares, so a HashSet or Dictionary of buffs
        // holds at most one buff per type.
        return this.GetType().Name.GetHashCode();
    }


    // ====================================================================================================================================================================================
    // ==================== Hooks ==================

    // Hook called by holder.Damage with a reference to the damage being dealt on this holder.
    public virtual bool OnDamage(ref int damage, LoseScreen.TextInfo methodInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None)
    {
        // By default the damage is left unchanged and true is returned; damage is passed by ref so
        // an override can alter the amount.
        return true;
    }

    // Hook called by holder.AddBuff after this buff is added.
    public virtual void OnStart()
    {

    }

    // Hook called by holder.RemoveBuff after this buff is successfully removed.
    public virtual void OnFinish()
    {

    }

    // Hook called when a buff is successfully added to the units buff.
    public virtual void OnStackAdded()
    {

    }

    // Hook called when a buff is successfully removed from the units buff.
    public virtual void OnStackRemoved()
    {

    }

}
