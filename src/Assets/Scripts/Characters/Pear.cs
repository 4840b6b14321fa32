/*
 * Assembles a melee fighter's actions from shared search, move, missile and animation components
 * when it first loads for play. The primary attack runs two overlapping search chains: a weak one
 * started in the first half of the channel and a charged one in the second half. A shared target
 * tracker lets the charged hit choose its damage based on whether the weak hit already landed.
 * Other actions cover a missile throw with a backstep, a missile-eating stance, two mirrored
 * sweeps and a jumping back flip with inner and outer impact rings. SetAnimationTimes and
 * DangerRange read the same timing and distance values.
 */
using UnityEngine;

public class Pear : ActionUnit
{
    //Attack stats
    public static float primaryChannelTime = 0.6f;
    /// <summary>
    /// Split in half between the weak and charged execute stages, 0.1 seconds each.
    /// </summary>
    private float primaryExecuteTime = 0.2f;
    private static float primaryOffsetDist = 0.5f;
    /// <summary>
    /// Used as the back flip's action offset and again in DangerRange, so both must change
    /// together.
    /// </summary>
    public static float secondaryComboOffsetDist = 7.5f;
    private static float primaryChargedOffsetDist = 0.25f;
    private static float primaryTravelTime = 0.08866667f;
    private static float primaryTravelSpeed = 10.5f;
    /// <summary>
    /// 0.08866667 × 10.5 ≈ 0.931 units covered by the channel's forward step.
    /// </summary>
    public static float primaryTravelDistance = primaryTravelTime * primaryTravelSpeed;
    /// <summary>
    /// Both primary search rectangles use this width and attackLength, so the weak and charged
    /// telegraphs cover the same area.
    /// </summary>
    private static float attackWidth = 1.66f;
    private static float attackLength = 2;
    //Secondary
    public static float secondaryMoveDistance = 2.5f;
    public static float secondaryMissileSpeed = 15;
    private float secondaryMoveTime = 0.15f;
    private float secondaryDelay = 0.25f;
    //Primary combo
    public static float primaryComboMoveDistance = 3.125f;
    private float primaryComboMoveTime = 0.33f;
    private float sweepReadyTime = 0.33f;
    private float sweepAttackTime = 0.2f;
    private float secondaryComboPrepareTime = 0.2f;
    /// <summary>
    /// With secondaryComboJumpTime, this gives 4 / 0.33 ≈ 12.1 units per second during the back
    /// flip.
    /// </summary>
    public static float secondaryComboJumpDistance = 4f;
    private float secondaryComboJumpTime = 0.33f;
    private float secondaryComboExecuteTime = 0.1f;
    private static float sweepRadius = 4;
    /// <summary>
    /// The outer impact ring of the back flip; the inner ring uses half of it, 1.25.
    /// </summary>
    public static float secondaryComboRadius = 2.5f;
    private MoveComponent primaryMoveComponent;
    /// <summary>
    /// Kept as fields because DangerRange reads the remaining move of these two components.
    /// </summary>
    private MoveComponent backFlipMoveComponent;

    protected override void OnFirstTimeLoadForPlay() {
        base.OnFirstTimeLoadForPlay();
        // Moves forward at 10.5 units per second for about 0.0887 seconds, about 0.93 units,
        // during the first channel half.
        primaryMoveComponent = new MoveComponent(
            caster: this,
            speed: primaryTravelSpeed,
            timeInAction: primaryTravelTime,
            parryDuration: parryDuration,
            lockFacing: true,
            carryMomentum: true,
            preventStacking: false
        );
        //NormalExecute
        SearchChannelComponent primaryChannelComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("RectangularAttackSplatDark", 5),
            searchArea: new RectangularSearchArea(attackWidth, attackLength),
            useBeep: false,
            searchPeriod: 0.2f
        );
        // Holds the weak search open without recycling, so the weak execute can continue the chain
        // after the hold stage.
        SearchHoldComponent holdComponent = new SearchHoldComponent(
            previousComponent: primaryChannelComponent,
            recycleOnFinish: false
        );
        // Shared by both primary executes so the charged effect can look up what the weak execute
        // hit.
        TargetTracker primaryTargetTracker = new TargetTracker(false, true);
        // The weak hit deals 1 damage with zero push and the squish visual.
        SearchExecuteComponent primaryWeakExecuteComponent = new SearchExecuteComponent(
            previousComponent: holdComponent,
            effects: new DamageEffect(new DamageEffect.Push(0), 1, DamageEffect.DamageVisualType.Squish),
            targets: primaryTargetTracker,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        //ChargedExecute
        SearchChannelComponent primaryChannelChargedComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("RectangularAttackSplat", 5),
            searchArea: new RectangularSearchArea(attackWidth, attackLength),
            useBeep: true,
            searchPeriod: 1
        );
        // Keeps the charged search alive through the hold in the same way the weak hold keeps the
        // weak one alive.
        SearchHoldComponent holdComponentCharged = new SearchHoldComponent(
            previousComponent: primaryChannelChargedComponent,
            recycleOnFinish: false
        );
        // Chooses per target between a 1-damage effect and a 2-damage squish effect, according to
        // the predicate below.
        ConditionalTargetEffect primaryConditionalTargetEffect = new ConditionalTargetEffect(
            B: new DamageEffect(new DamageEffect.Push(0), 1),
            A: new DamageEffect(new DamageEffect.Push(0), 2, DamageEffect.DamageVisualType.Squish),
            P: (source, target, abilityLocation, targetLocation) => {
                // Asks the shared tracker whether the weak execute already recorded this target,
                // so the outcome depends on the weak stage running first.
                return primaryTargetTracker.HasTarget(primaryWeakExecuteComponent, target);
            }
        );
        // Runs in the last stage, after the weak execute has filled the tracker.
        ActionComponent primaryChargedExecuteComponent = new SearchExecuteComponent(
            previousComponent: holdComponentCharged,
            effects: primaryConditionalTargetEffect,
            targets: primaryTargetTracker,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        // The screen shake is paired with the charged execute stage only.
        ActionComponent primaryScreenShakeComponent = new ScreenShakeComponent(new Vector3(0, -3.5f), 0.05f);
        //Animation components
        AnimationTriggerComponent primaryReadyComponent = new AnimationTriggerComponent(this, "Channel", true);
        AnimationTriggerComponent walkingComponent = new AnimationTriggerComponent(this, "Walk", false);
        // Idle fires after primaryTravelTime, so it follows the forward step.
        AnimationTriggerComponent idleComponent = new AnimationTriggerComponent(this, "Idle", false, primaryTravelTime);
        AnimationTriggerComponent primaryAttackComponent = new AnimationTriggerComponent(this, "Attack", true);
        // Offset is 0.5 × 5 = 2.5. The stages are cooldown 0.85, then two channel halves of 0.3
        // each (0.6 total), one hold for both searches, and two execute halves of 0.1 each, weak
        // then charged.
        PrimaryAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist * 5,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(ActionStage.Type.Cooldown, 0.85f),
                new ActionStage(
                    type: ActionStage.Type.Channel,
                    duration: primaryChannelTime / 2,
                    components: new ActionComponent[] {
                        primaryMoveComponent,
                        primaryChannelComponent,
                        primaryReadyComponent,
                        walkingComponent,
                        idleComponent
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Channel,
                    duration: primaryChannelTime / 2,
                    components: new ActionComponent[] {
                        primaryChannelChargedComponent
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Hold,
                    duration: 1,
                    components: new ActionComponent[] {
                        holdComponent,
                        holdComponentCharged
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: primaryExecuteTime / 2,
                    components: new ActionComponent[] {
                        primaryWeakExecuteComponent,
                        primaryAttackComponent
                    },
                    actionStartOnly: true
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: primaryExecuteTime / 2,
                    components: new ActionComponent[] {
                        primaryChargedExecuteComponent,
                        primaryScreenShakeComponent
                    },
                    actionStartOnly: true
                )
            }
        );
        //Secondary
        MissileComponent[] missileEffects = new MissileComponent[]
        {
            new DelayedExplosionMissileComponent(
                effectPool: new ObjectPool<AnimatedEffect>("PearSecondaryMissileImpact", 5),
                damage: 0,
                push: 17,
                explodeWaitTime: 0.05f,
                search: new CircularSearchArea(1.5f),
                canBeParried: false
            )
        };
        //Animate pear's hand rising as a launch windup
        AnimationTriggerComponent missileAnimation = new AnimationTriggerComponent(this, "Missile", false);
        // Flies at 15 over 8 units, about 0.53 seconds. The missile component built above explodes
        // 0.05 seconds after it triggers, with 0 damage and a push of 17 in a 1.5 radius.
        LaunchMissileComponent missileComponent = new LaunchMissileComponent(
            caster: this,
            missilePool: new ObjectPool<Missile>("PearSecondaryMissile", 5),
            missileComponents: missileEffects,
            launchSpeed: secondaryMissileSpeed,
            launchDistance: 8f,
            angleOffset: 0
        );
        //Move back component
        ActionComponent specialMove = new MoveComponent(
            caster: this,
            speed: -(secondaryMoveDistance / secondaryMoveTime),
            timeInAction: secondaryMoveTime,
            parryDuration: 0,
            lockFacing: true,
            carryMomentum: false
        );
        // After a 3-second cooldown and a 0.25-second windup, the missile launch and a 2.5-unit
        // backstep at about -16.7 units per second run in the same 0.15-second stage.
        SecondaryAction = new Action(
            caster: this,
            offsetDist: 0.9f,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(
                    type: ActionStage.Type.Cooldown,
                    duration: 3f
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryDelay,
                    components: new ActionComponent[] {
                        missileAnimation
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryMoveTime,
                    components: new ActionComponent[] {
                        missileComponent,
                        specialMove
                    }
                )
            }
        );
        //EatMissile
        EatMissileComponent eatMissileComponent = new EatMissileComponent(
            caster: this,
            missileComponent: missileComponent,
            cooldown: 40,
            missileEatenEffects: new HealEffect(1)
        );
        // A rotation of 180 and a single 1000-second stage hold the eat-missile component and
        // disable falling. The eat component watches this unit's own missile component, has a
        // cooldown of 40 and heals 1.
        PrimaryCombo = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 180,
            stages: new ActionStage[] {
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: 1000,
                    components: new ActionComponent[] {
                        eatMissileComponent,
                        new DisableFallingComponent(this)
                    }
                )
            }
        );

        //SecondaryCharged
        AnimationTriggerComponent sweepChannelAnimation = new AnimationTriggerComponent(this, "Sweep", true);
        AnimationTriggerComponent sweepAttackAnimation = new AnimationTriggerComponent(this, "ReverseSweep", true);
        // Telegraphs a half circle of radius 4. advanceOnStart is 0 here, while the effect execute
        // chained from it uses 1.
        SearchExecuteComponent sweepExecuteArea = new SearchExecuteComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("RadialAttackSplat180", 5),
            searchArea: new SectorSearchArea(radius: sweepRadius, sweep: Mathf.PI),
            advanceOnStart: 0,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Fixed
        );
        // Deals 1 damage with a push of 20 and recycles the search it inherits from
        // sweepExecuteArea.
        SearchExecuteComponent effectExecuteSearch = new SearchExecuteComponent(
            previousComponent: sweepExecuteArea,
            effects: new DamageEffect(new DamageEffect.Push(20), 1),
            targets: null,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        // Both sweeps reuse the same area and effect instances and differ only in rotation (0 or
        // 180) and animation, so changing one component changes both actions.
        PrimaryChargedAction = new Action(this, primaryChargedOffsetDist, 0, new ActionStage[] {
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: sweepReadyTime,
                components: new ActionComponent[] {
                    sweepExecuteArea,
                    sweepChannelAnimation
                }
            ),
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: sweepAttackTime,
                components: new ActionComponent[] {
                    effectExecuteSearch,
                },
                actionStartOnly: true
            )
        });

        // The mirrored sweep uses a rotation of 180 and plays ReverseSweep for its ready stage.
        SecondaryChargedCombo = new Action(this, primaryChargedOffsetDist, 180, new ActionStage[] {
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: sweepReadyTime,
                components: new ActionComponent[] {
                    sweepExecuteArea,
                    sweepAttackAnimation
                }
            ),
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: sweepAttackTime,
                components: new ActionComponent[] {
                    effectExecuteSearch,
                },
                actionStartOnly: true
            )
        });

        //Secondary combo aka back flip
        //Make the search comps for the execute search
        SearchChannelComponent backFlipComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("CircularAttackSplat", 5),
            searchArea: new CircularSearchArea(secondaryComboRadius / 2),
            useBeep: false,
            searchPeriod: 1,
            reset: false,
            searchWaitTime: 0
        );
        // The outer ring has radius 2.5 and a dark splat; the inner back flip ring is 1.25. Both
        // are channelled during the jump with reset set to false.
        SearchChannelComponent backFleeComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("CircularAttackSplatDark", 5),
            searchArea: new CircularSearchArea(secondaryComboRadius),
            useBeep: false,
            searchPeriod: 1,
            reset: false,
            searchWaitTime: 0
        );
        //Make the effect for the execute search
        TargetTracker backFleeTargetTracker = new TargetTracker(true, true);
        // The inner ring deals 2 damage with the squish visual and no push. It shares
        // backFleeTargetTracker with the outer ring.
        ActionComponent backFlipExecute = new SearchExecuteComponent(
            previousComponent: backFlipComponent,
            effects: new DamageEffect(new DamageEffect.Push(0), 2, DamageEffect.DamageVisualType.Squish),
            targets: backFleeTargetTracker,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Fixed
        );
        // The outer ring deals 1 damage with a push of 17 and the knockup visual, through the same
        // tracker as the inner ring.
        ActionComponent backFleeExecute = new SearchExecuteComponent(
            previousComponent: backFleeComponent,
            effects: new DamageEffect(new DamageEffect.Push(17), 1, DamageEffect.DamageVisualType.Knockup),
            targets: backFleeTargetTracker,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        // 4 / 0.33 ≈ 12.1 units per second for 0.33 seconds, which covers 4 units.
        backFlipMoveComponent = new MoveComponent(
            caster: this,
            speed: secondaryComboJumpDistance / secondaryComboJumpTime,
            timeInAction: secondaryComboJumpTime,
            parryDuration: 0,
            lockFacing: true,
            carryMomentum: true,
            preventStacking: false
        );
        ActionComponent jumpComponent = new JumpComponent(this, 3);
        ActionComponent screenShakeComponent = new ScreenShakeComponent(new Vector3(0, -8));
        // Invulnerability lasts exactly the jump time, 0.33 seconds, and ends as the execute stage
        // begins.
        ActionComponent temporaryInvulnerabilityComponent = new AddInvulnerabilityComponent(this, secondaryComboJumpTime);
        AnimationTriggerComponent backFlipAnimation = new AnimationTriggerComponent(this, "Jump", toggle: true);
        // Both components drive the same "Jump" trigger, one with toggle set to true and one with
        // it set to false, in the prepare stage.
        AnimationTriggerComponent backFleeAnimation = new AnimationTriggerComponent(this, "Jump", toggle: false);
        // The finish animation is delayed 0.1 - 0.01 = 0.09 seconds so it lands inside the
        // 0.1-second execute stage.
        AnimationTriggerComponent endBackflipAnimation = new AnimationTriggerComponent(this, "FinishJump", true, secondaryComboExecuteTime - 0.01f);
        // Prepare lasts 0.2 seconds, then a 0.33-second jump moves the unit, makes it invulnerable
        // and channels both rings, then a 0.1-second stage executes both rings with a screen
        // shake.
        SecondaryCombo = new Action(
            caster: this,
            offsetDist: secondaryComboOffsetDist,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryComboPrepareTime,
                    components: new ActionComponent[] {
                        backFleeAnimation,
                        backFlipAnimation
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryComboJumpTime,
                    components: new ActionComponent[] {
                        backFlipMoveComponent,
                        jumpComponent,
                        temporaryInvulnerabilityComponent,
                        backFlipComponent,
                        backFleeComponent
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryComboExecuteTime,
                    components: new ActionComponent[] {
                        backFlipExecute,
                        backFleeExecute,
                        endBackflipAnimation,
                        screenShakeComponent
                    },
                    actionStartOnly: true
                )
            }
        );
        //Init all available uses
        usePrimaryCombo = true;
        // Enables the combos only after all combo actions above exist.
        useSecondaryCombo = true;
        useSecondaryChargedCombo = true;
    }

    /// <summary>
    /// Durations are divided by ActionHaste. JumpSpeed and JumpAttackSpeed use (0.33 + 0.2) / 2 =
    /// 0.265 at haste 1, and the calls with false as a third argument pass a separate value for the
    /// same names through that overload.
    /// </summary>
    protected override void SetAnimationTimes() {
        //Normal attack
        animations.SetAnimationTime("ChannelSpeed", primaryChannelTime / ActionHaste);
        animations.SetAnimationTime("AttackSpeed", primaryExecuteTime / ActionHaste);
        //NormalSpecial
        animations.SetAnimationTime("MissileSpeed", secondaryDelay / ActionHaste, false);
        //Primary combo
        animations.SetAnimationTime("JumpSpeed", ((secondaryComboJumpTime + secondaryComboPrepareTime) / 2) / ActionHaste);
        animations.SetAnimationTime("JumpAttackSpeed", ((secondaryComboJumpTime + secondaryComboPrepareTime) / 2) / ActionHaste);
        animations.SetAnimationTime("JumpSpeed", secondaryComboPrepareTime / ActionHaste, false);
        animations.SetAnimationTime("BackRollSpeed", primaryComboMoveTime / ActionHaste);
        animations.SetAnimationTime("BackRollSpeed", primaryComboMoveTime / ActionHaste, false);
        //Secondary Charged
        animations.SetAnimationTime("SweepChannelSpeed", sweepReadyTime / ActionHaste);
        animations.SetAnimationTime("SweepAttackSpeed", sweepAttackTime / ActionHaste);
    }

    void Start() {
        // Gives the unit the enum type that lists this character's AI variants.
        AINamesType = typeof(PearAI.Type);
    }

    /// <summary>
    /// Reports the reach of the current action, and 10000 for any action not listed here.
    /// </summary>
    public override float DangerRange() {
        if (CurrentAction == PrimaryAction) {
            // The remaining forward step plus 0.5 plus 2. With no step left, this gives 2.5.
            return primaryMoveComponent.GetRemainingMove() + primaryOffsetDist + attackLength;
        } else if (CurrentAction == SecondaryCombo || secondaryCombo) {
            // The remaining jump plus 7.5 plus 2.5, which is 10 more than the remaining move.
            return backFlipMoveComponent.GetRemainingMove() + secondaryComboOffsetDist + secondaryComboRadius;
        } else if (CurrentAction==PrimaryChargedAction || CurrentAction==SecondaryChargedCombo) {
            // 0.25 + 4 = 4.25 for either sweep.
            return (primaryChargedOffsetDist + sweepRadius);
        } else {
            return 10000f;
        }
    }

    protected override void CreateAI() {
        // Builds the default input from the AIType chosen for this unit.
        defaultInput = PearAI.CreateAI(this, AIType);
    }
}
