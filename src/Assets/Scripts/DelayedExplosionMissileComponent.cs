using UnityEngine;

/// <summary>
/// An explosion that is triggered when contacting anything, optionally after a delay
/// </summary>
public class DelayedExplosionMissileComponent : MissileComponent
{
    private int damage;
    private float push;
    private bool canBeParried;
    private Timer explodeTimer;
    private bool exploding;
    private ISearchArea search;
    private ObjectPool<AnimatedEffect> effectPool;

    private Missile parent;

    public DelayedExplosionMissileComponent(ObjectPool<AnimatedEffect> effectPool, int damage, float push, float explodeWaitTime, ISearchArea search, bool canBeParried = true)
    {
        this.damage = damage;
        this.push = push;
        this.canBeParried = canBeParried;
        this.effectPool = effectPool;
        this.search = search;
        // A wait of zero or less leaves explodeTimer null, so OnImpact explodes at once instead of
        // starting a countdown.
        if (explodeWaitTime > 0)
        {
            explodeTimer = new Timer(explodeWaitTime);
        }
    }

    public override void OnLaunch()
    {
        exploding = false;
        if (explodeTimer != null)
        {
            explodeTimer.Complete();
        }
    }

    public override void OnUpdate()
    {
        // Waits until the timer is done to explode
        if (exploding)
        {
            explodeTimer.TimerUpdate();
            if (explodeTimer.done)
            {
                Explode(parent);
            }
        }
    }

    public override void OnImpact(Unit U, Missile parent)
    {
        // Sets up a timer in case the explosion needs to wait.  If it doesn't wait, it just explodes
        if (explodeTimer != null)
        {
            // Only the first impact starts the countdown. Later impacts during the wait are
            // ignored, so the timer is not restarted.
            if (!exploding)
            {
                exploding = true;
                explodeTimer.Activate(false);
                // The missile is kept because OnUpdate gets no missile argument but still needs
                // one to explode.
                this.parent = parent;
            }
        }
        else
        {
            Explode(parent);
        }
    }

    private void Explode(Missile parent)
    {
        // Gets all units within the search area to hurt them
        foreach (Unit u in search.GetTargets(parent.transform.position, parent.direction))
        {
            // The push points from the missile to each unit, scaled by push. When canBeParried is
            // false, no missile is passed to Damage.
            u.Damage(damage, new LoseScreen.TextInfo(), null, canBeParried ? parent : null, (u.transform.position - parent.transform.position).normalized * push);
        }

        // Launches an explosion effect at the parent's position
        effectPool.Give().transform.position = parent.transform.position;
        // Recycling comes last, since the lines above still read the missile's position.
        parent.Recycle();
    }

    public override void OnGetParried()
    {
        // Triggers when the projectile is parried away, which just stops its explosion
        exploding = false;
    }
}
