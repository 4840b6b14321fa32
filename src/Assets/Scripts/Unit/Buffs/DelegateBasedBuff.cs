/*
 * Turns a buff into a set of optional callbacks: every Buff hook forwards to its delegate, passing
 * the current stackCount, or does nothing when that delegate is null. Equality and hashing are
 * based on the five delegates, so two instances with the same callbacks compare equal as buffs.
 */
using UnityEngine;

public class DelegateBasedBuff : Buff
{
    /// <summary>
    /// Matches Buff.OnDamage, with stackCount added in front. The damage value can be changed
    /// through ref, and the bool result is passed back to the caller unchanged.
    /// </summary>
    public delegate bool DamageDelegate(int stackCount, ref int damage, LoseScreen.TextInfo methodInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None);
    public delegate void StackDelegate(int stackCount);

    public DamageDelegate OnDamageDelegate;
    public StackDelegate OnStartDelegate;
    public StackDelegate OnFinishDelegate;
    public StackDelegate OnStackAddedDelegate;
    public StackDelegate OnStackRemovedDelegate;

    /// <summary>
    /// Adds the base hash to the hash of each delegate that is set, using zero for null ones.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode() + (OnDamageDelegate != null ? OnDamageDelegate.GetHashCode() : 0) + (OnStartDelegate != null ? OnStartDelegate.GetHashCode() : 0) +
            (OnFinishDelegate != null ? OnFinishDelegate.GetHashCode() : 0) + (OnStackAddedDelegate != null ? OnStackAddedDelegate.GetHashCode() : 0) +
            (OnStackRemovedDelegate != null ? OnStackRemovedDelegate.GetHashCode() : 0);
    }

    /// <summary>
    /// Compares the delegates pair by pair. Two nulls match, and a null never matches a set
    /// delegate. Delegate equality requires the same target and method, so two separately created
    /// lambdas usually differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is DelegateBasedBuff &&
               (((DelegateBasedBuff)obj).OnDamageDelegate != null ? ((DelegateBasedBuff)obj).OnDamageDelegate.Equals(OnDamageDelegate) : OnDamageDelegate == null) &&
               (((DelegateBasedBuff)obj).OnStartDelegate != null ? ((DelegateBasedBuff)obj).OnStartDelegate.Equals(OnStartDelegate) : OnStartDelegate == null) &&
               (((DelegateBasedBuff)obj).OnFinishDelegate != null ? ((DelegateBasedBuff)obj).OnFinishDelegate.Equals(OnFinishDelegate) : OnFinishDelegate == null) &&
               (((DelegateBasedBuff)obj).OnStackAddedDelegate != null ? ((DelegateBasedBuff)obj).OnStackAddedDelegate.Equals(OnStackAddedDelegate) : OnStackAddedDelegate == null) &&
               (((DelegateBasedBuff)obj).OnStackRemovedDelegate != null ? ((DelegateBasedBuff)obj).OnStackRemovedDelegate.Equals(OnStackRemovedDelegate) : OnStackRemovedDelegate == null)
            ;
    }

    /// <summary>
    /// Leaves every delegate null, so all hooks do nothing until fields are assigned. OnDamage then
    /// returns true.
    /// </summary>
    public DelegateBasedBuff(int maxStackCount) : base(maxStackCount)
    {

    }

    public DelegateBasedBuff(int maxStackCount, DamageDelegate OnDamageDelegate,
        StackDelegate OnStartDelegate, StackDelegate OnFinishDelegate,
        StackDelegate OnStackAddedDelegate, StackDelegate OnStackRemovedDelegate)
        : base(maxStackCount)
    {
        this.OnDamageDelegate = OnDamageDelegate;
        this.OnStartDelegate = OnStartDelegate;
        this.OnFinishDelegate = OnFinishDelegate;
        this.OnStackAddedDelegate = OnStackAddedDelegate;
        this.OnStackRemovedDelegate = OnStackRemovedDelegate;
    }

    public override bool OnDamage(ref int damage, LoseScreen.TextInfo methodInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None)
    {
        // With no damage handler, the damage is left untouched and true is returned.
        if (OnDamageDelegate == null)
            return true;
        return OnDamageDelegate(stackCount, ref damage, methodInfo, caster, parryable, velocity, damageType);
    }

    public override void OnStart()
    {
        if (OnStartDelegate != null)
            OnStartDelegate(stackCount);
    }

    public override void OnFinish()
    {
        if (OnFinishDelegate != null)
            OnFinishDelegate(stackCount);
    }

    public override void OnStackAdded()
    {
        if (OnStackAddedDelegate != null)
            OnStackAddedDelegate(stackCount);
    }

    public override void OnStackRemoved()
    {
        if (OnStackRemovedDelegate != null)
            OnStackRemovedDelegate(stackCount);
    }
}
