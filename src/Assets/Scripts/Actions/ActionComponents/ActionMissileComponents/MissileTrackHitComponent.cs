/*
 * Records whether the missile struck any unit or wall since its last launch, so other code can
 * read the flags or call HitAny afterwards. OnLaunch resets both flags.
 */
using UnityEngine;

public class MissileTrackHitComponent : MissileComponent
{
    public bool hitUnit;
    public bool hitWall;

    #region State Management
    public override void OnLaunch()
    {
        base.OnLaunch();

        hitUnit = false;
        hitWall = false;
    }

    public override void OnImpact(Unit U, Missile parent)
    {
        base.OnImpact(U, parent);
        hitUnit = true;
    }

    public override void OnWallImpact(Missile parent)
    {
        base.OnWallImpact(parent);
        hitWall = true;
    }
    #endregion

    public bool HitAny()
    {
        return hitUnit || hitWall;
    }
}
