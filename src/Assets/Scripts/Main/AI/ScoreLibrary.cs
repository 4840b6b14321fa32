/*
 * Scoring functions for strategies, whose results Behavior compares, with -1 meaning not
 * applicable. Most read Main.player and the caster's action state. Some go through AIScore.Score,
 * which clamps values to 0 to 1 and scales their weighted average by the weight.
 */
using UnityEngine;

public class ScoreLibrary {
	public static float WaitScore(AIStatus status, float middle, float range, float change){
		// A bounded random walk. E.g. middle 0.5, range 0.2 and change 0.05 start within 0.45 to
		// 0.55 and never leave 0.3 to 0.7.
		return status.StochasticAdd("Wait", middle, Random.Range(-change, change), middle - range, middle + range);
	}
    public static float AttackScore(ActionUnit caster, float weight = 0.5f, float weightBonus = 0.125f){
		// Channeling adds the bonus, e.g. 0.5 + 0.125 = 0.625, favoring an attack already under
		// way.
		return weight + (caster.PrimaryAction.CheckStageType(ActionStage.Type.Channel) ? weightBonus : 0);
	}
	public static float ConservativeAttackScore(ActionUnit caster, float weight = 0.5f){
		if(caster.PrimaryAction.CheckStageType(ActionStage.Type.Channel))
			return AttackScore(caster, weight);
		if(Main.player.CanAttack())
			return -1;
		return AttackScore(caster, weight);
	}
	public static float AttackScoreNoCombo(ActionUnit caster, float weight){
		if(caster.CurrentAction == caster.SecondaryAction)
			return -1;
		return AttackScore(caster, weight);
	}
	public static float AvoidDangerScore(Unit caster, float weight = 0.75f, float distance = 4, float leadTime = 0){
		return Main.player.TimeToDanger() <= 0.1f + leadTime && Vector3.Distance(caster.transform.position, Main.player.Get2DPosition()) < distance ? weight : -1;
	}
	public static float AdvancedAvoidDangerScore(Unit caster, float weight = 0.75f, float distance = 4, float leadTime = 0){
		return Main.player.AdvancedTimeToDanger() <= 0.1f + leadTime && Vector3.Distance(caster.transform.position, Main.player.Get2DPosition()) < distance ? weight : -1;
	}
	private static float ParryScoreInternal(ActionUnit caster, float weight, float timeToDanger, float specialParryDuration){
		// The threshold is specialParryDuration when positive, otherwise the caster's
		// parryDuration divided by 100. The caster must also be within the player's DangerRange.
		return timeToDanger < (specialParryDuration > 0 ? specialParryDuration : caster.parryDuration / 100) && Vector3.Distance(caster.transform.position, Main.player.Get2DPosition()) < Main.player.DangerRange() ? weight : -1;
	}
	public static float ParryScore(ActionUnit caster, float weight = 0.8f, float specialParryDuration = -1){
		return ParryScoreInternal(caster, weight, Main.player.TimeToDanger(), specialParryDuration);
	}
	public static float AdvancedParryScore(ActionUnit caster, float weight = 0.8f, float specialParryDuration = -1){
		return ParryScoreInternal(caster, weight, Main.player.AdvancedTimeToDanger(), specialParryDuration);
	}
	public static float AlwaysHoldAttackScore(ActionUnit caster, float weight, float ratio = 1.0f)
	{
		// The elapsed fraction of the max hold time, less a 0.02 s grace, must exceed 1 - ratio *
		// holdChargedRatio, so a smaller ratio requires a longer hold.
		return Mathf.Max(0, caster.PrimaryAction.GetTime(ActionStage.Type.Hold) - 0.02f) / caster.PrimaryAction.GetMaxTime(ActionStage.Type.Hold) > 1 - ratio * Action.holdChargedRatio ? weight : -1;
	}
	public static float HoldAttackScore(ActionUnit caster, float weight)
	{
		// The random check passes with probability equal to the constant raised to deltaTime,
		// which keeps the per-second chance independent of frame rate. Both entries have value 1,
		// so the score equals weight clamped to 0 to 1.
		return caster.PrimaryAction.CheckStageType(ActionStage.Type.Hold) && Random.value < Mathf.Pow(0.13079906f, Time.deltaTime) ? AIScore.Score(weight, new AIScoreEntry(1, AIConditionLibrary.WontBeParried(caster) ? 1 : 0), 
				new AIScoreEntry(1, 1)
			) : -1;
	}

	public static float HoldAttackScoreShorter(ActionUnit caster, float weight)
	{
		// The single entry has weight 0 when the player cannot parry, so Score returns 0.
		// Otherwise it returns weight, e.g. 0.5.
		return caster.PrimaryAction.CheckStageType(ActionStage.Type.Hold) && Random.value < Mathf.Pow(0.015929664f, Time.deltaTime) ? AIScore.Score(weight, new AIScoreEntry(1, Main.player.CanParry() ? 1 : 0)
			) : -1;
	}

	public static float MoveToPlayerScore(AIStatus status, float weight = 0.66f, float targetValue = 8){
		// The value is 0.25 * distance + 1 - targetValue/4, rising from 0 at targetValue - 4 to 1
		// at targetValue. With the defaults a distance of 6 gives 0.5 and a score of 0.33.
		return AIScore.Score(weight, 
			new AIScoreEntry(CurveLibrary.Linear(Vector3.Distance(status.caster.Get2DPosition(), Main.player.Get2DPosition()), 0.25f, 1-(targetValue/4)), 1));
	}
	public static float StayAtRangeScore(AIStatus status, float weight = 0.4f){
		// The value is 3 * (caster's time to danger minus the player's) + 0.1, clamped, then
		// multiplied by weight. E.g. a 0.1 difference gives 0.4 and a score of 0.16.
		return AIScore.Score(weight, 
			new AIScoreEntry(CurveLibrary.Linear(status.caster.TimeToDanger() - Main.player.TimeToDanger(), 3f, 0.1f), 1));
	}
}
