using UnityEngine;

// Moves targets, for as long as they stay in the area, at a speed along a direction given in the reference's own axes.
public class PersistentPushEffect : ActionEffect
{
    private float speed;
    private Vector3 localDirection;
    private Transform reference;

    public PersistentPushEffect(float speed, Vector3 localDirection, Transform reference)
    {
        this.speed = speed;
        this.localDirection = localDirection;
        this.reference = reference;
    }

    public override void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnStay(timeDelta, source, target, abilityLocation, targetLocation);

        Vector3 direction = this.reference.rotation * this.localDirection;
        direction = new Vector3(direction.x, 0f, direction.z).normalized;
        target.Teleport(target.transform.position + direction * this.speed * timeDelta);
    }
}
