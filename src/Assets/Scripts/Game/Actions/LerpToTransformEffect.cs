/*
 * Keeps a start position and an elapsed time for each target. OnImpact records them, OnStay
 * advances the time and moves the target, and OnStart clears both between runs.
 */
using System.Collections.Generic;
using UnityEngine;

// Carries each target hit from where it was to the destination transform over lerpTime.
public class LerpToTransformEffect : ActionEffect
{
    private Transform destination;
    private float lerpTime;
    private Dictionary<Unit, Vector3> startPositions = new Dictionary<Unit, Vector3>();
    private Dictionary<Unit, float> elapsedTimes = new Dictionary<Unit, float>();

    public LerpToTransformEffect(Transform destination, float lerpTime)
    {
        this.destination = destination;
        this.lerpTime = lerpTime;
    }

    public override void OnStart()
    {
        base.OnStart();
        this.startPositions.Clear();
        this.elapsedTimes.Clear();
    }

    public override void OnImpact(IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnImpact(source, target, abilityLocation, targetLocation);
        // A second impact on the same target restarts the move from where it then stands.
        this.startPositions[target] = target.transform.position;
        this.elapsedTimes[target] = 0f;
    }

    public override void OnStay(float timeDelta, IActionEffectSource source, Unit target, Vector3 abilityLocation, Vector3 targetLocation)
    {
        base.OnStay(timeDelta, source, target, abilityLocation, targetLocation);

        // Targets that stay without an impact are left where they are.
        if (!this.elapsedTimes.ContainsKey(target))
        {
            return;
        }

        float elapsed = this.elapsedTimes[target] + timeDelta;
        this.elapsedTimes[target] = elapsed;
        Vector3 start = this.startPositions[target];
        // The destination is read each step and only its x and z are used, so the target keeps its
        // starting height: start (0,1,0), destination (4,5,2), lerpTime 0.5 and 0.25 s gone give t
        // 0.5 and (2,1,1).
        Vector3 end = new Vector3(this.destination.position.x, start.y, this.destination.position.z);
        float t = this.lerpTime > 0f ? Mathf.Clamp01(elapsed / this.lerpTime) : 1f;
        target.Teleport(start + (end - start) * t);
    }
}
