/*
 * A short-lived unit that emerges on load and dies when its lifetime timer runs out. A plain hit
 * while it is alive turns it into a missile launched along the hit's direction, credited to the
 * attacker and carrying a 1-damage radial push.
 */
using UnityEngine;

[RequireComponent(typeof(Missile))]
public class Potato : Unit {
    private static float launchDistance = 8f;
    private static float launchSpeed = 30f;
    private static LoseScreen.TextInfo potatoMethod = new LoseScreen.TextInfo("fired a potato at you", new Color(0.75f, 0.75f, 0f));

    /// <summary>
    /// Counted down by TimerUpdate(1f) on each OnUpdate; Die is called the first time it reports
    /// done.
    /// </summary>
    private Timer lifetimeTimer = new Timer(5f);

    private Missile missile;

    protected override void OnFirstTimeLoadForPlay() {
        base.OnFirstTimeLoadForPlay();
        missile = GetComponent<Missile>();
        deathTimer = new Timer(0.25f);
        canGiveTransferCharge = false;
    }

    protected override void OnLoadForPlay() {
        base.OnLoadForPlay();
        GetCollisionAgent().detectCollisions = true;
        missile.enabled = false;
        lifetimeTimer.Activate(false);
        animations.SetTrigger("Emerge");
    }

    protected override void OnUpdate() {
        base.OnUpdate();
        if (!lifetimeTimer.done) {
            lifetimeTimer.TimerUpdate(1f);
            if (lifetimeTimer.done) {
                Die();
            }
        }
    }

    public override void OnRecycle() {
        base.OnRecycle();
        missile.enabled = false;
    }

    protected override bool OnDamage(int damage, LoseScreen.TextInfo actionTextInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None) {
        if (!base.OnDamage(damage, actionTextInfo, caster, parryable, velocity, damageType)) {
            return false;
        }
        // Only damage with the None visual type converts the potato; squish or knockup hits leave
        // it in place.
        if (!dead && damageType == DamageEffect.DamageVisualType.None) {
            GetCollisionAgent().detectCollisions = false;
            missile.enabled = true;
            missile.SetProperties(caster, null, new EffectBasedMissileComponent(
                new DamageEffect(new DamageEffect.Push(15f, DamageEffect.PushType.Radial), 1, DamageEffect.DamageVisualType.None, false, potatoMethod)
                ),
                launchSpeed,
                launchDistance
            );
            // The direction comes from the normalized hit velocity; in Unity, a zero velocity
            // normalizes to the zero vector.
            missile.Launch(Get2DPosition(), velocity.normalized);
        }
        return true;
    }
}
