/*
 * Base type for effects run by stage components: every hook is a no-op, and subclasses override
 * only the ones they need.
 */
using UnityEngine;

public class ActionEffect
{
    protected Action CastingAction { get; private set; }

    /// <summary>
    /// Lets a single effect be passed where an ActionEffect[] is expected.
    /// </summary>
    public static implicit operator ActionEffect[] (ActionEffect a)
    {
        return new ActionEffect[] { a };
    }

    public virtual void OnStart() { }
    public virtual void OnFinish() { }
    public virtual void OnCancel() { }
    public virtual void OnParry() { }
    public virtual void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation) { }
    public virtual void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation) { }

    public virtual void SetCastingAction(Action action)
    {
        CastingAction = action;
    }
}
