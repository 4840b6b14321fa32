/*
 * Builds named Strategy objects for holding attacks, each pairing an output, a score and a
 * predicate as lambdas that capture the caster. The variants start from HoldAttack and combine it
 * through the ^ and + operators with a different score, the no-charge hold command, or an extra
 * predicate.
 */
using UnityEngine;

public class StrategyLibrary {
	public static Strategy HoldAttack(ActionUnit caster) {
		return new Strategy("HoldAttack", new Strategy.NoStatusOutput(() => {
			return CommandLibrary.HoldAttack(caster);
		}), new Strategy.NoStatusScore(() => {
			return ScoreLibrary.HoldAttackScore(caster, 1);
		}), new Strategy.NoStatusPredicate(()=>{
			return AIConditionLibrary.HoldingAttack(caster);
		}));
	}
	public static Strategy AlwaysHoldAttack(ActionUnit caster)
	{
		// The three Always variants differ only in the ratio passed to AlwaysHoldAttackScore:
		// 0.99, 0.75 and 0.5.
		return HoldAttack(caster) ^ new Strategy.NoStatusScore(() => {
			return ScoreLibrary.AlwaysHoldAttackScore(caster, 0.5f, 0.99f);
		}) ^ new Strategy.NoStatusOutput(()=>{
			return CommandLibrary.HoldAttackNoCharge(caster);
		});
	}
	public static Strategy AlwaysHoldAttackHalf(ActionUnit caster)
	{
		return HoldAttack(caster) ^ new Strategy.NoStatusScore(() => {
			return ScoreLibrary.AlwaysHoldAttackScore(caster, 0.5f, 0.75f);
		}) ^ new Strategy.NoStatusOutput(()=>{
			return CommandLibrary.HoldAttackNoCharge(caster);
		});
	}
	public static Strategy AlwaysHoldAttackThird(ActionUnit caster)
	{
		return HoldAttack(caster) ^ new Strategy.NoStatusScore(() => {
			return ScoreLibrary.AlwaysHoldAttackScore(caster, 0.5f, 0.5f);
		}) ^ new Strategy.NoStatusOutput(()=>{
			return CommandLibrary.HoldAttackNoCharge(caster);
		});
	}

	public static Strategy HoldAttackShorter(ActionUnit caster)
	{
		// The added predicate requires more than 0.02 s already held.
		return (HoldAttack(caster) ^ new Strategy.NoStatusScore(() => {
			return ScoreLibrary.HoldAttackScoreShorter(caster, 0.5f);
		})) + new Strategy.NoStatusPredicate(() => 
			caster.PrimaryAction.GetTime(ActionStage.Type.Hold) > 0.02f
		);
	}
}
