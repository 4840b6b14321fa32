/*
 * Base class for missile behaviours. Missile calls these empty virtual hooks at each lifecycle
 * point; subclasses override only the ones they need and call base first.
 */
using UnityEngine;

public abstract class MissileComponent
{
    #region Constructors
    /// <summary>
    /// Lets a single component be passed where an array is expected, wrapping it in a one-element
    /// array.
    /// </summary>
    public static implicit operator MissileComponent[](MissileComponent M)
    {
        return new MissileComponent[] { M };
    }
    #endregion

    #region Lose Cause
    protected LoseScreen.TextInfo CastingMethodInfo { get; private set; }
    #endregion
    #region State Management
    public virtual void OnLaunch()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnImpact(Unit U, Missile parent)
    {
    }

    public virtual void OnWallImpact(Missile parent)
    {
    }

    public virtual void OnGetParried()
    {
    }

    public virtual void OnRecycle()
    {
    }
    #endregion
}
