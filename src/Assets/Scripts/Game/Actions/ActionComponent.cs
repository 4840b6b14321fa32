/*
 * Base for the components attached to action stages. It keeps the owning Action and relays start,
 * cancel, finish and parry calls to its ActionEffect array in order. SetCastingAction passes the
 * action on to each effect, so effects can read and set its result; a null effects array means no
 * effect is notified.
 */
using UnityEngine;

public class ActionComponent
{
    protected Action CastingAction { get; private set; }

    /// <summary>
    /// Lets a single component be passed where an ActionComponent[] is expected, as a one-element
    /// array.
    /// </summary>
    public static implicit operator ActionComponent[] (ActionComponent a)
    {
        return new ActionComponent[] { a };
    }

    public virtual void Activate(Vector3 position, Vector3 direction) { }
    public virtual void Update(float timeDelta, float currentTime, float maxTime) { }

    /// <summary>
    /// Subclasses that override these hooks must call base to keep their effects notified.
    /// </summary>
    public virtual void OnStart()
    {
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].OnStart();
            }
        }
    }

    public virtual void OnCancel()
    {
        if (effects != null)
        {
            foreach (ActionEffect effect in effects)
            {
                effect.OnCancel();
            }
        }
    }

    public virtual void OnFinish()
    {
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].OnFinish();
            }
        }
    }

    public virtual void OnParry()
    {
        if (effects != null)
        {
            foreach (ActionEffect effect in effects)
            {
                effect.OnParry();
            }
        }
    }

    public virtual void SetCastingAction(Action action)
    {
        CastingAction = action;
        if (effects != null)
        {
            foreach (ActionEffect effect in effects)
            {
                effect.SetCastingAction(action);
            }
        }
    }

    protected ActionEffect[] effects;
}
