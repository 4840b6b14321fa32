/*
 * A splat that shows a fill from 0 to current/max on its current phase sprite and resets to empty
 * on every phase change.
 */
using UnityEngine;

public class SimpleFilledAttackSplat : Splat
{
    public override void OnGive()
    {
        base.OnGive();
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        block.SetFloat("_FillAmount", 0f);
        block.SetTexture("_MainTex", phaseSprites[0].texture);
        sr.SetPropertyBlock(block);
    } 
    protected override void OnAdvancePhase()
    {
        base.OnAdvancePhase();
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        block.SetFloat("_FillAmount", 0f);
        block.SetTexture("_MainTex", phaseSprites[PhaseIndex].texture);
        sr.SetPropertyBlock(block);
    }

    public override void PhaseUpdate(float current, float max)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        // Each call builds a complete new block with both the fill and the texture, so no earlier
        // values need to be read back.
        block.SetFloat("_FillAmount", current / max);
        block.SetTexture("_MainTex", phaseSprites[PhaseIndex].texture);
        sr.SetPropertyBlock(block);
    }
}
