using UnityEngine;

// Pulls targets, for as long as they stay in the area, onto the line through origin that runs across
// the given axis of the reference (in its own axes); strength is the share of the way pulled each step.
public class PersistentMagnetEffect : ActionEffect
{
    private float strength;
    private Transform origin;
    private Transform reference;
    private Vector3 localAxis;

    public PersistentMagnetEffect(float strength, Transform origin, Transform reference, Vector3 localAxis)
    {
        this.strength = strength;
        this.origin = origin;
        this.reference = reference;
        this.localAxis = localAxis;
    }

    public override void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnStay(timeDelta, source, target, abilityLocation, targetLocation);

        Vector3 axis = this.reference.rotation * this.localAxis;
        axis = new Vector3(axis.x, 0f, axis.z).normalized;
        Vector3 originPosition = new Vector3(this.origin.position.x, 0f, this.origin.position.z);
        float distance = Vector3.Dot(target.Get2DPosition() - originPosition, axis);
        target.Teleport(target.transform.position - axis * distance * Mathf.Clamp01(this.strength));
    }
}
