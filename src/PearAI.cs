/*
 * Builds the input source that drives a Pear-type enemy, in the same shape as the Peach builder.
 * CreateAI casts an integer to PearAI.Type, CreateAIHelper assembles named Strategy objects from
 * command, score and condition lambdas, and a switch chooses which go into the returned Behavior.
 * Private helpers hold the Pear-specific logic: score functions that return the given weight or -1
 * when their checks fail, secondary commands aimed by travel time or backstab targeting, and a
 * check that a backward hop crosses no holes. Each helper reads caster state and Main.player at
 * the moment it is called.
 */
using System;
using UnityEngine;

public class PearAI
{
    /// <summary>
    /// Returns the full weight only when all of these hold: the caster is not in a secondary combo,
    /// the player is under 4.5 units away, the remaining hold fraction is below
    /// Action.holdChargedRatio, and the player is outside a 10-degree sweep but inside a 90-degree
    /// one. For example, a Hold time ratio of 0.8 leaves 0.2 to compare. Otherwise it defers to
    /// AlwaysHoldAttackScore with alwaysHoldRatio.
    /// </summary>
    private static float SwingerHoldAttackScore(ActionUnit caster, float weight, float alwaysHoldRatio)
    {
        if(!caster.secondaryCombo && Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) < 4.5f && (1f - caster.PrimaryAction.GetTimeRatio(ActionStage.Type.Hold)) < Action.holdChargedRatio && !AIConditionLibrary.TargetWithinSweep(caster, 10 * Mathf.Deg2Rad) && AIConditionLibrary.TargetWithinSweep(caster, 90 * Mathf.Deg2Rad))
        {
            return weight;
        }

        return ScoreLibrary.AlwaysHoldAttackScore(caster, weight, alwaysHoldRatio);
    }

    /// <summary>
    /// Fires the primary at the player while the primary is ready or channeling. It switches to the
    /// secondary only once the primary is neither.
    /// </summary>
    private static Command AggressiveSecondaryCombo(ActionUnit caster)
    {
        if (caster.PrimaryAction.ReadyOrChannel())
        {
            return new Command(Command.Type.Primary, Main.player.Get2DPosition());
        }
        else
        {
            return new Command(Command.Type.Secondary, Main.player.Get2DPosition());
        }
    }

    /// <summary>
    /// Scores only a player more than 5 units away and no farther than the combo offset plus
    /// radius. The landing point, secondaryComboJumpDistance along the direction to the player,
    /// must also be pathable for the caster's collider radius. If offset plus radius is 5 or less,
    /// no distance passes. Any failure returns -1.
    /// </summary>
    private static float AggressiveSecondaryComboScore(Unit caster, float weight)
    {
        if (Vector3.Distance(caster.transform.position, Main.player.Get2DPosition()) <= Pear.secondaryComboOffsetDist+Pear.secondaryComboRadius && Vector3.Distance(caster.transform.position, Main.player.Get2DPosition()) > 5f)
        {
            if(Pathing.IsPathable(caster.transform.position + (Main.player.Get2DPosition()-caster.Get2DPosition()).normalized * Pear.secondaryComboJumpDistance, caster.GetCollisionAgent().GetColliderRadius()))
            {
                return weight;
            }
        }

        return -1f;
    }

    /// <summary>
    /// Needs the same pathable landing point as the aggressive score. It also needs either a ready
    /// or channeling primary against a stunned player, or a primary in its Execute stage with the
    /// player inside a 30-degree sweep.
    /// </summary>
    private static float FollowupSecondaryComboScore(ActionUnit caster, float weight)
    {
        if(Pathing.IsPathable(caster.transform.position + (Main.player.Get2DPosition() - caster.Get2DPosition()).normalized * Pear.secondaryComboJumpDistance, caster.GetCollisionAgent().GetColliderRadius()) && ((caster.PrimaryAction.ReadyOrChannel() && Main.player.Stunned()) || (caster.PrimaryAction.CheckStageType(ActionStage.Type.Execute) && AIConditionLibrary.TargetWithinSweep(caster, 30f * Mathf.Deg2Rad))))
        {
            return weight;
        }

        return -1f;
    }

    private static Command DefensiveSecondary()
    {
        // The target comes from TargetLibrary.TargetPlayer(0.25f) alone and does not depend on the
        // caster.
        return new Command(Command.Type.Secondary, TargetLibrary.TargetPlayer(0.25f));
    }

    private static Command SniperSecondary(Unit caster)
    {
        // The first argument is the missile's travel time, distance over
        // Pear.secondaryMissileSpeed: 6 units at speed 12 gives 0.5. The 1f is passed as the
        // jitter argument.
        return new Command(Command.Type.Secondary, TargetLibrary.TargetPlayerWithJitter(Vector3.Distance(caster.Get2DPosition(), Main.player.Get2DPosition()) / Pear.secondaryMissileSpeed, 1f));
    }

    /// <summary>
    /// True only when the secondary is ready or channeling and the point Pear.secondaryMoveDistance
    /// directly away from forwardTarget lies on a straight, hole-free path. If forwardTarget equals
    /// the caster's position, Unity normalizes the zero vector to zero, so the path is checked from
    /// the caster to itself.
    /// </summary>
    private static bool SecondaryIsAvailableAndSafe(ActionUnit caster, Vector3 forwardTarget)
    {
        if (caster.SecondaryAction.ReadyOrChannel())
        {
            // Too close for comfort :(
            Vector3 backwardsOffset = caster.Get2DPosition() + (caster.Get2DPosition() - forwardTarget).normalized * Pear.secondaryMoveDistance;
            if(Pathing.DirectPathHasNoHoles(caster.Get2DPosition(), backwardsOffset, caster.GetCollisionAgent().GetColliderRadius()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns -1 when the secondary is unavailable or unsafe, or while the caster's current action
    /// is its primary. Otherwise it scales weight by CurveLibrary.Linear over the player's
    /// distance, using -0.5 and 3.
    /// </summary>
    private static float DefensiveSecondaryScore(ActionUnit caster, float weight)
    {
        if (!SecondaryIsAvailableAndSafe(caster, Main.player.Get2DPosition()) || caster.CurrentAction == caster.PrimaryAction)
        {
            return -1f;
        }

        return weight * CurveLibrary.Linear(Vector3.Distance(Main.player.Get2DPosition(), caster.Get2DPosition()), -0.5f, 3f);
    }

    private static Command SecondaryChargedCombo()
    {
        return new Command(Command.Type.Secondary, Vector3.zero);
    }

    /// <summary>
    /// When the secondary is ready, it aims at the point from TargetSecondaryForBackstab(caster,
    /// 2f), passed through TryDirections with 5 and 8f; the out value is discarded. Otherwise it
    /// issues a primary with a zero vector.
    /// </summary>
    private static Command PrimaryCombo(ActionUnit caster)
    {
        if (caster.SecondaryAction.Ready())
        {
            Vector3 backstabTarget = TargetLibrary.TargetSecondaryForBackstab(caster, 2f);
            int circleCheck = 5;

            return new Command(Command.Type.Secondary, TargetLibrary.TryDirections(caster, backstabTarget, circleCheck, 8f, out _));
        }
        else
        {
            return new Command(Command.Type.Primary, Vector3.zero);
        }
    }


    /// <summary>
    /// Casts without checking. Training and any out-of-range value fall to the default case.
    /// </summary>
    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (PearAI.Type)type), 10f);
    }

    public static InputSource CreateAIHelper(ActionUnit caster, PearAI.Type type)
    {
        Strategy testing = new Strategy
        (
            "TestingMissile",
            () => DefensiveSecondary(),
            () => 1f
        );

        //Pear
        Strategy attack = new Strategy
        (
            "Attack",
            () => CommandLibrary.Attack(caster),
            () => ScoreLibrary.AttackScore(caster, 0.5f, 0.125f),
            () => AIConditionLibrary.CanAttack(caster, 5f, Pear.primaryTravelDistance),
            () => !caster.CanPrimaryCombo()
        );
        Strategy conservativeAttack = new Strategy
        (
            "CAttack",
            () => CommandLibrary.Attack(caster),
            () => ScoreLibrary.ConservativeAttackScore(caster, 0.5f),
            () => AIConditionLibrary.CanAttack(caster, 5f, Pear.primaryTravelDistance),
            () => !caster.CanPrimaryCombo()
        );
        // Shares attack's score and its conditions: a range of 5 with Pear.primaryTravelDistance,
        // and no primary combo available. Its command comes from CommandLibrary.LeadingAttack with
        // Pear.primaryChannelTime.
        Strategy leadingAttack = new Strategy
        (
            "LeadingAttack",
            () => CommandLibrary.LeadingAttack(caster, Pear.primaryChannelTime, false),
            () => ScoreLibrary.AttackScore(caster, 0.5f, 0.125f),
            () => AIConditionLibrary.CanAttack(caster, 5f, Pear.primaryTravelDistance),
            () => !caster.CanPrimaryCombo()
        );

        // The two swinging holds differ only in the alwaysHoldRatio used when
        // SwingerHoldAttackScore falls back, 0.5 versus 0. Both require the attack to already be
        // held.
        Strategy swingingHoldAttack3 = new Strategy
        (
            "SwingingHoldAttack3",
            () => CommandLibrary.HoldAttack(caster),
            () => SwingerHoldAttackScore(caster, 0.5f, 0.5f),
            () => AIConditionLibrary.HoldingAttack(caster)
        );
        Strategy swingingHoldAttack = new Strategy
        (
            "SwingingHoldAttack",
            () => CommandLibrary.HoldAttack(caster),
            () => SwingerHoldAttackScore(caster, 0.5f, 0f),
            () => AIConditionLibrary.HoldingAttack(caster)
        );

        // Disabled while either secondary combo is possible. Availability, safety and the distance
        // curve all come from DefensiveSecondaryScore.
        Strategy defensiveSecondary = new Strategy
        (
            "DefensiveSecondary",
            () => DefensiveSecondary(),
            () => DefensiveSecondaryScore(caster, 0.4f),
            () => !caster.CanSecondaryCombo() && !caster.CanSecondaryChargedCombo()
        );
        // The two always-secondary variants drop the distance curve. They score a flat 0.4 once
        // the secondary is available and the backward hop is hole-free, with the same combo
        // exclusions.
        Strategy alwaysDefensiveSecondary = new Strategy("AlwaysSecondary", () => DefensiveSecondary(), () => 0.4f, () => !caster.CanSecondaryCombo() && !caster.CanSecondaryChargedCombo(), () => SecondaryIsAvailableAndSafe(caster, Main.player.Get2DPosition()));
        Strategy alwaysSniperSecondary = new Strategy("AlwaysSecondary", () => SniperSecondary(caster), () => 0.4f, () => !caster.CanSecondaryCombo() && !caster.CanSecondaryChargedCombo(), () => SecondaryIsAvailableAndSafe(caster, Main.player.Get2DPosition()));

        // EatPea scores a flat 0.75 when a primary combo can be performed and the player is within
        // 5.5 units.
        Strategy flanker = new Strategy
        (
            "EatPea",
            () => PrimaryCombo(caster),
            () => 0.75f,
            () => AIConditionLibrary.CanPerformPrimaryCombo(caster),
            () => AIConditionLibrary.MaxDistance(caster, 5.5f)
        );

        // Requires the player within a 20-degree sweep, a hole-free straight path over the
        // primary's travel when the primary is ready or channeling, and no holes along the facing
        // for primaryTravelDistance plus secondaryComboJumpDistance. That sum covers either move
        // AggressiveSecondaryCombo may issue.
        Strategy aggressiveSecondaryCombo = new Strategy
        (
            "AggressiveSecondaryCombo",
            () => AggressiveSecondaryCombo(caster),
            () => AggressiveSecondaryComboScore(caster, 0.7f),
            () => AIConditionLibrary.TargetWithinSweep(caster, 20f * Mathf.Deg2Rad),
            () => !caster.PrimaryAction.ReadyOrChannel() || TargetLibrary.CheckStraightPathToPlayerHolesOnly(caster, Pear.primaryTravelDistance),
            () => AIConditionLibrary.NoHolesOnPath(caster, caster.Get2DPosition() +caster.actionFacing * (Pear.primaryTravelDistance + Pear.secondaryComboJumpDistance)),
            () => AIConditionLibrary.CanPerformSecondaryCombo(caster)
        );

        // Passes no condition lambdas, so its only checks are those inside
        // FollowupSecondaryComboScore.
        Strategy followupSecondaryCombo = new Strategy
        (
            "FollowupSecondaryCombo",
            () => AggressiveSecondaryCombo(caster),
            () => FollowupSecondaryComboScore(caster, 0.7f)
        );

        // Issues a zero-vector secondary when a charged secondary combo is available and the
        // player is within 4.5 units but outside a 90-degree sweep.
        Strategy secondaryChargedCombo = new Strategy
        (
            "SecondaryChargedCombo",
            () => SecondaryChargedCombo(),
            () => 0.7f,
            () => !AIConditionLibrary.TargetWithinSweep(caster, 90 * Mathf.Deg2Rad),
            () => AIConditionLibrary.MaxDistance(caster, 4.5f),
            () => caster.CanSecondaryChargedCombo()
        );

        Strategy moveToPlayer = new Strategy("MoveToPlayer", caster, (status) => CommandLibrary.MoveToPlayer(status), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));
        // stayAtRange keeps 5 units using StayAtRangeScore at 0.2. The Main and Further variants
        // keep 4 and 6 units and use MoveToPlayerScore.
        Strategy stayAtRange = new Strategy("StayAtRange", caster, (status) => CommandLibrary.StayAtRange(status, 5f), (status) => ScoreLibrary.StayAtRangeScore(status, 0.2f));
        Strategy stayAtRangeMain = new Strategy("StayAtRangeMain", caster, (status) => CommandLibrary.StayAtRange(status, 4f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));
        Strategy stayAtRangeFurther = new Strategy("StayAtRangeFurther", caster, (status) => CommandLibrary.StayAtRange(status, 6f), (status) => ScoreLibrary.MoveToPlayerScore(status, 0.66f, 8f));

        // Testing yields DummyInput. Every other case builds a Behavior from the strategy
        // instances created above.
        switch (type)
        {
            //Pear: testing
            case PearAI.Type.Testing: return new DummyInput();

            //Pear: basic
            default: return new Behavior
            (
                attack,
                moveToPlayer,
                StrategyLibrary.AlwaysHoldAttack(caster)
            );
            case PearAI.Type.Basic: return new Behavior
            (
                attack,
                moveToPlayer,
                stayAtRange,
                StrategyLibrary.AlwaysHoldAttackHalf(caster)
            );
            case PearAI.Type.Aggressive: return new Behavior
            (
                leadingAttack,
                moveToPlayer,
                aggressiveSecondaryCombo,
                StrategyLibrary.AlwaysHoldAttackThird(caster)
            );
            // Defensive pairs the distance-scaled secondary with stayAtRangeMain at 4 units.
            case PearAI.Type.Defensive: return new Behavior
            (
                attack,
                stayAtRangeMain,
                defensiveSecondary,
                StrategyLibrary.HoldAttack(caster)
            );
            case PearAI.Type.Swinger: return new Behavior
            (
                attack,
                moveToPlayer,
                stayAtRange,
                alwaysDefensiveSecondary,
                swingingHoldAttack3
            );
            case PearAI.Type.Followup: return new Behavior
            (
                leadingAttack,
                stayAtRangeFurther,
                followupSecondaryCombo,
                defensiveSecondary,
                swingingHoldAttack
            );
            // Sniper is the only type using the travel-time-aimed secondary.
            case PearAI.Type.Sniper: return new Behavior
            (
                leadingAttack,
                stayAtRangeFurther,
                alwaysSniperSecondary,
                swingingHoldAttack,
                secondaryChargedCombo
            );
            //Pear: Flanker !!!EXPERIMENTAL!!!
            case PearAI.Type.Flanker: return new Behavior
            (
                leadingAttack,
                moveToPlayer,
                stayAtRange,
                swingingHoldAttack,
                secondaryChargedCombo,
                flanker
            );
        }
    }

    /// <summary>
    /// Ordinal from Testing = 0 to Flanker = 8, and CreateAI casts integers against this order.
    /// </summary>
    public enum Type
    {
        Testing,
        Training,
        Basic,
        Aggressive,
        Defensive,
        Swinger,
        Followup,
        Sniper,
        Flanker
    }
}
