/*
 * Builds every Apple action once on first load. Each Action is an ordered list of ActionStages,
 * and each stage holds components for movement, search areas with splats, damage or push effects,
 * and animation triggers. Several search components are built on an earlier one, which links
 * channel, hold and execute stages together. Static timing constants set both stage durations and
 * the animation speeds in SetAnimationTimes, which divides them by ActionHaste. DangerRange
 * reports how far the current action can reach, using the remaining move of the move components
 * kept as fields.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Apple : ActionUnit
{
    /// <summary>
    /// These move components are fields, not locals, so that DangerRange and GetPrimaryMoveRange
    /// can read their remaining move while an action runs.
    /// </summary>
    private MoveComponent primaryForwardMoveComponent;
    private MoveComponent primaryBackMoveComponent;
    private ConditionalComponent primaryMoveComponent;
    private MoveComponent secondaryMoveComponent;
    private MoveComponent primaryChargedMoveComponent;
    private MoveComponent secondaryComboMoveComponent;
    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();

        // Speed 25 for 0.0665 s covers 1.6625 units, the value of primaryTravelDistance.
        primaryForwardMoveComponent = new MoveComponent(this, primaryTravelSpeed, primaryTravelTime, parryDuration, lockFacing: true, carryMomentum: true, preventStacking: false);
        // Reverse lunge at a third of the speed: about −8.33 units/s for 0.0665 s, roughly 0.55
        // units.
        primaryBackMoveComponent = new MoveComponent(this, -primaryTravelSpeed / 3, primaryTravelTime, parryDuration, lockFacing: true, carryMomentum: true, preventStacking: false);

        // Picks between the back and forward moves by whether an enemy lies within 1.75 units and
        // a 60-degree cone in front of the caster.
        primaryMoveComponent = new ConditionalComponent(this, primaryBackMoveComponent, primaryForwardMoveComponent,
            caster => Main.instance.UnitHasEnemyInFront(caster, 1.75f, Mathf.Deg2Rad * 60));
        
        // The walk and idle triggers are shared with the charged primary and the stab combo, which
        // place them in their own stages.
        AnimationTriggerComponent walkAnimation = new AnimationTriggerComponent(this, "Walk", false);
        AnimationTriggerComponent idleAnimation = new AnimationTriggerComponent(this, "Idle", false, primaryTravelTime);
        // A sector of radius 3 and 136 degrees, converted to radians because SectorSearchArea is
        // given radians here.
        SearchChannelComponent searchChannelComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("AppleAttackSplat"), new SectorSearchArea(attackRadius, Mathf.Deg2Rad * degs), useBeep: true, searchPeriod: 1f, reset: true);
        // The hold, execute and attack components are each built on the one before, so the
        // primary's stages are linked through this single channel search.
        SearchHoldComponent searchHoldComponent = new SearchHoldComponent(searchChannelComponent, false);
        SearchExecuteComponent executeComponent = new SearchExecuteComponent(searchHoldComponent, null, recycleOnFinish: false, type: SearchExecuteComponent.Type.Fixed);
        AnimationTriggerComponent readyAnimation = new AnimationTriggerComponent(this, "Ready", toggle: true);
        
        // The last stage applies push 15 and 1 damage through the chained search.
        SearchExecuteComponent attackComponent = new SearchExecuteComponent(executeComponent,
            new DamageEffect(attackPush, attackDamage, DamageEffect.DamageVisualType.None));
        
        // The third positional argument is the rotation angle, named in the other Action calls.
        // The stages run as follows: 0.75 s cooldown, channel, hold, ready, attack.
        PrimaryAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            0,

            new ActionStage(ActionStage.Type.Cooldown, 0.75f),
            new ActionStage(ActionStage.Type.Channel, primaryChannelTime, new ActionComponent[] { primaryMoveComponent, searchChannelComponent, walkAnimation, idleAnimation }),
            new ActionStage(ActionStage.Type.Hold, 1, searchHoldComponent),
            new ActionStage(ActionStage.Type.Execute, primaryReadyTime, new ActionComponent[] { executeComponent, readyAnimation }),
            new ActionStage(ActionStage.Type.Execute, primaryAttackTime, attackComponent, true)
        );

        // Slam hit: a 0.75 × 3 rectangle dealing 1 damage with the Squish visual.
        ActionComponent splatComponent = new SearchExecuteComponent(
            this,
            new ObjectPool<Splat>("RectangularAttackSplat"),
            new RectangularSearchArea(width: 0.75f, length: 3),
            new DamageEffect(0, 1, DamageEffect.DamageVisualType.Squish)
        );

        AnimationTriggerComponent slamAnimation = new AnimationTriggerComponent(this, "Slam", toggle: true);
        AnimationTriggerComponent finishSlamAnimation = new AnimationTriggerComponent(this, "FinishSlam", toggle: true, duration: primaryComboFinishTime);
        // Downward shake, played in the finishing stage of the slam.
        ScreenShakeComponent screenShakeComponent = new ScreenShakeComponent(new Vector3(0, -3f, 0));
        
        PrimaryCombo = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            0,

            new ActionStage(ActionStage.Type.Execute, primaryComboAttackTime, new ActionComponent[] { splatComponent, slamAnimation }, true),
            new ActionStage(ActionStage.Type.Execute, primaryComboFinishTime, new ActionComponent[] { finishSlamAnimation, screenShakeComponent })
        );

        // Speed 25 for 0.2 s gives the charged lunge 5 units.
        primaryChargedMoveComponent = new MoveComponent(this, primaryChargedTravelSpeed, primaryChargedTravelTime);
        ActionComponent primaryChargeReadyAnimation = new AnimationTriggerComponent(this, "ChargedReady", toggle: true);
        // A wider sector (radius 4, 158.5 degrees) for the knockup. The charged attack stage below
        // is built on it.
        AttackComponent primaryChargedSearchComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("AppleKnockupSplat"), new SectorSearchArea(chargedAttackRadius, Mathf.Deg2Rad * chargedDegs), useBeep: false, searchPeriod: 1f, reset: true, searchWaitTime: 10.75f);
        ActionComponent primaryChargedAttackComponent = new SearchExecuteComponent(primaryChargedSearchComponent, new DamageEffect(0, 1, DamageEffect.DamageVisualType.Knockup),
            advanceOnStart: 5);
        PrimaryChargedAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            0,

            new ActionStage(ActionStage.Type.Execute, primaryChargedReadyTime, new ActionComponent[] { primaryChargedSearchComponent, primaryChargeReadyAnimation }),
            new ActionStage(ActionStage.Type.Execute, primaryChargedAttackTime, new ActionComponent[] { primaryChargedAttackComponent, primaryChargedMoveComponent, walkAnimation, idleAnimation }, true)
        );

        // Speed is distance over time: 5 / 0.2 = 25 units/s for 0.2 s.
        secondaryMoveComponent = new MoveComponent(this, secondaryTravelDistance / secondaryMoveTime, secondaryMoveTime);
        // Invulnerability lasts exactly as long as the roll move.
        ActionComponent invulnComponent = new AddInvulnerabilityComponent(this, secondaryMoveTime);
        ActionComponent disableComponent = new DisablePivotsComponent(this, 1000);
        AnimationTriggerComponent rollAnimation = new AnimationTriggerComponent(this, "Roll", true);
        AnimationTriggerComponent rollAnimationBack = new AnimationTriggerComponent(this, "Roll");

        // A 5.5 s cooldown, then a single execute stage that rolls.
        SecondaryAction = new Action(
            caster: this,
            offsetDist: 0,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Cooldown, 5.5f),
            new ActionStage(ActionStage.Type.Execute, secondaryMoveTime, new ActionComponent[] { secondaryMoveComponent, invulnComponent, rollAnimation, rollAnimationBack, disableComponent })
        );
        
        // The stab area is 0.9 wide and secondaryComboLength (3) long. The push effects below use
        // the same length.
        SearchChannelComponent stabChannelSearch = new SearchChannelComponent(this, new ObjectPool<Splat>("RectangularAttackSplat"), 
            new RectangularSearchArea(width: 0.9f, length: secondaryComboLength), 
            useBeep: false, 
            searchPeriod: 1f, 
            reset: true);

        ActionEffect magnetEffect = new PersistentMagnetEffect(1, transform, transform, new Vector3(1, 0, 0));
        ActionEffect stabDamageEffect = new DamageEffect(0, 1, DamageEffect.DamageVisualType.None);
        // Push speed is length / sub-time × 0.5 = 3 / 0.125 × 0.5 = 12 units/s outward. The next
        // line uses −12 to pull inward.
        ActionEffect pushOutEffect = new PersistentPushEffect(secondaryComboLength / secondaryComboExecuteSubTime * 0.5f, new Vector3(0, 0, 1), transform);
        ActionEffect pushInEffect = new PersistentPushEffect(-secondaryComboLength / secondaryComboExecuteSubTime * 0.5f, new Vector3(0, 0, 1), transform);
        ActionEffect stunEffect = new StunOnFinish(0.75f);

        // Out-stab, hold and return stab are chained, each built on the previous search. Only the
        // last passes recycleOnFinish true.
        SearchExecuteComponent stabAttackSearch = new SearchExecuteComponent(stabChannelSearch,
            new ActionEffect[] { magnetEffect, pushOutEffect, stabDamageEffect },
            recycleOnFinish: false);

        SearchExecuteComponent stabPresearch = new SearchExecuteComponent(stabAttackSearch, magnetEffect,
            advanceOnStart: 0, recycleOnFinish: false, type: SearchExecuteComponent.Type.Fixed);

        // The Reverse stage pulls targets back, adds a 0.75 s stun on finish, and deals damage
        // again.
        SearchExecuteComponent stabReverseSearch = new SearchExecuteComponent(stabPresearch,
            new ActionEffect[] { magnetEffect, pushInEffect, stunEffect, stabDamageEffect },
            advanceOnStart:0, recycleOnFinish: true, type: SearchExecuteComponent.Type.Reverse);

        
        ActionComponent stabAnimation = new AnimationTriggerComponent(this, "Stab", toggle: true);
        // Dash of 35 units/s for 0.0875 s, about 3.06 units, roughly the stab length.
        secondaryComboMoveComponent = new MoveComponent(this, secondaryComboTravelSpeed, secondaryComboTravelTime);
        // Stage timeline: 0.33 s wind-up, 0.125 s stab out with dash, 0.33 s hold, 0.125 s stab
        // back in.
        SecondaryCombo = new Action(
            caster: this,
            offsetDist: secondaryComboOffsetDist,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Execute, secondaryComboWaitTime, new ActionComponent[] { stabChannelSearch, stabAnimation }),
            new ActionStage(ActionStage.Type.Execute, secondaryComboExecuteSubTime, new ActionComponent[] { stabAttackSearch, 
            secondaryComboMoveComponent, walkAnimation, idleAnimation }, true),
            new ActionStage(ActionStage.Type.Execute, secondaryComboWaitTime, stabPresearch, true),
            
            new ActionStage(ActionStage.Type.Execute, secondaryComboExecuteSubTime, stabReverseSearch, true)
            );

        // A 2.5 × 6 rectangle that pushes with strength 26 along the action's facing and deals no
        // damage.
        SearchExecuteComponent windmillAttackSearch = new SearchExecuteComponent(this,
            splatPool: new ObjectPool<Splat>("RectangularAttackSplat"),
            searchArea: new RectangularSearchArea(2.5f, 6),
            effects: new DamageEffect(new DamageEffect.Push(26, DamageEffect.PushType.ActionFacing), 0, DamageEffect.DamageVisualType.None),
            advanceOnStart: 3);
        ActionComponent windmillAnimation = new AnimationTriggerComponent(this, "Windmill", toggle: true);
        
        // The negative offset starts the windmill half a unit behind the caster.
        SecondaryChargedCombo = new Action(
            caster: this,
            offsetDist: -0.5f,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Execute, secondaryChargedComboTime, new ActionComponent[] { windmillAttackSearch, windmillAnimation })
            );

        // These flags allow the combo actions built above to be used.
        usePrimaryCombo = true;
        useSecondaryCombo = true;
        useSecondaryChargedCombo = true;
    }

    private void Start()
    {
        AINamesType = typeof(AppleAI.Type);
    }
    

    /// <summary>
    /// Timings are static, so every Apple shares them. The public ones can be read from outside
    /// this class.
    /// </summary>
    public static float primaryChannelTime = 0.3f;
    private float attackRadius = 3f;
    private float chargedAttackRadius = 4f;
    private float degs = 136;
    private float chargedDegs = 158.5f;

    private static float primaryOffsetDist = 0.25f;

    private static float primaryTravelTime = 0.0665f;
    private static float primaryTravelSpeed = 25;
    private static float primaryReadyTime = 0.25f;
    private static float primaryAttackTime = 0.2f;
    /// <summary>
    /// Static initializers run in declaration order, so this reads the two values above: 0.0665 ×
    /// 25 = 1.6625.
    /// </summary>
    public static float primaryTravelDistance = primaryTravelTime * primaryTravelSpeed;

    public static float primaryComboAttackTime = 0.15f;
    private static float primaryComboFinishTime = 0.15f;

    private static float primaryChargedReadyTime = 0.3f;
    private static float primaryChargedAttackTime = 0.15f;
    private static float primaryChargedTravelSpeed = 25;
    private static float primaryChargedTravelTime = 0.2f;

    private static int attackDamage = 1;
    private static float attackPush = 15;

    public static float secondaryTravelDistance = 5;
    public static float secondaryMoveTime = 0.2f;

    private static float secondaryComboOffsetDist = 0.66f;
    private static float secondaryComboExecuteSubTime = 0.125f;
    private static float secondaryComboWaitTime = 0.33f;
    private static float secondaryComboLength = 3;
    private static float secondaryComboTravelSpeed = 35;
    private static float secondaryComboTravelTime = 0.0875f;

    private static float secondaryChargedComboTime = 0.5f;

    protected override void SetAnimationTimes()
    {
        // Guard covers parryDuration, and Channel covers the rest of primaryChannelTime, so
        // together they span the whole channel stage.
        animations.SetAnimationTime("GuardSpeed", parryDuration / ActionHaste);
        animations.SetAnimationTime("ChannelSpeed", (primaryChannelTime - parryDuration) / ActionHaste);
        animations.SetAnimationTime("ReadySpeed", primaryReadyTime / ActionHaste);
        animations.SetAnimationTime("AttackSpeed", primaryAttackTime / ActionHaste);

        animations.SetAnimationTime("RollSpeed", secondaryMoveTime / ActionHaste);
        // The same speed is set a second time with arms: false.
        animations.SetAnimationTime("RollSpeed", secondaryMoveTime / ActionHaste, arms: false);

        animations.SetAnimationTime("StabChannelSpeed", secondaryComboWaitTime / ActionHaste);
        animations.SetAnimationTime("StabOutSpeed", secondaryComboExecuteSubTime / ActionHaste);
        animations.SetAnimationTime("StabStaySpeed", secondaryComboWaitTime / ActionHaste);
        animations.SetAnimationTime("StabInSpeed", secondaryComboExecuteSubTime / ActionHaste);

        animations.SetAnimationTime("SlamSpeed", primaryComboAttackTime / ActionHaste);

        animations.SetAnimationTime("ChargedReadySpeed", primaryChargedReadyTime / ActionHaste);
        animations.SetAnimationTime("ChargedAttackSpeed", primaryChargedAttackTime / ActionHaste);

        animations.SetAnimationTime("WindmillSpeed", secondaryChargedComboTime / ActionHaste);
    }

    protected override void CreateAI()
    {
        defaultInput = AppleAI.CreateAI(this, AIType);
    }

    /// <summary>
    /// Branches are tested in order, and the first match wins. The result is remaining move plus
    /// the action's offset plus the reach of its hit area.
    /// </summary>
    public override float DangerRange()
    {
        if (CurrentAction == PrimaryAction)
        {
            // For example, at the start of a forward lunge: 1.6625 + 0.25 + 3 = 4.9125.
            return GetPrimaryMoveRange() + primaryOffsetDist + attackRadius;
        }
        // This branch is also taken whenever the primaryCombo flag is set, whatever CurrentAction
        // is. It reads the roll's remaining move.
        if (CurrentAction == PrimaryCombo || primaryCombo)
        {
            return secondaryMoveComponent.GetRemainingMove() + primaryOffsetDist + attackRadius;
        }
        if (CurrentAction == PrimaryChargedAction)
        {
            return primaryChargedMoveComponent.GetRemainingMove() + primaryOffsetDist + chargedAttackRadius;
        }
        if (CurrentAction == SecondaryCombo)
        {
            // The stab reach is measured with the rectangle length (3) instead of a radius.
            return secondaryComboMoveComponent.GetRemainingMove() + secondaryComboOffsetDist + secondaryComboLength;
        }
        // Any other action, or none, returns 10000.
        return 10000;
    }

    private float GetPrimaryMoveRange()
    {
        // Asks the conditional which move it chose. The back move's remaining move is returned
        // negated.
        if (primaryMoveComponent.GetActiveComponent() == primaryForwardMoveComponent)
        {
            return primaryForwardMoveComponent.GetRemainingMove();
        }
        else
        {
            return -primaryBackMoveComponent.GetRemainingMove();
        }
    }
}
