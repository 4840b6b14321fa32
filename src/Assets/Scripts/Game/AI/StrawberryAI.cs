/*
 * Builds the decision-making input for a Strawberry-controlled enemy. CreateAI casts an integer to
 * the Type enum, gets a Behavior from CreateAIHelper and wraps it in an EasedInputSource. Each
 * Strategy pairs a command producer with a score function and any number of boolean conditions.
 * These are lambdas that capture caster and run only when the Behavior evaluates them, not at
 * construction. The switch decides which strategies each type may pick from, so a new type needs
 * its own case or it gets the default set.
 */
using UnityEngine;

public class StrawberryAI
{
    /// <summary>
    /// Training, and any int outside this list, fall to the default branch of CreateAIHelper.
    /// </summary>
    public enum Type
    {
        Dead,
        Training,
        Basic,
        Sniper,
        Kicker,
        Escaper,
        Artillery,
        Fighter,
        Ranger
    }


    /// <summary>
    /// True only while the player's 2D distance lies strictly between AIPrimaryRange and
    /// AIPrimaryChargedRange; both ends are excluded, so a player exactly at either range does not
    /// count.
    /// </summary>
    private static bool PlayerInChargedRange(Unit caster)
    {
        float playerDist = Vector3.Distance(Main.player.Get2DPosition(), caster.Get2DPosition());
        return playerDist > Strawberry.AIPrimaryRange && playerDist < Strawberry.AIPrimaryChargedRange;
    }

    /// <summary>
    /// The cast does not validate the int, so an unknown value still yields a Behavior through the
    /// default case.
    /// </summary>
    public static InputSource CreateAI(ActionUnit caster, int type)
    {
        return new EasedInputSource(CreateAIHelper(caster, (Type)type), 10f);
    }

    /// <summary>
    /// Fires the secondary at the wall target TargetLibrary rates furthest within secondaryRange;
    /// escapeSecondary only offers this once HasWallTarget passes for the same range.
    /// </summary>
    private static Command EscapeSecondary(AIStatus status)
    {
        return new Command(Command.Type.Secondary, TargetLibrary.GetFurthestWallTarget(status, Strawberry.secondaryRange));
    }

    /// <summary>
    /// Every strategy is built up front, even for Dead, but nothing runs until the Behavior
    /// evaluates its lambdas; the lambdas that cast caster to Strawberry need a Strawberry caster
    /// by then, or the cast throws.
    /// </summary>
    public static InputSource CreateAIHelper(ActionUnit caster, Type type)
    {
        Strategy attackStrat = new Strategy("Attack", () => CommandLibrary.Attack(caster),
                                                                 () => ScoreLibrary.AttackScore(caster, 0.5f, 0.125f),
                                                                 () => !caster.CanPrimaryCombo());

        // The carrot missile's wall radius is read from the prefab each time the condition is
        // evaluated, not once here.
        Strategy rangedAttack = attackStrat + (() => AIConditionLibrary.CanRangedAttack(caster, Strawberry.AIPrimaryRange, 0f, missileRadius: ((Strawberry)caster).carrotMissileFromPrefab.GetWallRadius()));

        Strategy primaryAttack = rangedAttack ^ (() => CommandLibrary.LeadingAttack(caster, Strawberry.primaryChannelTime));
        // Adds a gate: attack only while the player's primary action has more than 0.5 of cooldown
        // time left, or when MinDistance(caster, 4f) holds.
        Strategy primaryAttackWithInterval = primaryAttack + (() => Main.player.PrimaryAction.GetTime(ActionStage.Type.Cooldown) > 0.5f || AIConditionLibrary.MinDistance(caster, 4f));

        // Built from the same pieces as primaryAttack, but the range predicate uses
        // AIPrimaryChargedRange instead of AIPrimaryRange.
        Strategy leadingChargedRangeAttack = (attackStrat ^ (() => CommandLibrary.LeadingAttack(caster, Strawberry.primaryChannelTime))) + (() => AIConditionLibrary.CanRangedAttack(caster, Strawberry.AIPrimaryChargedRange, 0f, missileRadius: ((Strawberry)caster).carrotMissileFromPrefab.GetWallRadius()));

        // Differs only by passing true as LeadingAttack's third argument.
        Strategy randomLeadingChargedRangeAttack = leadingChargedRangeAttack ^ (() => CommandLibrary.LeadingAttack(caster, Strawberry.primaryChannelTime, true));



        // Scores a fixed 0.66 and needs all four conditions at once: an attack being held, the
        // player inside the band from PlayerInChargedRange, the target within a sweep of PI/18 (10
        // degrees), and the hold still charging.
        Strategy chargeAttack = new Strategy("ChargeAttack", () => CommandLibrary.HoldAttack(caster),
                                                                         () => 0.66f,
                                                                         () => AIConditionLibrary.HoldingAttack(caster: caster),
                                                                         () => PlayerInChargedRange(caster),
                                                                         () => AIConditionLibrary.TargetWithinSweep(caster, Mathf.PI / 18f),
                                                                         () => AIConditionLibrary.HoldingIsCharging(caster: caster));

        // This constructor form hands an AIStatus to each lambda; the command comes from
        // EscapeSecondary and the score from AvoidDangerScore with fixed parameters.
        Strategy escapeSecondary = new Strategy("Escape", caster, EscapeSecondary,
                                                                       (AIStatus status) => ScoreLibrary.AvoidDangerScore(caster, 0.75f, 4f, 0.19f),
                                                                       status => AIConditionLibrary.CanSimpleSecondary(status),
                                                                       status => TargetLibrary.HasWallTarget(status, Strawberry.secondaryRange));
        // Same escape, with the score swapped for AdvancedAvoidDangerScore and a last parameter of
        // 0.33 instead of 0.19.
        Strategy advancedEscapeSecondary = escapeSecondary ^ ((AIStatus status) => ScoreLibrary.AdvancedAvoidDangerScore(caster, 0.75f, 4f, 0.33f));

        Strategy alwaysChargedCombo = new Strategy("AlwaysChargedCombo", () => new Command(Command.Type.Secondary), () => 0.725f, () => caster.CanSecondaryChargedCombo());

        // Offered only within secondaryComboAttackLength and with the target inside a sweep of
        // PI*(2/6), which is 60 degrees.
        Strategy secondaryCombo = new Strategy("SecondaryCombo", () => new Command(Command.Type.Secondary), () => 0.7f, () => caster.CanSecondaryCombo(),
                                                                                                                          () => AIConditionLibrary.MaxDistance(caster, Strawberry.secondaryComboAttackLength),
                                                                                                                          () => AIConditionLibrary.TargetWithinSweep(caster, Mathf.PI * (2f / 6f)));
        // Checks the point primaryComboDistance ahead along actionFacing: it must not be a hole
        // and must be farther from a hole than the caster's collider radius.
        Strategy primaryCombo = new Strategy("PrimaryCombo", () => new Command(Command.Type.Primary), () => 0.66f, () => caster.CanPrimaryCombo(),
                                                                                                                   () => Pathing.CheckConditionOnPoint(caster.Get2DPosition() + caster.actionFacing * Strawberry.primaryComboDistance,
                                                                                                                                                             P => !P.hole && P.distToHole > caster.GetCollisionAgent().GetColliderRadius()));


        Strategy parry = new Strategy("Parry", () => CommandLibrary.Parry(caster), () => ScoreLibrary.ParryScore(caster, 0.8f, -1f), () => AIConditionLibrary.CanParry(caster));
        Strategy advancedParry = parry ^ (() => ScoreLibrary.AdvancedParryScore(caster, 0.8f, -1f));



        // Both stay-at-range strategies share the MaxDistance(caster, 4f) condition and weight
        // 0.4; they differ in the range they hold and in a target value of 10 versus 12.
        Strategy stayAtRange = new Strategy("StayAtRangeMain", caster, status => CommandLibrary.StayAtRange(status, Strawberry.primaryRange),
                                                                       status => ScoreLibrary.MoveToPlayerScore(status, weight: 0.4f, targetValue: 10f),
                                                                       status => AIConditionLibrary.MaxDistance(caster, 4f));

        Strategy stayAtRangeFurther = new Strategy("StayAtRangeFurther", caster, status => CommandLibrary.StayAtRange(status, Strawberry.primaryChargedRange),
                                                                            status => ScoreLibrary.MoveToPlayerScore(status, weight: 0.4f, targetValue: 12f),
                                                                            status => AIConditionLibrary.MaxDistance(caster, 4f));


        // Fixed score 0.01 with no conditions; it is listed last in every Behavior below.
        Strategy wait = new Strategy("Wait", CommandLibrary.Wait, () => 0.01f);
        switch (type)
        {
            case Type.Dead:
                return new DummyInput();
            // Although default comes before later cases, C# still matches the named cases first;
            // default covers Training and any out-of-range value.
            default:
                return new Behavior(rangedAttack, stayAtRange, StrategyLibrary.AlwaysHoldAttack(caster), wait);
            case Type.Basic:
                return new Behavior(rangedAttack, stayAtRange, StrategyLibrary.AlwaysHoldAttackHalf(caster), wait);
            case Type.Sniper:
                // Sniper holds the further range, leads shots at charged range, and adds the
                // charge-release and charged-combo strategies.
                return new Behavior(leadingChargedRangeAttack, stayAtRangeFurther, StrategyLibrary.AlwaysHoldAttackThird(caster), chargeAttack, alwaysChargedCombo, wait);
            case Type.Kicker:
                return new Behavior(primaryAttack, stayAtRange, StrategyLibrary.AlwaysHoldAttackThird(caster), secondaryCombo, wait);
            case Type.Escaper:
                return new Behavior(primaryAttackWithInterval, stayAtRange, StrategyLibrary.AlwaysHoldAttackThird(caster), parry, escapeSecondary, wait);
            case Type.Artillery:
                // Artillery and the later types use the randomized leading attack and the advanced
                // parry score.
                return new Behavior(randomLeadingChargedRangeAttack, stayAtRangeFurther, chargeAttack, alwaysChargedCombo, advancedEscapeSecondary, advancedParry, wait);
            case Type.Fighter:
                return new Behavior(randomLeadingChargedRangeAttack, chargeAttack, stayAtRange, secondaryCombo, advancedParry, wait);
            case Type.Ranger:
                return new Behavior(randomLeadingChargedRangeAttack, chargeAttack, stayAtRangeFurther, secondaryCombo, advancedParry, advancedEscapeSecondary, primaryCombo, wait);
        }
    }
}
