/*
 * Builds the Blueberry enemy's input source the same way: a set of Strategy objects chosen per
 * Type goes into a Behavior, Dead gets a DummyInput, and CreateAI eases the result with 10f.
 * Several strategies concern potatoes: meditating while the caster's potatoes list holds fewer
 * than three, summoning by secondary combo, moving behind the last spawned unit, and attacking
 * toward the player once that unit exists. Variants come from + (extra predicates) and ^ (swapped
 * command) on copies, so base strategies stay intact.
 */
using System;
using UnityEngine;

public class BlueberryAI
{
    /// <summary>
    /// CreateAI casts an int to this enum, so member order maps 0 to Dead through 8 to Sniper.
    /// Training and unmatched values take the default branch.
    /// </summary>
    public enum Type
    {
        Dead,
        Training,
        Basic,
        Farmer,
        Kicker,
        Teleporter,
        Aggressive,
        Balanced,
        Sniper
    }

    private static Command PotatoMovementCommand(AIStatus status)
    {
        // The caster is cast to Blueberry. The bool test on the unit skips the move when nothing
        // has been spawned.
        Unit lastSpawnedUnit = ((Blueberry)status.caster).potatoSpawnComponent.GetLastSpawnedUnit();
        if (lastSpawnedUnit)
        {
            // The goal lies 2 units past the spawned unit, on the side away from the player, and
            // is fed through the agent's pathing. With the player at (0,0) and the unit at (3,0):
            // (3,0) + (1,0)*2 = (5,0).
            return new Command(Command.Type.Movement, status.agent.GetPathingMovement(lastSpawnedUnit.Get2DPosition() + (lastSpawnedUnit.Get2DPosition() - Main.player.Get2DPosition()).normalized * 2f));
        }
        // With no spawned unit, this returns a zero movement command.
        return new Command(Command.Type.Movement, Vector3.zero);
    }

    private static Command AttackPotatoCommand(ActionUnit caster)
    {
        return new Command(Command.Type.Primary, Main.player.Get2DPosition());
    }

    private static Command RangedSummonPotatoCommand(ActionUnit caster)
    {
        // While the primary is neither ready nor channeling, the command switches to the secondary
        // with no target.
        if (!caster.PrimaryAction.ReadyOrChannel())
        {
            return new Command(Command.Type.Secondary, Vector3.zero);
        }
        return new Command(Command.Type.Primary, Main.player.Get2DPosition());
    }

    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (Type)type), 10f);
    }

    public static InputSource CreateAIHelper(ActionUnit caster, Type type)
    {
        Strategy attack = new Strategy("Attack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, Blueberry.AIPrimaryRange, Blueberry.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        // The range widens to the secondary combo range while the secondary is ready; otherwise
        // the primary range applies.
        Strategy potatoAttack = new Strategy("PotatoAttack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, caster.SecondaryAction.Ready() ? Blueberry.AISecondaryComboRange : Blueberry.AIPrimaryRange, Blueberry.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        Strategy leadingAttack = attack ^ (() => CommandLibrary.LeadingAttack(caster, Blueberry.primaryChannelTime));
        Strategy leadingPotatoAttack = potatoAttack ^ (() => CommandLibrary.LeadingAttack(caster, Blueberry.primaryChannelTime));
        Strategy moveToPlayer = new Strategy("MoveToPlayer", caster, (AIStatus status) => CommandLibrary.MoveToPlayer(status), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        // Unlike the plain range strategies, this one also requires the primary not to be ready.
        Strategy stayAtRange = new Strategy("StayAtRange", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 5f), (AIStatus status) => ScoreLibrary.StayAtRangeScore(status), (AIStatus status) => !caster.PrimaryAction.Ready());
        Strategy stayAtRangeFurther = new Strategy("StayAtRangeFurther", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 7f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy meditate = new Strategy("Meditate", () => new Command(Command.Type.Secondary, Main.player.Get2DPosition()), () => 0.6f, () => AIConditionLibrary.CanSimpleSecondary(caster));
        // Because + returns copies, meditate keeps only CanSimpleSecondary. meditateAtDistance
        // adds a minimum distance of 5, and meditateForPotatoes adds "fewer than three potatoes"
        // on top of both.
        Strategy meditateAtDistance = meditate + (() => AIConditionLibrary.MinDistance(caster, 5f));
        Strategy meditateForPotatoes = meditateAtDistance + (() => ((Blueberry)caster).potatoes.Count < 3);
        // 40 degrees is converted to radians for the sweep check.
        Strategy potato = new Strategy("Potato", () => new Command(Command.Type.Secondary, Main.player.Get2DPosition()), () => 0.9f, () => caster.CanSecondaryCombo(), () => AIConditionLibrary.MaxDistance(caster, Blueberry.AISecondaryComboRange), () => AIConditionLibrary.TargetWithinSweep(caster, 40f * Mathf.Deg2Rad));
        // Needs at least three potatoes, the complement of meditateForPotatoes. It also needs a
        // clear primary travel path over AIRangedPotatoMoveDist.
        Strategy rangedPotato = new Strategy("RangedPotato", () => RangedSummonPotatoCommand(caster), () => 0.9f, () => AIConditionLibrary.CanPerformSecondaryCombo(caster), () => ((Blueberry)caster).potatoes.Count >= 3, () => AIConditionLibrary.CheckPrimaryTravelPath(caster, ((Blueberry)caster).AIRangedPotatoMoveDist()));
        // A status-form strategy built from the method group. Its predicate tests lastSpawnedUnit
        // as a bool, much as PotatoMovementCommand does, so it scores -1 while that is unset.
        Strategy potatoMovement = new Strategy("PotatoMovement", caster, PotatoMovementCommand, (AIStatus status) => 0.85f, (AIStatus status) => ((Blueberry)caster).potatoSpawnComponent.lastSpawnedUnit);
        Strategy attackPotato = new Strategy("AttackPotato", () => AttackPotatoCommand(caster), () => 0.9f, () => caster.PrimaryAction.ReadyOrChannel(), () => ((Blueberry)caster).potatoSpawnComponent.lastSpawnedUnit);
        // Fires a primary while an attack is held and charging. The player must be at least the
        // primary range minus travel distance away, and within a PI/9 (20 degree) sweep.
        Strategy flip = new Strategy("Flip", () => new Command(Command.Type.Primary, Main.player.Get2DPosition()), () => 0.8f, () => AIConditionLibrary.HoldingAttack(caster), () => AIConditionLibrary.HoldingIsCharging(caster), () => AIConditionLibrary.MinDistance(caster, Blueberry.AIPrimaryRange - Blueberry.primaryTravelDistance), () => AIConditionLibrary.TargetWithinSweep(caster, Mathf.PI / 9f));
        Strategy kick = new Strategy("Kick", () => new Command(Command.Type.Secondary, Vector3.zero), () => 0.8f, () => caster.CanSecondaryChargedCombo());
        // Limited to a 2-unit band just inside the primary combo range, within a 20 degree sweep.
        Strategy teleport = new Strategy("Teleport", () => new Command(Command.Type.Primary, Vector3.zero), () => 0.8f, () => caster.CanPrimaryCombo(), () => AIConditionLibrary.MinDistance(caster, Blueberry.AIPrimaryComboRange - 2f), () => AIConditionLibrary.MaxDistance(caster, Blueberry.AIPrimaryComboRange), () => AIConditionLibrary.TargetWithinSweep(caster, Mathf.PI / 9f));
        // As in the Apple builder, default applies only when no case matches.
        switch (type)
        {
            case Type.Dead:
                return new DummyInput();
            default:
                return new Behavior(attack, moveToPlayer, StrategyLibrary.AlwaysHoldAttack(caster));
            case Type.Basic:
                return new Behavior(attack, moveToPlayer, stayAtRange, StrategyLibrary.AlwaysHoldAttackHalf(caster));
            case Type.Farmer:
                return new Behavior(potatoAttack, moveToPlayer, stayAtRange, meditateForPotatoes, potato, potatoMovement, attackPotato, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Kicker:
                return new Behavior(attack, moveToPlayer, stayAtRange, meditateForPotatoes, flip, kick, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Teleporter:
                return new Behavior(attack, moveToPlayer, stayAtRange, meditateAtDistance, teleport, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Aggressive:
                return new Behavior(leadingAttack, moveToPlayer, meditate, flip, kick, teleport);
            case Type.Balanced:
                return new Behavior(leadingPotatoAttack, moveToPlayer, stayAtRange, meditateForPotatoes, flip, kick, potato, potatoMovement, attackPotato);
            case Type.Sniper:
                return new Behavior(leadingAttack, stayAtRangeFurther, meditateForPotatoes, teleport, rangedPotato, potatoMovement, attackPotato, flip, kick);
        }
    }
}
