using System;
using UnityEngine;

public class BlueberryAI
{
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
        Unit lastSpawnedUnit = ((Blueberry)status.caster).potatoSpawnComponent.GetLastSpawnedUnit();
        if ((bool)lastSpawnedUnit)
        {
            return new Command(Command.Type.Movement, status.agent.GetPathingMovement(lastSpawnedUnit.Get2DPosition() + (lastSpawnedUnit.Get2DPosition() - Main.player.Get2DPosition()).normalized * 2f));
        }
        return new Command(Command.Type.Movement, Vector3.zero);
    }

    private static Command AttackPotatoCommand(ActionUnit caster)
    {
        return new Command(Command.Type.Primary, Main.player.Get2DPosition());
    }

    private static Command RangedSummonPotatoCommand(ActionUnit caster)
    {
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
        Strategy strategy = new Strategy("Attack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, Blueberry.AIPrimaryRange, Blueberry.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        Strategy otherStrategy2 = new Strategy("PotatoAttack", () => CommandLibrary.Attack(caster), () => ScoreLibrary.AttackScore(caster), () => AIConditionLibrary.CanAttack(caster, caster.SecondaryAction.Ready() ? Blueberry.AISecondaryComboRange : Blueberry.AIPrimaryRange, Blueberry.primaryTravelDistance), () => !caster.CanPrimaryCombo());
        Strategy otherStrategy4 = strategy ^ (() => CommandLibrary.LeadingAttack(caster, Blueberry.primaryChannelTime));
        Strategy otherStrategy5 = otherStrategy2 ^ (() => CommandLibrary.LeadingAttack(caster, Blueberry.primaryChannelTime));
        Strategy otherStrategy6 = new Strategy("MoveToPlayer", caster, (AIStatus status) => CommandLibrary.MoveToPlayer(status), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy otherStrategy7 = new Strategy("StayAtRange", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 5f), (AIStatus status) => ScoreLibrary.StayAtRangeScore(status), (AIStatus status) => !caster.PrimaryAction.Ready());
        Strategy otherStrategy8 = new Strategy("StayAtRangeFurther", caster, (AIStatus status) => CommandLibrary.StayAtRange(status, 7f), (AIStatus status) => ScoreLibrary.MoveToPlayerScore(status));
        Strategy otherStrategy9 = new Strategy("Meditate", () => new Command(Command.Type.Secondary, Main.player.Get2DPosition()), () => 0.6f, () => AIConditionLibrary.CanSimpleSecondary(caster));
        Strategy otherStrategy10 = otherStrategy9 + (() => AIConditionLibrary.MinDistance(caster, 5f));
        Strategy otherStrategy11 = otherStrategy10 + (() => ((Blueberry)caster).potatoes.Count < 3);
        Strategy otherStrategy12 = new Strategy("Potato", () => new Command(Command.Type.Secondary, Main.player.Get2DPosition()), () => 0.9f, () => caster.CanSecondaryCombo(), () => AIConditionLibrary.MaxDistance(caster, Blueberry.AISecondaryComboRange), () => AIConditionLibrary.TargetWithinSweep(caster, 40f * ((float)Math.PI / 180f)));
        Strategy otherStrategy13 = new Strategy("RangedPotato", () => RangedSummonPotatoCommand(caster), () => 0.9f, () => AIConditionLibrary.CanPerformSecondaryCombo(caster), () => ((Blueberry)caster).potatoes.Count >= 3, () => AIConditionLibrary.CheckPrimaryTravelPath(caster, ((Blueberry)caster).AIRangedPotatoMoveDist()));
        Strategy otherStrategy14 = new Strategy("PotatoMovement", caster, PotatoMovementCommand, (AIStatus status) => 0.85f, (AIStatus status) => (bool)((Blueberry)caster).potatoSpawnComponent.lastSpawnedUnit);
        Strategy otherStrategy15 = new Strategy("AttackPotato", () => AttackPotatoCommand(caster), () => 0.9f, () => caster.PrimaryAction.ReadyOrChannel(), () => (bool)((Blueberry)caster).potatoSpawnComponent.lastSpawnedUnit);
        Strategy otherStrategy16 = new Strategy("Flip", () => new Command(Command.Type.Primary, Main.player.Get2DPosition()), () => 0.8f, () => AIConditionLibrary.HoldingAttack(caster), () => AIConditionLibrary.HoldingIsCharging(caster), () => AIConditionLibrary.MinDistance(caster, Blueberry.AIPrimaryRange - Blueberry.primaryTravelDistance), () => AIConditionLibrary.TargetWithinSweep(caster, (float)Math.PI / 9f));
        Strategy otherStrategy17 = new Strategy("Kick", () => new Command(Command.Type.Secondary, Vector3.zero), () => 0.8f, () => caster.CanSecondaryChargedCombo());
        Strategy otherStrategy18 = new Strategy("Teleport", () => new Command(Command.Type.Primary, Vector3.zero), () => 0.8f, () => caster.CanPrimaryCombo(), () => AIConditionLibrary.MinDistance(caster, Blueberry.AIPrimaryComboRange - 2f), () => AIConditionLibrary.MaxDistance(caster, Blueberry.AIPrimaryComboRange), () => AIConditionLibrary.TargetWithinSweep(caster, (float)Math.PI / 9f));
        switch (type)
        {
            case Type.Dead:
                return new DummyInput();
            default:
                return new Behavior(strategy, otherStrategy6, StrategyLibrary.AlwaysHoldAttack(caster));
            case Type.Basic:
                return new Behavior(strategy, otherStrategy6, otherStrategy7, StrategyLibrary.AlwaysHoldAttackHalf(caster));
            case Type.Farmer:
                return new Behavior(otherStrategy2, otherStrategy6, otherStrategy7, otherStrategy11, otherStrategy12, otherStrategy14, otherStrategy15, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Kicker:
                return new Behavior(strategy, otherStrategy6, otherStrategy7, otherStrategy11, otherStrategy16, otherStrategy17, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Teleporter:
                return new Behavior(strategy, otherStrategy6, otherStrategy7, otherStrategy10, otherStrategy18, StrategyLibrary.AlwaysHoldAttackThird(caster));
            case Type.Aggressive:
                return new Behavior(otherStrategy4, otherStrategy6, otherStrategy9, otherStrategy16, otherStrategy17, otherStrategy18);
            case Type.Balanced:
                return new Behavior(otherStrategy5, otherStrategy6, otherStrategy7, otherStrategy11, otherStrategy16, otherStrategy17, otherStrategy12, otherStrategy14, otherStrategy15);
            case Type.Sniper:
                return new Behavior(otherStrategy4, otherStrategy8, otherStrategy11, otherStrategy18, otherStrategy13, otherStrategy14, otherStrategy15, otherStrategy16, otherStrategy17);
        }
    }
}
