using System;
using UnityEngine;

public class AppleAI
{
    public enum Type
    {
        Dead,
        Training,
        Basic,
        Holder,
        Aggressive,
        Parry,
        Beast,
        Followup,
        Duelist
    }

    private static Command DefensiveSecondary(Unit caster)
    {
        bool outOfRange = false;
        Vector3 output = TargetLibrary.TryDirections(caster, TargetLibrary.TargetAwayFromPlayer(caster, 0.1f), 5, Apple.secondaryTravelDistance, out outOfRange);
        return new Command(Command.Type.Secondary, output);
    }

    private static Command FakeoutSecondary(Unit caster)
    {
        bool outOfRange = false;
        Vector3 output = TargetLibrary.TryDirections(caster, TargetLibrary.TargetSecondaryForBackstab(caster, 2f), 5, Apple.secondaryTravelDistance, out outOfRange);
        return new Command(Command.Type.Secondary, output);
    }

    private static Command AggressiveSecondary(ActionUnit caster)
    {
        if (!caster.SecondaryAction.Ready())
        {
            return new Command(Command.Type.Primary, Main.player.Get2DPosition());
        }
        return new Command(Command.Type.Secondary, Main.player.Get2DPosition());
    }

    private static Command FollowupSecondary(ActionUnit caster)
    {
        float predictionTime = Apple.secondaryMoveTime + Apple.primaryComboAttackTime * 2f;
        if (!AIConditionLibrary.CanReachPlayer(caster, Apple.secondaryTravelDistance + 3f, predictionTime, true, false))
        {
            return CommandLibrary.MoveToPlayer(caster);
        }
        if (!caster.SecondaryAction.Ready())
        {
            return new Command(Command.Type.Primary, Main.player.Get2DPosition());
        }
        return new Command(Command.Type.Secondary, Main.player.Get2DPosition() + Main.player.GetExpectedTravel(predictionTime));
    }

    private static Command SecondaryCombo(ActionUnit caster)
    {
        return new Command(Command.Type.Secondary, Main.player.Get2DPosition());
    }

    private static bool SecondaryComboCondition(ActionUnit caster)
    {
        return caster.CanSecondaryCombo() && caster.PrimaryAction.CheckStageType(ActionStage.Type.Cooldown);
    }

    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (Type)type), 10f);
    }

    public static InputSource CreateAIHelper(ActionUnit caster, Type type)
    {
        Strategy strategy = new Strategy("Attack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, 5f, Apple.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        Strategy otherStrategy2 = strategy ^ (() => ScoreLibrary.ConservativeAttackScore(caster));
        Strategy otherStrategy3 = strategy ^ (() => CommandLibrary.LeadingAttack(caster, Apple.primaryChannelTime));
        Strategy otherStrategy4 = new Strategy("Parry", () => CommandLibrary.Parry(caster), () => ScoreLibrary.ParryScore(caster), () => AIConditionLibrary.CanParry(caster));
        Strategy otherStrategy5 = otherStrategy4 ^ (() => ScoreLibrary.AdvancedParryScore(caster));
        Strategy otherStrategy6 = new Strategy("RollAway", () => DefensiveSecondary(caster), () => ScoreLibrary.AvoidDangerScore(caster), () => AIConditionLibrary.CanSimpleSecondary(caster));
        Strategy otherStrategy7 = new Strategy("AdvancedRollAway", () => DefensiveSecondary(caster), () => ScoreLibrary.AdvancedAvoidDangerScore(caster), () => caster.SecondaryAction.Ready(), () => !caster.CanSecondaryCombo() && !caster.CanSecondaryChargedCombo());
        Strategy otherStrategy8 = new Strategy("AggressiveRollCombo", () => AggressiveSecondary(caster), () => 0.7f, () => AIConditionLibrary.CanPerformPrimaryCombo(caster), () => !caster.CanSecondaryCombo(), () => AIConditionLibrary.CanReachPlayer(caster, Apple.secondaryTravelDistance + 3f, 0f, true, true), () => AIConditionLibrary.MinDistance(caster, 5f));
        Strategy otherStrategy9 = new Strategy("FakeoutRoll", () => FakeoutSecondary(caster), () => ScoreLibrary.AdvancedAvoidDangerScore(caster, 0.75f, 5f), () => caster.SecondaryAction.Ready());
        Strategy otherStrategy10 = new Strategy("Followup", () => FollowupSecondary(caster), () => 0.7f, () => AIConditionLibrary.CanPerformPrimaryCombo(caster), () => !caster.CanSecondaryCombo(), () => Main.player.Stunned());
        Strategy otherStrategy11 = new Strategy("SecondaryCombo", () => SecondaryCombo(caster), () => 0.65f, () => SecondaryComboCondition(caster), () => AIConditionLibrary.TargetWithinSweep(caster, (float)Math.PI / 18f));
        Strategy strategy2 = new Strategy("MoveToPlayer", caster, (AIStatus status) => CommandLibrary.MoveToPlayer(status), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy otherStrategy12 = new Strategy("StayAtRange", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 5f), (AIStatus status) => ScoreLibrary.StayAtRangeScore(status));
        Strategy otherStrategy13 = new Strategy("StayAtRangeMain", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 4f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy otherStrategy14 = new Strategy("StayAtRangeFurther", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 6f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        switch (type)
        {
            case Type.Dead:
                return new DummyInput();
            default:
                return new Behavior(strategy, strategy2, StrategyLibrary.AlwaysHoldAttack(caster));
            case Type.Basic:
                return new Behavior(strategy, strategy2, otherStrategy12, StrategyLibrary.AlwaysHoldAttackHalf(caster));
            case Type.Holder:
                return new Behavior(strategy, StrategyLibrary.HoldAttack(caster), otherStrategy13, otherStrategy6);
            case Type.Aggressive:
                return new Behavior(otherStrategy3, strategy2, otherStrategy8, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Parry:
                return new Behavior(otherStrategy2, strategy2, otherStrategy12, otherStrategy4, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Beast:
                return new Behavior(otherStrategy3, StrategyLibrary.HoldAttackShorter(caster), strategy2, otherStrategy8, otherStrategy4, otherStrategy11);
            case Type.Followup:
                return new Behavior(otherStrategy3, StrategyLibrary.HoldAttackShorter(caster), otherStrategy14, otherStrategy7, otherStrategy5, otherStrategy10);
            case Type.Duelist:
                return new Behavior(otherStrategy3, StrategyLibrary.HoldAttackShorter(caster), strategy2, otherStrategy12, otherStrategy9, otherStrategy5, otherStrategy11);
        }
    }
}
