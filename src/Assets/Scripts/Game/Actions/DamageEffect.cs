/*
 * Deals damage and a push to each target the effect reaches. This happens either at once on impact
 * or, with onFinish set, when the stage finishes, from the collected targets. The push points
 * radially from the ability location or along the source's facing. When the target's Damage call
 * returns false and the effect belongs to an action, the action's result becomes Completed, which
 * stops Action.Update early.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageEffect : ActionEffect
{
    public enum PushType
    {
        Radial,
        ActionFacing
    }

    public struct Push
    {
        public float amount;
        public PushType type;

        /// <summary>
        /// A bare float becomes a radial push of that amount.
        /// </summary>
        public static implicit operator Push(float amount)
        {
            return new Push(amount, PushType.Radial);
        }

        public Push(float amount, PushType type = PushType.Radial)
        {
            this.amount = amount;
            this.type = type;
        }
    }

    public enum DamageVisualType
    {
        None,
        Squish,
        Knockup
    }

    /// <summary>
    /// Stored in a HashSet, so a hit with the same source, target and both locations is kept once.
    /// </summary>
    private struct SavedTarget
    {
        public IActionEffectSource source;
        public Unit target;
        public Vector3 abilityLocation;
        public Vector3 targetLocation;
    }

    private Push push;
    private int damage;
    private DamageVisualType type;
    private bool onFinish;
    private LoseScreen.TextInfo customMethodText;
    private HashSet<SavedTarget> savedTargets = new HashSet<SavedTarget>();

    public DamageEffect(Push push, int damage = 1, DamageVisualType type = DamageVisualType.None, bool onFinish = false, LoseScreen.TextInfo customMethodText = default(LoseScreen.TextInfo))
    {
        this.push = push;
        this.damage = damage;
        this.type = type;
        this.onFinish = onFinish;
        this.customMethodText = customMethodText;
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(source, target, abilityLocation, targetLocation);
        if (onFinish)
        {
            savedTargets.Add(new SavedTarget()
            {
                source = source,
                target = target,
                abilityLocation = abilityLocation,
                targetLocation = targetLocation
            });
        }
        else
        {
            DealDamage(source, target, abilityLocation, targetLocation);
        }
    }

    public override void OnFinish()
    {
        base.OnFinish();
        if (onFinish)
        {
            foreach (SavedTarget t in savedTargets)
            {
                DealDamage(t.source, t.target, t.abilityLocation, t.targetLocation);
            }
            // Cleared after dealing so the next run starts empty.
            savedTargets.Clear();
        }
    }

    private void DealDamage(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        Vector3 direction = Vector3.zero;
        if (push.type == PushType.Radial)
        {
            // Flattened to the XZ plane: a target 2 units along +x and 1 up gives (1, 0, 0), and a
            // push amount of 3 then gives (3, 0, 0). A target at the same XZ point gets a zero
            // direction.
            Vector3 toTarget = target.transform.position - abilityLocation;
            direction = new Vector3(toTarget.x, 0f, toTarget.z).normalized;
        }
        else
        {
            direction = source.GetFacing();
        }
        // The kill text comes from the casting action when there is one, otherwise from
        // customMethodText.
        if (!target.Damage(damage, CastingAction == null ? customMethodText : CastingAction.killMethodInfo, source.GetCaster(), source.GetParryable(), direction * push.amount, type) && CastingAction != null)
        {
            CastingAction.result = Action.Result.Completed;
        }
    }
}
