using UnityEngine;

public class PeachAI
{
    private static bool PlayerInChargedRange(ActionUnit caster)
    {
        float dist = Vector3.Distance(Main.player.Get2DPosition(), caster.Get2DPosition());
        bool notInRange = dist > Peach.AIPrimaryRange;
        notInRange &= dist < Peach.AIPrimaryChargedRange;
        return notInRange;
    }

    private static Command PrimaryCombo(ActionUnit caster)
    {
        if(caster.SecondaryAction.Ready())
        {
            return new Command(Command.Type.Secondary, Main.player.Get2DPosition());
        }
        else
        {
            return new Command(Command.Type.Primary, Vector3.zero);
        }
    }


    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (PeachAI.Type)type), 10f);
    }

    public static InputSource CreateAIHelper(ActionUnit caster, PeachAI.Type type)
    {
        // Peach
        Strategy attack = new Strategy
        (
            "Wait",
            caster,
            (status) => CommandLibrary.Wait(),
            (status) => ScoreLibrary.WaitScore(status, 0.433f, 0.1f, 0.033f)
        );
        Strategy attack2 = new Strategy
        (
            "Attack",
            () => CommandLibrary.Attack(caster),
            () => ScoreLibrary.AttackScore(caster, 0.5f, 0.125f),
            () => AIConditionLibrary.CanAttack(caster, Peach.AIPrimaryRange, Peach.primaryMoveDistance, -Peach.primaryMoveDistance),
            () => !caster.CanPrimaryCombo()
        );
        Strategy attack3 = (attack2 ^
        (
            () => ScoreLibrary.ConservativeAttackScore(caster, 0.5f)
        ));
        Strategy attack4 = (attack2 ^
        (
            () => CommandLibrary.LeadingAttack(caster, Peach.primaryChannelTime, false)
        ));
        Strategy attack5 = (attack2 ^
        (
            () => CommandLibrary.LeadingAttack(caster, Peach.primaryChannelTime, false)
        ));

        Strategy rushDown = new Strategy
        (
            "ChargeAttack",
            () => CommandLibrary.HoldAttack(caster),
            () => 0.66f,
            () => AIConditionLibrary.HoldingAttack(caster),
            () => PlayerInChargedRange(caster),
            () => AIConditionLibrary.TargetWithinSweep(caster, 10 * Mathf.Deg2Rad),
            () => AIConditionLibrary.HoldingIsCharging(caster)
        );

        Strategy parrier = new Strategy
        (
            "Parry",
            () => CommandLibrary.Parry(caster),
            () => ScoreLibrary.ParryScore(caster, 0.8f, -1f),
            () => AIConditionLibrary.CanParry(caster)
        );
        Strategy parrier2 = (parrier ^
        (
            () => ScoreLibrary.AdvancedParryScore(caster, 0.8f, -1f)
        ));

        Strategy bam = new Strategy
        (
            "Bam",
            caster,
            status => new Command(Command.Type.Secondary, Main.player.transform.position),
            status => 0.7f,
            status => AIConditionLibrary.CanSimpleSecondary(status),
            status => AIConditionLibrary.MaxDistance(caster, Peach.AISecondaryRange),
            status => !Main.player.IsInvulnerable()
        );

        Strategy thrower = new Strategy
        (
            "Throw",
            () => new Command(Command.Type.Secondary, Vector3.zero),
            () => 0.675f,
            () => caster.CanSecondaryCombo(),
            () => AIConditionLibrary.MaxDistance(caster, Peach.AIPrimaryChargedRange),
            () => AIConditionLibrary.TargetWithinSweep(caster, 12.5f * Mathf.Deg2Rad)
        );

        Strategy addressCharged = new Strategy
        (
            "SecondaryCharged",
            () => new Command(Command.Type.Secondary, Vector3.zero),
            () => 0.675f,
            () => caster.CanSecondaryChargedCombo(),
            () => AIConditionLibrary.MaxDistance(caster, Peach.AIPrimaryRange),
            () => AIConditionLibrary.TargetWithinSweep(caster, 90f * Mathf.Deg2Rad)
        );

        Strategy squelcher = new Strategy
        (
            "Flip",
            () => PrimaryCombo(caster),
            () => ScoreLibrary.AdvancedParryScore(caster, 0.9f, Peach.AIPrimaryComboLeadTime),
            () => AIConditionLibrary.CanPerformPrimaryCombo(caster),
            () => AIConditionLibrary.MaxDistance(caster, 9f),
            () => AIConditionLibrary.MinDistance(caster, 3f)
        );

        Strategy moveToPlayer = new Strategy("MoveToPlayer", caster, (status) => CommandLibrary.MoveToPlayer(status), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));
        Strategy stayAtRange = new Strategy("StayAtRange", caster, (status) => CommandLibrary.StayAtRange(status, 3.75f), (status) => ScoreLibrary.StayAtRangeScore(status, 0.4f));
        Strategy stayAtRange2 = new Strategy("StayAtRangeMain", caster, (status) => CommandLibrary.StayAtRange(status, 4f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));
        Strategy stayAtRange3 = new Strategy("StayAtRangeFurther", caster, (status) => CommandLibrary.StayAtRange(status, 6.5f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));

        switch(type)
        {
            default: return new Behavior
            (
                attack2,
                moveToPlayer,
                StrategyLibrary.AlwaysHoldAttack(caster)
            );
            case PeachAI.Type.Basic: return new Behavior
            (
                attack2,
                moveToPlayer,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackHalf(caster)
            );
            case PeachAI.Type.Charger: return new Behavior
            (
                attack4,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackThird(caster),
                rushDown,
                parrier
            );
            case PeachAI.Type.Thrower: return new Behavior
            (
                attack4,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackThird(caster),
                thrower
            );
            case PeachAI.Type.Banger: return new Behavior
            (
                attack4,
                stayAtRange,
                StrategyLibrary.HoldAttack(caster),
                bam
            );
            case PeachAI.Type.Knight: return new Behavior
            (
                attack5,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                rushDown,
                parrier2,
                addressCharged,
                bam
            );
            case PeachAI.Type.Hoplite: return new Behavior
            (
                attack5,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                thrower,
                parrier2,
                bam
            );
            case PeachAI.Type.Wrestler: return new Behavior
            (
                attack5,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                addressCharged,
                rushDown,
                squelcher,
                parrier2,
                attack
            );
            //Peach: Dead
            case PeachAI.Type.Dead: return new DummyInput();
        }
    }

    public enum Type
    {
        Dead,
        Training,
        Basic,
        Charger,
        Thrower,
        Banger,
        Knight,
        Hoplite,
        Wrestler
    }
}
