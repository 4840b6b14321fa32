/*
 * A charging indicator with two fills. Phase 0 uses the circular material with a fill amount. From
 * phase 1 on, it uses the radial material, whose arc shrinks from 360 as the charge grows.
 * PhaseUpdate writes only the changed value into the existing property block, so the texture and
 * angle stay set.
 */
using UnityEngine;

/// <summary>
/// A radial (i.e. triangle) charging indicator for a circular attack
/// </summary>
public class RadialAttackSplat : Splat
{
    [SerializeField]
    Material radialFillMaterial;
    [SerializeField]
    Material circularFillMaterial;

    [SerializeField]
    float angle;

    public override void OnGive()
    {
        base.OnGive();

        // The old block is cleared before the material is switched, so its values do not carry
        // over.
        sr.SetPropertyBlock(null); // Clears any existing Material Property Block before switching materials
        sr.material = circularFillMaterial;

        MaterialPropertyBlock block = new MaterialPropertyBlock();

        block.SetFloat("_FillAmount", 0f);
        block.SetTexture("_MainTex", phaseSprites[0].texture);
        sr.SetPropertyBlock(block);
    }
    protected override void OnAdvancePhase()
    {
        base.OnAdvancePhase();
        // The material switches only when entering phase 1, and phase 2 keeps the radial setup.
        if (PhaseIndex == 1)
        {
            sr.SetPropertyBlock(null);
            sr.material = radialFillMaterial;

            MaterialPropertyBlock block = new MaterialPropertyBlock();

            block.SetFloat("_Angle", (180 - angle) / 2);
            block.SetFloat("_Arc1", 360);
            block.SetTexture("_MainTex", phaseSprites[PhaseIndex].texture);
            sr.SetPropertyBlock(block);
        }
    }

    public override void PhaseUpdate(float current, float max)
    {
        switch (PhaseIndex)
        {
            case 0:
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                sr.GetPropertyBlock(block);
                block.SetFloat("_FillAmount", current / max);
                sr.SetPropertyBlock(block);
                break;
            case 1:
            case 2:
                MaterialPropertyBlock block2 = new MaterialPropertyBlock();
                sr.GetPropertyBlock(block2);
                // Example: angle 90 at half charge gives an arc of 360 − 45 = 315.
                block2.SetFloat("_Arc1", 360 - angle * (current/ max));
                sr.SetPropertyBlock(block2);
                break;
        }
    }
}
