/*
 * Builds the Apple enemy's input source. For each Type it wraps a chosen set of Strategy objects
 * in a Behavior, or returns a DummyInput for Dead, and CreateAI then eases the result.
 * CreateAIHelper creates every strategy on each call; each lambda captures the caster and reads
 * Apple tuning values and the global player. The per-type switch picks which strategies take part.
 * The private helpers produce the secondary (roll) commands that several strategies output.
 */
using System;
using UnityEngine;

public class AppleAI
{
    /// <summary>
    /// CreateAI casts a plain int to this enum, so member order fixes the mapping: 0 is Dead, 1 is
    /// Training, and so on up to 8 for Duelist.
    /// </summary>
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
        // Starts from a point away from the player, with 0.1f passed through. TryDirections then
        // settles the roll target, given 5 and the roll travel distance; its out value is
        // discarded.
        return new Command(Command.Type.Secondary, TargetLibrary.TryDirections(caster, TargetLibrary.TargetAwayFromPlayer(caster, 0.1f), 5, Apple.secondaryTravelDistance, out _));
    }

    private static Command FakeoutSecondary(Unit caster)
    {
        // Same as DefensiveSecondary, except that the starting target comes from
        // TargetSecondaryForBackstab with 2f.
        return new Command(Command.Type.Secondary, TargetLibrary.TryDirections(caster, TargetLibrary.TargetSecondaryForBackstab(caster, 2f), 5, Apple.secondaryTravelDistance, out _));
    }

    private static Command AggressiveSecondary(ActionUnit caster)
    {
        // While the roll is not ready, this falls back to a primary attack at the player, so the
        // strategy still issues an action.
        if (!caster.SecondaryAction.Ready())
        {
            return new Command(Command.Type.Primary, Main.player.Get2DPosition());
        }
        return new Command(Command.Type.Secondary, Main.player.Get2DPosition());
    }

    private static Command FollowupSecondary(ActionUnit caster)
    {
        // The lead time covers the roll plus two combo attacks. The roll is aimed where the
        // player's expected travel over that time places them.
        float predictionTime = Apple.secondaryMoveTime + Apple.primaryComboAttackTime * 2f;
        // If the player is out of reach within the roll distance plus 3, the unit walks toward the
        // player instead of rolling.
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
        // True only while a secondary combo is open and the primary action is in its cooldown
        // stage.
        return caster.CanSecondaryCombo() && caster.PrimaryAction.CheckStageType(ActionStage.Type.Cooldown);
    }

    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        // Any int without a matching case, Training included, lands in the default branch, since
        // the enum cast does not throw. The result is eased with 10f.
        return new EasedInputSource(CreateAIHelper(caster, (Type)type), 10f);
    }

    public static InputSource CreateAIHelper(ActionUnit caster, Type type)
    {
        // No-status strategies take a command, a score, then predicates. Attack scores -1 unless
        // CanAttack passes with range 5 and no primary combo is available.
        Strategy attack = new Strategy("Attack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, 5f, Apple.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        // These ^ derivatives keep the attack name and predicates and swap only the score or the
        // command.
        Strategy conservativeAttack = attack ^ (() => ScoreLibrary.ConservativeAttackScore(caster));
        Strategy leadingAttack = attack ^ (() => CommandLibrary.LeadingAttack(caster, Apple.primaryChannelTime));
        Strategy parry = new Strategy("Parry", () => CommandLibrary.Parry(caster), () => ScoreLibrary.ParryScore(caster), () => AIConditionLibrary.CanParry(caster));
        Strategy advancedParry = parry ^ (() => ScoreLibrary.AdvancedParryScore(caster));
        Strategy rollAway = new Strategy("RollAway", () => DefensiveSecondary(caster), () => ScoreLibrary.AvoidDangerScore(caster), () => AIConditionLibrary.CanSimpleSecondary(caster));
        // Unlike rollAway, this needs only the secondary to be ready and no secondary or charged
        // combo pending.
        Strategy advancedRollAway = new Strategy("AdvancedRollAway", () => DefensiveSecondary(caster), () => ScoreLibrary.AdvancedAvoidDangerScore(caster), () => caster.SecondaryAction.Ready(), () => !caster.CanSecondaryCombo() && !caster.CanSecondaryChargedCombo());
        // Fixed score of 0.7 while all of these hold: a primary combo is possible, no secondary
        // combo is open, the player is reachable within roll distance plus 3, and the player is at
        // least distance 5 away.
        Strategy aggressiveRollCombo = new Strategy("AggressiveRollCombo", () => AggressiveSecondary(caster), () => 0.7f, () => AIConditionLibrary.CanPerformPrimaryCombo(caster), () => !caster.CanSecondaryCombo(), () => AIConditionLibrary.CanReachPlayer(caster, Apple.secondaryTravelDistance + 3f, 0f, true, true), () => AIConditionLibrary.MinDistance(caster, 5f));
        Strategy fakeoutRoll = new Strategy("FakeoutRoll", () => FakeoutSecondary(caster), () => ScoreLibrary.AdvancedAvoidDangerScore(caster, 0.75f, 5f), () => caster.SecondaryAction.Ready());
        Strategy followup = new Strategy("Followup", () => FollowupSecondary(caster), () => 0.7f, () => AIConditionLibrary.CanPerformPrimaryCombo(caster), () => !caster.CanSecondaryCombo(), () => Main.player.Stunned());
        // PI/18 is a 10 degree sweep.
        Strategy secondaryCombo = new Strategy("SecondaryCombo", () => SecondaryCombo(caster), () => 0.65f, () => SecondaryComboCondition(caster), () => AIConditionLibrary.TargetWithinSweep(caster, Mathf.PI / 18f));
        // Status-form strategies: caster is passed as the AIStatus that the command and score
        // delegates receive.
        Strategy moveToPlayer = new Strategy("MoveToPlayer", caster, (AIStatus status) => CommandLibrary.MoveToPlayer(status), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy stayAtRange = new Strategy("StayAtRange", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 5f), (AIStatus status) => ScoreLibrary.StayAtRangeScore(status));
        Strategy stayAtRangeMain = new Strategy("StayAtRangeMain", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 4f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy stayAtRangeFurther = new Strategy("StayAtRangeFurther", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 6f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        // The default branch sits among the cases, but C# takes it only when no case matches, so
        // branch order does not matter.
        switch (type)
        {
            case Type.Dead:
                return new DummyInput();
            default:
                return new Behavior(attack, moveToPlayer, StrategyLibrary.AlwaysHoldAttack(caster));
            case Type.Basic:
                return new Behavior(attack, moveToPlayer, stayAtRange, StrategyLibrary.AlwaysHoldAttackHalf(caster));
            case Type.Holder:
                return new Behavior(attack, StrategyLibrary.HoldAttack(caster), stayAtRangeMain, rollAway);
            case Type.Aggressive:
                return new Behavior(leadingAttack, moveToPlayer, aggressiveRollCombo, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Parry:
                return new Behavior(conservativeAttack, moveToPlayer, stayAtRange, parry, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Beast:
                return new Behavior(leadingAttack, StrategyLibrary.HoldAttackShorter(caster), moveToPlayer, aggressiveRollCombo, parry, secondaryCombo);
            case Type.Followup:
                return new Behavior(leadingAttack, StrategyLibrary.HoldAttackShorter(caster), stayAtRangeFurther, advancedRollAway, advancedParry, followup);
            case Type.Duelist:
                return new Behavior(leadingAttack, StrategyLibrary.HoldAttackShorter(caster), moveToPlayer, stayAtRange, fakeoutRoll, advancedParry, secondaryCombo);
        }
    }
}
