/*
 * Adapts a missile's lifecycle to a set of action effects. Each hook this component receives is
 * passed on to every effect in array order. Launch maps to OnStart, a unit hit to OnImpact, a
 * parry to OnCancel and then OnParry, and recycling to OnFinish. A null array is allowed and
 * leaves only the base calls.
 */
using UnityEngine;

public class EffectBasedMissileComponent : MissileComponent
{
    private ActionEffect[] effects;

    #region Constructors
    /// <summary>
    /// Lets an ActionEffect array be passed wherever this component is expected, wrapping it in a
    /// new instance.
    /// </summary>
    public static implicit operator EffectBasedMissileComponent(ActionEffect[] effects)
    {
        return new EffectBasedMissileComponent(effects);
    }

    public EffectBasedMissileComponent(ActionEffect[] effects)
    {
        this.effects = effects;
    }
    #endregion

    #region Components
    public override void OnGetParried()
    {
        base.OnGetParried();

        if(effects != null)
        {
            foreach(ActionEffect E in effects)
            {
                // For each effect, the cancel runs before it is told about the parry.
                E.OnCancel();
                E.OnParry();
            }
        }
    }

    public override void OnImpact(Unit U, Missile parent)
    {
        base.OnImpact(U, parent);

        if (effects != null)
        {
            foreach (ActionEffect E in effects)
            {
                // Passes the missile as the source, along with the current positions of both the
                // missile and the struck unit.
                E.OnImpact(parent, U, parent.transform.position, U.transform.position);
            }
        }
    }

    public override void OnLaunch()
    {
        base.OnLaunch();

        if (effects != null)
        {
            foreach (ActionEffect E in effects)
            {
                E.OnStart();
            }
        }
    }

    public override void OnRecycle()
    {
        base.OnRecycle();

        if (effects != null)
        {
            foreach (ActionEffect E in effects)
            {
                E.OnFinish();
            }
        }
    }
    #endregion
}
