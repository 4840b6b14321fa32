/*
 * Builds the input source that drives a Peach-type enemy. CreateAI turns an integer into a
 * PeachAI.Type. CreateAIHelper then builds named Strategy objects from lambdas that capture the
 * caster and read the global Main.player, and a switch picks which of them go into the returned
 * Behavior. None of these lambdas is invoked in this file, so each evaluation reads positions,
 * cooldowns and action state as they are at that moment. Two private helpers supply a range test
 * and a combo command used inside the lambdas.
 */
using UnityEngine;

public class PeachAI
{
    /// <summary>
    /// True only when the player's 2D distance lies strictly between Peach.AIPrimaryRange and
    /// Peach.AIPrimaryChargedRange. Both ends are exclusive, so a player exactly on either bound
    /// fails. If the charged range is not larger than the primary range, the result is always
    /// false.
    /// </summary>
    private static bool PlayerInChargedRange(ActionUnit caster)
    {
        float dist = Vector3.Distance(Main.player.Get2DPosition(), caster.Get2DPosition());
        bool inChargedRange = dist > Peach.AIPrimaryRange;
        inChargedRange &= dist < Peach.AIPrimaryChargedRange;
        return inChargedRange;
    }

    /// <summary>
    /// Picks the combo follow-up. When the secondary action is ready, it fires the secondary at the
    /// player's current 2D position. Otherwise it issues a primary command with a zero vector as
    /// its target.
    /// </summary>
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


    /// <summary>
    /// Casts the raw integer straight to PeachAI.Type without a range check. Training has no case
    /// of its own, and neither has any value outside 0 to 8, so both land in the switch default.
    /// The built source is wrapped in an EasedInputSource with 10f.
    /// </summary>
    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (PeachAI.Type)type), 10f);
    }

    /// <summary>
    /// Builds every strategy first and then picks one set per type. Strategies not named in the
    /// chosen case are built but not placed in the returned Behavior.
    /// </summary>
    public static InputSource CreateAIHelper(ActionUnit caster, PeachAI.Type type)
    {
        // Peach
        Strategy wait = new Strategy
        (
            "Wait",
            caster,
            (status) => CommandLibrary.Wait(),
            (status) => ScoreLibrary.WaitScore(status, 0.433f, 0.1f, 0.033f)
        );
        // Attack is disabled whenever caster.CanPrimaryCombo() returns true.
        // Peach.primaryMoveDistance is passed twice, once positive and once negated.
        Strategy attack = new Strategy
        (
            "Attack",
            () => CommandLibrary.Attack(caster),
            () => ScoreLibrary.AttackScore(caster, 0.5f, 0.125f),
            () => AIConditionLibrary.CanAttack(caster, Peach.AIPrimaryRange, Peach.primaryMoveDistance, -Peach.primaryMoveDistance),
            () => !caster.CanPrimaryCombo()
        );
        // The ^ operator combines attack with a single lambda: here a score function, and in the
        // two strategies below a command function from CommandLibrary.LeadingAttack with
        // Peach.primaryChannelTime.
        Strategy conservativeAttack = (attack ^
        (
            () => ScoreLibrary.ConservativeAttackScore(caster, 0.5f)
        ));
        Strategy leadingAttack = (attack ^
        (
            () => CommandLibrary.LeadingAttack(caster, Peach.primaryChannelTime, false)
        ));
        Strategy leadingAttack2 = (attack ^
        (
            () => CommandLibrary.LeadingAttack(caster, Peach.primaryChannelTime, false)
        ));

        // Scores a constant 0.66, but only while the attack is already held, the player is
        // strictly inside the band from PlayerInChargedRange, the hold is charging, and the player
        // is within a 10-degree sweep. 10 * Mathf.Deg2Rad converts that to about 0.175 radians.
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

        Strategy parry = new Strategy
        (
            "Parry",
            () => CommandLibrary.Parry(caster),
            () => ScoreLibrary.ParryScore(caster, 0.8f, -1f),
            () => AIConditionLibrary.CanParry(caster)
        );
        Strategy advancedParry = (parry ^
        (
            () => ScoreLibrary.AdvancedParryScore(caster, 0.8f, -1f)
        ));

        // Bam aims the secondary at the player's full transform position rather than the 2D
        // position used elsewhere. It is excluded while the player is invulnerable or beyond
        // Peach.AISecondaryRange.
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

        // Throw and SecondaryCharged issue the same zero-vector secondary at the same 0.675 score.
        // They differ in the combo state they need, the distance cap (charged range versus primary
        // range) and the sweep, 12.5 versus 90 degrees.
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

        // Flip reuses the advanced parry score with weight 0.9 and Peach.AIPrimaryComboLeadTime.
        // It applies only while the player is at least 3 and at most 9 units away.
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
        // stayAtRange holds 3.75 units and is the only positioner scored by StayAtRangeScore. The
        // Main and Further variants keep 4 and 6.5 units but use MoveToPlayerScore.
        Strategy stayAtRange = new Strategy("StayAtRange", caster, (status) => CommandLibrary.StayAtRange(status, 3.75f), (status) => ScoreLibrary.StayAtRangeScore(status, 0.4f));
        Strategy stayAtRangeMain = new Strategy("StayAtRangeMain", caster, (status) => CommandLibrary.StayAtRange(status, 4f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));
        Strategy stayAtRangeFurther = new Strategy("StayAtRangeFurther", caster, (status) => CommandLibrary.StayAtRange(status, 6.5f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));

        switch(type)
        {
            // Training and any out-of-range cast reach this default: plain attack, approach and
            // always-hold.
            default: return new Behavior
            (
                attack,
                moveToPlayer,
                StrategyLibrary.AlwaysHoldAttack(caster)
            );
            case PeachAI.Type.Basic: return new Behavior
            (
                attack,
                moveToPlayer,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackHalf(caster)
            );
            case PeachAI.Type.Charger: return new Behavior
            (
                leadingAttack,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackThird(caster),
                rushDown,
                parry
            );
            case PeachAI.Type.Thrower: return new Behavior
            (
                leadingAttack,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackThird(caster),
                thrower
            );
            case PeachAI.Type.Banger: return new Behavior
            (
                leadingAttack,
                stayAtRange,
                StrategyLibrary.HoldAttack(caster),
                bam
            );
            case PeachAI.Type.Knight: return new Behavior
            (
                leadingAttack2,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                rushDown,
                advancedParry,
                addressCharged,
                bam
            );
            case PeachAI.Type.Hoplite: return new Behavior
            (
                leadingAttack2,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                thrower,
                advancedParry,
                bam
            );
            // Wrestler is the only case that includes wait and squelcher.
            case PeachAI.Type.Wrestler: return new Behavior
            (
                leadingAttack2,
                stayAtRange,
                StrategyLibrary.HoldAttackShorter(caster),
                addressCharged,
                rushDown,
                squelcher,
                advancedParry,
                wait
            );
            //Peach: Dead
            case PeachAI.Type.Dead: return new DummyInput();
        }
    }

    /// <summary>
    /// Values are ordinal from Dead = 0 to Wrestler = 8, and CreateAI casts integers against this
    /// order. Inserting a member shifts every later number.
    /// </summary>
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
