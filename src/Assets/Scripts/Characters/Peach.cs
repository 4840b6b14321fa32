/*
 * Builds a melee fighter's actions once, when the unit first loads for play, by chaining reusable
 * action components into staged actions, and exposes ranges and animation timings based on the
 * same tuning values. Static constants feed both the component constructors and the public AI
 * ranges, so changing one timing or length shifts the attack, its animation speed and what the AI
 * plans around. Some component instances are shared between actions, such as the ready and execute
 * search pair used by both primary actions. The counter flip hooks incoming damage through
 * PrimaryComboOnDamage, which records the attacker so a conditional stage can branch into the
 * slam.
 */
using UnityEngine;

public class Peach : ActionUnit
{
    [SerializeField]
    private Transform asparagusMissileTransform;
    [SerializeField]
    private Transform asparagusTipTransform;

    //Primary
    public static float primaryChannelTime = 0.3f;
    /// <summary>
    /// The negative distance makes the channel step move the unit backward: with primaryMoveTime
    /// the speed is -1.5 / 0.075 = -20 units per second for 0.075 seconds.
    /// </summary>
    public static float primaryMoveDistance = -1.5f;
    private static float primaryMoveTime = 0.075f;
    public static float primaryLength = 5f;
    private static float primaryReadyTime = 0.2f;
    private static float primaryExecuteTime = 0.125f;
    private static float primaryOffsetDist = 0.5f;
    private static float primaryCooldown = 0.8f;
    /// <summary>
    /// C# runs static initializers in textual order, so this reads primaryLength after it is set: 5
    /// - 1 = 4. Placed above primaryLength it would read 0 and give -1.
    /// </summary>
    public static float AIPrimaryRange = primaryLength - 1f;
    //Primary combo
    private static float primaryComboReadyTime = 0.3f;
    private static float primaryComboSwingTime = 0.25f;
    private static float primaryComboSlamTime = 0.15f;
    private static float primaryComboSlamRadius = 2f;
    /// <summary>
    /// Passed as the counter flip's offset; the other actions here use +0.5.
    /// </summary>
    private static float primaryComboOffsetDist = -2.66f;
    //Secondary combo
    private static float secondaryComboChannelTime = 0.25f;
    private static float secondaryComboAttackTime = 0.15f;
    /// <summary>
    /// 5 + 3 = 8. Used both as the throw's telegraph length and as the missile's launch distance,
    /// so the rectangle shown matches how far the asparagus flies.
    /// </summary>
    private static float secondaryComboLength = primaryLength + 3f;
    //Primary charged
    private static float primaryChargedMoveDistance = 3.5f;
    /// <summary>
    /// 4 + 3.5 = 7.5: the AI primary range plus the lunge of the charged primary. DangerRange also
    /// returns this value while the throw is running.
    /// </summary>
    public static float AIPrimaryChargedRange = AIPrimaryRange + primaryChargedMoveDistance;
    //Secondary
    private static float secondaryAttackLength = 3f;
    private static float secondaryAttackWidth = 1.5f;
    private static float secondaryAttackTime = 0.1f;
    private static float secondaryCooldown = 5f;
    public static float AISecondaryRange = secondaryAttackLength;
    /// <summary>
    /// 0.1 + 0.3 / 2 = 0.25 seconds: the shove duration plus half of the counter flip's ready
    /// window.
    /// </summary>
    public static float AIPrimaryComboLeadTime = secondaryAttackTime + primaryComboReadyTime / 2f;
    //Secondary charged
    private static float secondaryChargedReadyTime = 0.25f;
    private static float secondaryChargedAttackTime = 0.25f;
    /// <summary>
    /// Shared width for the primary's rectangle and the throw's rectangle, so both telegraphs are
    /// the same thickness.
    /// </summary>
    private static float asparagusWidth = 0.625f;

    /// <summary>
    /// Kept as a field, not a local, because GetPrimaryMoveRange compares against it later.
    /// </summary>
    private MoveComponent primaryMoveComponent;
    /// <summary>
    /// DangerRange asks this component which branch it picked, so it has to be reachable after
    /// load.
    /// </summary>
    private ConditionalComponent primaryConditionalMoveComp;
    /// <summary>
    /// Queried by DangerRange for the lunge distance still left during the charged primary.
    /// </summary>
    private MoveComponent primaryChargedMoveComponent;
    /// <summary>
    /// This field, the trigger and the tracker below are filled by PrimaryComboOnDamage when a hit
    /// lands. They must be assigned in OnFirstTimeLoadForPlay before the counter buff can fire.
    /// </summary>
    private ExecuteOnTargetsComponent primaryComboExecute;
    private ITrigger primaryComboSkipStageOnResponse;
    private TargetTracker slamTargetTracker;

    /// <summary>
    /// Damage hook for the counter buff. When an attacking unit is known, it is registered three
    /// ways: as a target of the flip execute (lerp to the asparagus tip plus slam damage), as a
    /// target of the slam tracker, and through the advance trigger so the ready stage can end
    /// early.
    /// </summary>
    private bool PrimaryComboOnDamage(int stackCount, ref int damage, LoseScreen.TextInfo methodInfo, Unit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType = DamageEffect.DamageVisualType.None) {
        if (caster != null) {
            primaryComboExecute.AddTarget(caster);
            primaryComboSkipStageOnResponse.Trigger();
            slamTargetTracker.AddTarget(caster);
            // Reports false for a hit that has a caster; the buff's caller receives this result.
            return false;
        }
        // A hit with no caster registers nothing, so HasTarget stays false and the combo does not
        // take the swing and slam branch.
        return true;
    }

    /// <summary>
    /// Every component built here is created once and reused on each use of its action, so per-use
    /// state lives inside these instances. The fields read by DangerRange and the damage hook are
    /// also assigned here.
    /// </summary>
    protected override void OnFirstTimeLoadForPlay() {
        base.OnFirstTimeLoadForPlay();
        //Primary
        primaryMoveComponent = new MoveComponent(
            caster: this,
            speed: primaryMoveDistance / primaryMoveTime,
            timeInAction: primaryMoveTime,
            parryDuration: parryDuration,
            lockFacing: true,
            carryMomentum: true,
            preventStacking: false
        );
        //Only step back when there is no hole behind
        primaryConditionalMoveComp = new ConditionalComponent(
            this,
            primaryMoveComponent,
            new ActionComponent(),
            (ActionUnit caster) => {
                // Tests the straight path from the unit to 1.5 units behind it, widened by the
                // collider radius. Facing (1, 0) at (0, 0) checks (0, 0) to (-1.5, 0). If that
                // path has holes, the empty ActionComponent runs instead of the move.
                return Pathing.DirectPathHasNoHoles(Get2DPosition(), Get2DPosition() + actionFacing * primaryMoveDistance, GetCollisionAgent().GetColliderRadius());
            }
        );
        // Telegraphs a 0.625 by 5 rectangle during the channel. The hold, ready and execute
        // components below are chained from it through previousComponent.
        SearchChannelComponent asparagusChannelComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("RectangularAttackSplatFull", 5),
            searchArea: new RectangularSearchArea(asparagusWidth, primaryLength),
            useBeep: true,
            searchPeriod: 1,
            reset: true,
            searchWaitTime: 0
        );
        // recycleOnFinish is false so the search keeps going into the ready stage; only the last
        // execute in the chain recycles.
        SearchHoldComponent asparagusHoldComponent = new SearchHoldComponent(
            previousComponent: asparagusChannelComponent,
            recycleOnFinish: false
        );
        // The ready step carries no effects and just advances the search chain. The charged
        // primary reuses this same instance.
        SearchExecuteComponent asparagusReadyComponent = new SearchExecuteComponent(
            previousComponent: asparagusHoldComponent,
            effects: null,
            targets: null,
            advanceOnStart: 1,
            recycleOnFinish: false,
            type: SearchExecuteComponent.Type.Fixed
        );
        // The last link of the chain: 1 damage with a push of 10 along the action facing, then
        // recycling the search. The charged primary shares this instance as well.
        SearchExecuteComponent asparagusExecuteComponent = new SearchExecuteComponent(
            previousComponent: asparagusReadyComponent,
            effects: new DamageEffect(new DamageEffect.Push(10f, DamageEffect.PushType.ActionFacing), 1),
            targets: null,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        // Walking starts only after parryDuration, and idle waits an extra primaryMoveTime so the
        // step back finishes first.
        AnimationTriggerComponent walkingComponent = new AnimationTriggerComponent(this, "Walk", false, parryDuration);
        AnimationTriggerComponent idleComponent = new AnimationTriggerComponent(this, "Idle", false, primaryMoveTime + parryDuration);
        AnimationTriggerComponent readyAnimation = new AnimationTriggerComponent(this, "Ready", true);
        // Stage order is cooldown 0.8, channel 0.3 (telegraph plus optional step back), hold,
        // ready 0.2, then execute 0.125. The hold and ready stages must stay between channel and
        // execute because each search component needs the one before it.
        PrimaryAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(ActionStage.Type.Cooldown, primaryCooldown),
                new ActionStage(
                    type: ActionStage.Type.Channel,
                    duration: primaryChannelTime,
                    components: new ActionComponent[] {
                        asparagusChannelComponent,
                        primaryConditionalMoveComp,
                        walkingComponent,
                        idleComponent
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Hold,
                    duration: 1,
                    components: new ActionComponent[] {
                        asparagusHoldComponent
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: primaryReadyTime,
                    components: new ActionComponent[] {
                        asparagusReadyComponent,
                        readyAnimation
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: primaryExecuteTime,
                    components: new ActionComponent[] {
                        asparagusExecuteComponent
                    },
                    actionStartOnly: true
                )
            }
        );
        //Primary charged
        primaryChargedMoveComponent = new MoveComponent(
            caster: this,
            speed: primaryChargedMoveDistance / primaryExecuteTime,
            timeInAction: primaryExecuteTime,
            parryDuration: 0,
            lockFacing: true,
            carryMomentum: true,
            preventStacking: false
        );
        // The charged primary skips cooldown, channel and hold, starting at the ready stage with
        // the shared ready and execute components. It adds a lunge of 3.5 / 0.125 = 28 units per
        // second for 0.125 seconds, which covers 3.5 units.
        PrimaryChargedAction = new Action(this, primaryOffsetDist, 0, new ActionStage[] {
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: primaryReadyTime,
                components: new ActionComponent[] {
                    asparagusReadyComponent,
                    readyAnimation
                }
            ),
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: primaryExecuteTime,
                components: new ActionComponent[] {
                    asparagusExecuteComponent,
                    primaryChargedMoveComponent
                },
                actionStartOnly: true
            )
        });
        //Primary combo aka counter flip
        ActionEffect lerpToTipEffect = new LerpToTransformEffect(asparagusTipTransform, 0.05f);
        // A default (zero) push with 2 damage and the squish visual. This is applied to countered
        // attackers together with the lerp to the tip.
        ActionEffect slamDamageEffect = new DamageEffect(default(DamageEffect.Push), 2, DamageEffect.DamageVisualType.Squish, true);
        // Targets are added only through PrimaryComboOnDamage, so this execute acts on the units
        // that hit the flip during its ready stage.
        primaryComboExecute = new ExecuteOnTargetsComponent(this, new ActionEffect[] { lerpToTipEffect, slamDamageEffect });
        // Fired from the damage hook so a counter can move the combo on from its ready stage
        // without waiting out the full 0.3 seconds.
        primaryComboSkipStageOnResponse = new AdvanceStageTrigger(this, true, 1, null);
        // Shared with slamExecuteComponent as its target tracker and filled by the damage hook.
        slamTargetTracker = new TargetTracker(true, true);
        // While counterBuffComponent applies this buff during the ready stage, incoming damage is
        // handed to PrimaryComboOnDamage.
        DelegateBasedBuff counterBuff = new DelegateBasedBuff(1);
        counterBuff.OnDamageDelegate = PrimaryComboOnDamage;
        ActionComponent counterBuffComponent = new TemporaryBuffComponent(this, counterBuff);
        SearchChannelComponent slamChannelComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("CircularAttackSplat", 5),
            searchArea: new CircularSearchArea(primaryComboSlamRadius),
            useBeep: false,
            searchPeriod: 1,
            reset: true,
            searchWaitTime: 0
        );
        // Given the tracker filled by the counter hook. It applies 1 damage with a radial push of
        // 10 and the knockup visual inside the 2-unit circle.
        SearchExecuteComponent slamExecuteComponent = new SearchExecuteComponent(
            previousComponent: slamChannelComponent,
            effects: new DamageEffect(new DamageEffect.Push(10f, DamageEffect.PushType.Radial), 1, DamageEffect.DamageVisualType.Knockup),
            targets: slamTargetTracker,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Fixed
        );
        AnimationTriggerComponent flipAnimation = new AnimationTriggerComponent(this, "Flip", true);
        AnimationTriggerComponent flipSkipAnimation = new AnimationTriggerComponent(this, "FlipSkip", true);
        AnimationTriggerComponent endFlipEarlyAnimation = new AnimationTriggerComponent(this, "EndFlipEarly", true);
        ScreenShakeComponent slamScreenShake = new ScreenShakeComponent(new Vector3(0, -7));
        // Stages combine with +. After the 0.3-second ready stage, the swing and the slam are
        // grouped under a node guarded by HasTarget, and a 0.01-second EndFlipEarly stage follows
        // that group.
        PrimaryCombo = new Action(
            this,
            primaryComboOffsetDist,
            0,
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: primaryComboReadyTime,
                components: new ActionComponent[] {
                    counterBuffComponent,
                    flipAnimation
                }
            )
            + (new ActionStageNode(
                () => {
                    // Becomes true only if the damage hook added a caster during the ready stage.
                    return primaryComboExecute.HasTarget();
                },
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: primaryComboSwingTime,
                    components: new ActionComponent[] {
                        flipSkipAnimation,
                        primaryComboExecute,
                        slamChannelComponent
                    }
                )
            )
            + new ActionStage(
                type: ActionStage.Type.Execute,
                duration: primaryComboSlamTime,
                components: new ActionComponent[] {
                    slamExecuteComponent,
                    slamScreenShake
                },
                actionStartOnly: true
            ))
            + new ActionStage(
                type: ActionStage.Type.Execute,
                duration: 0.01f,
                components: new ActionComponent[] {
                    endFlipEarlyAnimation
                }
            )
        );
        //Secondary combo aka asparagus throw
        AnimationTriggerComponent chargedChannelAnimation = new AnimationTriggerComponent(this, "ChargedChannel", true);
        // Telegraphs the throw with a 0.625 by 8 rectangle during the 0.25-second channel.
        SearchExecuteComponent asparagusLaunchArea = new SearchExecuteComponent(
            this,
            new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(asparagusWidth, secondaryComboLength),
            null,
            null,
            1f,
            0f,
            true,
            3,
            true,
            SearchExecuteComponent.Type.Fixed
        );
        DamageEffect asparagusMissileDamage = new DamageEffect(new DamageEffect.Push(10f, DamageEffect.PushType.ActionFacing), 1);
        EffectBasedMissileComponent asparagusMissileEffect = new EffectBasedMissileComponent(asparagusMissileDamage);
        // Launches at speed 25 over the 8-unit throw length, so the flight takes 8 / 25 = 0.32
        // seconds. It starts from asparagusMissileTransform.
        LaunchMissileComponent asparagusLaunchComponent = new LaunchMissileComponent(
            this,
            new ObjectPool<Missile>("AsparagusMissile", 5),
            new MissileComponent[] { asparagusMissileEffect },
            25f,
            secondaryComboLength,
            0f,
            false,
            true,
            asparagusMissileTransform,
            false,
            0f
        );
        SecondaryCombo = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryComboChannelTime,
                    components: new ActionComponent[] {
                        asparagusLaunchArea,
                        chargedChannelAnimation
                    }
                ),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryComboAttackTime,
                    components: new ActionComponent[] {
                        asparagusLaunchComponent
                    },
                    actionStartOnly: true
                )
            }
        );
        // Set after the fact because SecondaryCombo did not exist yet when the damage effect was
        // constructed.
        asparagusMissileDamage.SetCastingAction(SecondaryCombo);
        //Secondary aka shove
        ActionEffect shoveDamage = new DamageEffect(new DamageEffect.Push(14f, DamageEffect.PushType.ActionFacing), 0);
        // The shove deals 0 damage with a push of 14. The impact trigger fires an advance-stage
        // trigger, so contact can move the action past its execute stage.
        ActionEffect shoveAdvanceEffect = new TriggerEffect(TriggerEffect.Type.Impact, new AdvanceStageTrigger(this, true, 1, null));
        SearchExecuteComponent shoveExecuteComponent = new SearchExecuteComponent(
            this,
            new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(secondaryAttackWidth, secondaryAttackLength),
            new ActionEffect[] { shoveDamage, shoveAdvanceEffect },
            null,
            1f,
            0f,
            false,
            1,
            true,
            SearchExecuteComponent.Type.Regular
        );
        // (3 - 0.5) / 0.1 = 25 units per second for 0.1 seconds, which carries the unit 2.5 units,
        // half a unit short of the 3-unit shove area.
        MoveComponent shoveMoveComponent = new MoveComponent(
            caster: this,
            speed: (secondaryAttackLength - 0.5f) / secondaryAttackTime,
            timeInAction: secondaryAttackTime,
            parryDuration: 0,
            lockFacing: true,
            carryMomentum: true,
            preventStacking: false
        );
        AnimationTriggerComponent shoveAnimation = new AnimationTriggerComponent(this, "Shove", true);
        // After a 5-second cooldown, a single 0.1-second execute runs the search, the forward move
        // and the animation together.
        SecondaryAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,
            stages: new ActionStage[] {
                new ActionStage(ActionStage.Type.Cooldown, secondaryCooldown),
                new ActionStage(
                    type: ActionStage.Type.Execute,
                    duration: secondaryAttackTime,
                    components: new ActionComponent[] {
                        shoveExecuteComponent,
                        shoveMoveComponent,
                        shoveAnimation
                    }
                )
            }
        );
        //Secondary charged aka sweep
        ActionEffect sweepDamage = new DamageEffect(new DamageEffect.Push(13f, DamageEffect.PushType.Radial), 1);
        // A sector of radius 5 + 0.5 = 5.5 and angle π, which is half a circle, matching the
        // 180-degree splat.
        SearchChannelComponent sweepChannelComponent = new SearchChannelComponent(
            caster: this,
            splatPool: new ObjectPool<Splat>("RadialAttackSplat180", 5),
            searchArea: new SectorSearchArea(primaryLength + 0.5f, Mathf.PI),
            useBeep: true,
            searchPeriod: 1,
            reset: true,
            searchWaitTime: 0
        );
        // Chained from the sweep channel. It deals 1 damage with a radial push of 13 and recycles
        // the search.
        SearchExecuteComponent sweepExecuteComponent = new SearchExecuteComponent(
            previousComponent: sweepChannelComponent,
            effects: sweepDamage,
            targets: null,
            advanceOnStart: 1,
            recycleOnFinish: true,
            type: SearchExecuteComponent.Type.Regular
        );
        AnimationTriggerComponent sweepAnimation = new AnimationTriggerComponent(this, "Sweep", true);
        // Built with a -60 degree rotation, unlike the 0 used by the other actions here.
        SecondaryChargedCombo = new Action(this, primaryOffsetDist, -60, new ActionStage[] {
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: secondaryChargedReadyTime,
                components: new ActionComponent[] {
                    sweepChannelComponent,
                    sweepAnimation
                }
            ),
            new ActionStage(
                type: ActionStage.Type.Execute,
                duration: secondaryChargedAttackTime,
                components: new ActionComponent[] {
                    sweepExecuteComponent
                },
                actionStartOnly: true
            )
        });
        //Init all available uses
        useSecondaryCombo = true;
        // Set only after every combo action above has been built.
        usePrimaryCombo = true;
        useSecondaryChargedCombo = true;
    }

    /// <summary>
    /// Each clip time is a stage duration divided by ActionHaste, so animations keep pace with
    /// hasted stages. At haste 2, ReadySpeed becomes 0.2 / 2 = 0.1.
    /// </summary>
    protected override void SetAnimationTimes() {
        //Normal attack
        animations.SetAnimationTime("GuardSpeed", parryDuration / ActionHaste);
        // The parryDuration is subtracted because the walking trigger in the channel starts only
        // after that delay.
        animations.SetAnimationTime("ChannelSpeed", (primaryChannelTime - parryDuration) / ActionHaste);
        animations.SetAnimationTime("ReadySpeed", primaryReadyTime / ActionHaste);
        animations.SetAnimationTime("AttackSpeed", primaryExecuteTime / ActionHaste);
        //Shove
        animations.SetAnimationTime("ShoveSpeed", secondaryAttackTime / ActionHaste);
        //Sweep
        animations.SetAnimationTime("SweepReadySpeed", secondaryChargedReadyTime / ActionHaste);
        // The sweep's two clips track the ready and attack stage durations, 0.25 each.
        animations.SetAnimationTime("SweepSpeed", secondaryChargedAttackTime / ActionHaste);
        //Asparagus throw
        animations.SetAnimationTime("ChargedChannelSpeed", secondaryComboChannelTime / ActionHaste);
        animations.SetAnimationTime("ChargedAttackSpeed", secondaryComboAttackTime / ActionHaste);
        //Flip
        animations.SetAnimationTime("StartFlipSpeed", primaryComboReadyTime / ActionHaste);
        animations.SetAnimationTime("FlipSpeed", primaryComboSwingTime / ActionHaste);
        // The three flip clips follow the counter flip's ready, swing and slam stages: 0.3, 0.25
        // and 0.15 seconds.
        animations.SetAnimationTime("FlipDownSpeed", primaryComboSlamTime / ActionHaste);
    }

    void Start() {
        // Gives the unit the enum type that lists this character's AI variants.
        AINamesType = typeof(PeachAI.Type);
    }

    protected override void CreateAI() {
        // Builds the default input from the AIType chosen for this unit.
        defaultInput = PeachAI.CreateAI(this, AIType);
    }

    /// <summary>
    /// Reports how far the current action can reach. Actions not listed here, including the shove,
    /// the counter flip and no action, report 10000.
    /// </summary>
    public override float DangerRange() {
        if (CurrentAction == PrimaryAction) {
            // The remaining step back plus 0.5 offset plus 5 length. With the step skipped, this
            // gives 0 + 0.5 + 5 = 5.5.
            return GetPrimaryMoveRange() + primaryOffsetDist + primaryLength;
        } else if (CurrentAction == PrimaryChargedAction) {
            // The lunge left plus offset and length. Before the lunge moves, this gives 3.5 + 0.5
            // + 5 = 9 if GetRemainingMove reports the full distance.
            return primaryChargedMoveComponent.GetRemainingMove() + primaryOffsetDist + primaryLength;
        } else if (CurrentAction == SecondaryCombo) {
            return AIPrimaryChargedRange;
        } else if (CurrentAction == SecondaryChargedCombo) {
            return primaryLength;
        } else {
            return 10000f;
        }
    }

    private float GetPrimaryMoveRange() {
        // The conditional component picks its branch from the hole check, and only the move branch
        // contributes remaining distance.
        if (primaryConditionalMoveComp.GetActiveComponent() == primaryMoveComponent) {
            return primaryMoveComponent.GetRemainingMove();
        }
        return 0f;
    }
}
