/*
 * Sets up a ranged unit whose six actions are built once, on first load, from shared components.
 * These are a channel-hold-fire carrot shot, a faster charged shot, a grappling hook, a leap
 * combo, a dash-and-jump-back combo, and a three-carrot fan. Some pieces are shared between
 * actions, most notably the hook's hit tracker: the grapple and the leap both read it, so the leap
 * depends on the latest hook. Each damage effect is told its casting action only after that action
 * exists. SetAnimationTimes scales animation speeds by ActionHaste, and Start and CreateAI hook up
 * the AI.
 */
using System;
using UnityEngine;

public class Strawberry : ActionUnit
{
    /// <summary>
    /// Launch points for the three fan carrots; the first is also the launch point of the primary
    /// and charged shots.
    /// </summary>
    [SerializeField] Transform carrotTransform;
    [SerializeField] Transform carrotTransform2;
    [SerializeField] Transform carrotTransform3;

    [SerializeField] Transform grapplingHookTransform;
    [SerializeField] FacingTargetConstraint grappleString;

    [SerializeField] public Missile carrotMissileFromPrefab;

    public static float primaryChannelTime = 0.4f;
    static float primaryHoldTime = 1f;
    static float primaryLaunchMissileTime = 0.25f;
    static float primaryCooldown = 1f;
    static float primaryOffsetDist = 0.25f;
    public static float primaryRange = 7f;
    /// <summary>
    /// Static initializers run in textual order, so primaryRange must stay declared above this
    /// line: 7 + 0.75 = 7.75.
    /// </summary>
    public static float AIPrimaryRange = primaryRange + 0.75f;
    static float primaryMissileSpeed = 22f;
    public static float primaryChargedRange = 10f;
    /// <summary>
    /// 10 + 0.75 = 10.75, relying on the same declaration order.
    /// </summary>
    public static float AIPrimaryChargedRange = primaryChargedRange + 0.75f;
    static float primaryChargedChannelTime = 0.25f;
    static float primaryChargedMissileSpeed = 30f;
    static float secondaryChargedChannelTime = 0.5f;
    static float secondaryReadyTime = 0.125f;
    static float secondaryCooldown = 8f;
    static float secondaryGrappleTime = 0.25f;
    public static float secondaryRange = 12.5f;
    static float secondaryComboChannelTime = 0.1f;
    static float secondaryComboAttackTime = 0.15f;
    static float secondaryComboJumpTime = 0.45f;
    public static float secondaryComboAttackLength = 5.5f;
    static float secondaryComboJumpLength = 6f;
    static float secondaryComboOffsetDist = 0.55f;
    static float primaryComboChannelTime = 0.025f;
    static float primaryComboJumpTime = 0.4f;
    public static float primaryComboDistance = 5f;
    static float primaryComboOffsetDist = 0.25f;
    static float carrotPushAmount = 8f;

    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();

        // Channel search with a RectangularAttackSplat pool and a 1 by primaryRange area; the hold
        // component below wraps this same instance.
        SearchChannelComponent primarySearchChannelComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1f, primaryRange), true, 1f);
        SearchHoldComponent primaryHoldComponent = new SearchHoldComponent(primarySearchChannelComponent, true);

        // Push of carrotPushAmount along the action's facing; each carrot missile carries it
        // through an EffectBasedMissileComponent.
        DamageEffect primaryDamageEffect = new DamageEffect(new DamageEffect.Push(carrotPushAmount, DamageEffect.PushType.ActionFacing));
        LaunchMissileComponent primaryLaunchMissileComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("CarrotMissile", 5),
            new MissileComponent[] { new EffectBasedMissileComponent(primaryDamageEffect) },
            primaryMissileSpeed, primaryRange, 0f, true, true, carrotTransform);

        AnimationTriggerComponent primaryChannelAnimations = new AnimationTriggerComponent(this, "Channel", true);
        AnimationTriggerComponent primaryActionAnimations = new AnimationTriggerComponent(this, "Attack", true);

        // Stages run cooldown 1 s, a 0.4 s channel, a 1 s hold stage, then a 0.25 s launch.
        PrimaryAction = new Action(this, primaryOffsetDist, 0f, 
            new ActionStage(ActionStage.Type.Cooldown, primaryCooldown),
            new ActionStage(ActionStage.Type.Channel, primaryChannelTime, new ActionComponent[] { primarySearchChannelComponent, primaryChannelAnimations }),
            new ActionStage(ActionStage.Type.Hold, primaryHoldTime, new ActionComponent[] { primaryHoldComponent }),
            new ActionStage(ActionStage.Type.Execute, primaryLaunchMissileTime, new ActionComponent[] { primaryLaunchMissileComponent, primaryActionAnimations }, true));
        // The effect is built before its Action, so the casting action can only be set once
        // PrimaryAction exists.
        primaryDamageEffect.SetCastingAction(PrimaryAction);

        SearchExecuteComponent primaryChargedExecuteComponent = new SearchExecuteComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1f, primaryChargedRange), follow: true);
        DamageEffect primaryChargedDamageEffect = new DamageEffect(new DamageEffect.Push(carrotPushAmount, DamageEffect.PushType.ActionFacing));
        LaunchMissileComponent primaryChargedLaunchComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("CarrotMissile", 5),
            new MissileComponent[] { new EffectBasedMissileComponent(primaryChargedDamageEffect) },
            primaryChargedMissileSpeed, primaryChargedRange, 0f, true, true, carrotTransform);

        // The charged shot has no cooldown or hold stage: a 0.25 s channel, then a 0.25 s launch
        // at speed 30 and range 10. It reuses primaryActionAnimations, the same instance
        // PrimaryAction uses.
        PrimaryChargedAction = new Action(this, primaryOffsetDist, 0f, 
            new ActionStage(ActionStage.Type.Channel, primaryChargedChannelTime, new ActionComponent[] { primaryChargedExecuteComponent }),
            new ActionStage(ActionStage.Type.Execute, primaryLaunchMissileTime, new ActionComponent[] { primaryChargedLaunchComponent, primaryActionAnimations }, true));
        primaryChargedDamageEffect.SetCastingAction(PrimaryChargedAction);

        // Zero speed and duration here; the same instance goes to GrappleComponent and also runs
        // in the grapple stage.
        MoveComponent grappleMoveComponent = new MoveComponent(this, 0f, 0f, 0f, true, true, true);
        AdvanceStageTrigger secondarySingleTrigger = new AdvanceStageTrigger(this, true);
        GrappleComponent secondaryGrappleComponent = new GrappleComponent(grappleMoveComponent, secondarySingleTrigger, secondaryGrappleTime);
        // Records hook hits; the no-hit advance, the grapple stage's check and PrimaryCombo all
        // read it.
        MissileTrackHitComponent secondaryTrackHitComponent = new MissileTrackHitComponent();
        DelegateTrigger secondaryDeleteGrappleStringTrigger = new DelegateTrigger(delegate
        {
            grappleString.gameObject.SetActive(false);
        });
        MissileComponent secondaryDeleteGrappleStringMissileComponent = new EffectBasedMissileComponent(new TriggerEffect(TriggerEffect.Type.Finish, secondaryDeleteGrappleStringTrigger));
        // When the hook finishes without hitting anything, this fires secondarySingleTrigger so
        // the action does not sit out the 1000 s launch stage.
        MissileComponent secondaryTriggerMoveComponent = new EffectBasedMissileComponent(new TriggerEffect(TriggerEffect.Type.Finish, new DelegateTrigger(delegate
        {
            if(!secondaryTrackHitComponent.HitAny())
            {
                secondarySingleTrigger.Trigger();
            }
        })));
        // Hook missile at speed 40 and range 12.5; its components track hits, grapple, hide the
        // string and run the no-hit advance.
        LaunchMissileComponent secondaryMissileComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("GrapplingHook", 5),
            new MissileComponent[] { secondaryTrackHitComponent, secondaryGrappleComponent, secondaryDeleteGrappleStringMissileComponent, secondaryTriggerMoveComponent },
            40f, secondaryRange, 0f, true, false, grapplingHookTransform, true);
        // Recycles the last hook when the grapple stage finishes, if one exists.
        DelegateTrigger secondaryDeleteMissileTrigger = new DelegateTrigger(delegate
        {
            Missile lastMissile = secondaryMissileComponent.GetLastMissile();
            if(lastMissile != null)
            {
                lastMissile.Recycle();
            }
        });
        DelegateTrigger secondaryInitializeGrappleString = new DelegateTrigger(delegate
        {
            grappleString.gameObject.SetActive(true);
            // Points the string's first target at the launched hook's visual root.
            grappleString.targets[0] = secondaryMissileComponent.GetLastMissile().GetVisualRoot();
        });
        ActionComponent secondaryDestroyMissileMC = new TriggerComponent(TriggerComponent.Type.Finish, secondaryDeleteMissileTrigger);
        ActionComponent secondaryInitializeGrappleStringMC = new TriggerComponent(TriggerComponent.Type.Start, secondaryInitializeGrappleString);
        // Invulnerable for the 0.25 s the grapple stage lasts.
        ActionComponent secondaryInvulnComponent = new AddInvulnerabilityComponent(this, secondaryGrappleTime);

        AnimationTriggerComponent secondaryReadyAnimationComponent = new AnimationTriggerComponent(this, "GrappleChannel", true);
        AnimationTriggerComponent secondaryGrappleAnimationComponent = new AnimationTriggerComponent(this, "Grapple", true);

        TriggerComponent secondaryReturnToIdleAfterImpact = new TriggerComponent(TriggerComponent.Type.Start, new DelegateTrigger(delegate 
        {
            animations.SwitchTo("Idle");
        }));

        // Chained with +: an 8 s cooldown, a 0.125 s ready animation, and a 1000 s launch stage
        // that secondarySingleTrigger advances. Then come the grapple stage, paired with the
        // hook's HitAny check, and a 0.01 s stage that switches back to Idle.
        SecondaryAction = new Action(this, primaryOffsetDist, 0f, 
            new ActionStage(ActionStage.Type.Cooldown, secondaryCooldown) +
            (new ActionStage(ActionStage.Type.Execute, secondaryReadyTime, new ActionComponent[] { secondaryReadyAnimationComponent }) +
            (new ActionStage(ActionStage.Type.Execute, 1000f, 
                new ActionComponent[] { secondaryMissileComponent, secondaryInitializeGrappleStringMC }) + 
            new ActionStageNode(() => { return secondaryTrackHitComponent.HitAny(); }, 
                new ActionStage(ActionStage.Type.Execute, secondaryGrappleTime,
                new ActionComponent[] { grappleMoveComponent, secondaryInvulnComponent, secondaryDestroyMissileMC, secondaryGrappleAnimationComponent })) +
            new ActionStage(ActionStage.Type.Execute, 0.01f, new ActionComponent[] { secondaryReturnToIdleAfterImpact }))));

        // Speed is distance over time, 5 / 0.4 = 12.5 per second, so the 0.4 s leap covers 5
        // units.
        MoveComponent primaryComboMoveComponent = new MoveComponent(this, primaryComboDistance/primaryComboJumpTime, primaryComboJumpTime, 0f);
        JumpComponent jumpComponent = new JumpComponent(this, 2.25f);
        AnimationTriggerComponent leapChannelAnimation = new AnimationTriggerComponent(this, "LeapChannel", true);
        AnimationTriggerComponent leapAnimation = new AnimationTriggerComponent(this, "Leap");
        // The first stage is paired with the hook tracker's HitAny check, tying the leap to
        // whether the last grapple connected.
        PrimaryCombo = new Action(this, primaryComboOffsetDist, 0f, 
            new ActionStageNode(()=>{ return secondaryTrackHitComponent.HitAny(); }, 
                new ActionStage(ActionStage.Type.Execute, primaryComboChannelTime, new ActionComponent[] { leapChannelAnimation })) +
            new ActionStage(ActionStage.Type.Execute, primaryComboJumpTime, new ActionComponent[] { primaryComboMoveComponent, jumpComponent, leapAnimation }));


        // A 1.5 by 5.5 area, the same length the dash below covers.
        SearchChannelComponent secondaryComboSearchChannelComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1.5f, secondaryComboAttackLength), false, 1f, false, 0f);
        ActionEffect secondaryComboDamageEffect = new DamageEffect(new DamageEffect.Push(20f, DamageEffect.PushType.ActionFacing));
        // A hit during the dash fires an AdvanceStageTrigger on impact, next to the push of 20.
        ActionEffect secondaryComboAdvanceEffect = new TriggerEffect(TriggerEffect.Type.Impact, new AdvanceStageTrigger(this, true));
        SearchExecuteComponent secondaryComboExecuteComponent = new SearchExecuteComponent(secondaryComboSearchChannelComponent,
            new ActionEffect[] { secondaryComboDamageEffect, secondaryComboAdvanceEffect });
        // 5.5 / 0.15 ≈ 36.7 per second, so the 0.15 s dash covers the 5.5-unit search length.
        MoveComponent secondaryComboAttackMoveComponent = new MoveComponent(this, secondaryComboAttackLength/secondaryComboAttackTime,
            secondaryComboAttackTime, 0f);
        // The negative speed, -6 / 0.45 ≈ -13.3 per second, reverses the dash direction over the
        // 0.45 s jump.
        MoveComponent secondaryComboBackUpMoveComponent = new MoveComponent(this, -secondaryComboJumpLength/secondaryComboJumpTime, 
            secondaryComboJumpTime, 0f);
        JumpComponent secondaryComboJumpComponent = new JumpComponent(this, 3f);
        // The invulnerability and the pivot disabling below both last secondaryComboJumpTime, the
        // whole jump stage.
        ActionComponent secondaryComboInvulnerabilityComponent = new AddInvulnerabilityComponent(this, secondaryComboJumpTime);
        AnimationTriggerComponent secondaryComboChannelAnimation = new AnimationTriggerComponent(this, "SecondaryComboChannel", true);
        AnimationTriggerComponent secondaryComboAttackAnimation = new AnimationTriggerComponent(this, "SecondaryComboAttack", true);
        AnimationTriggerComponent secondaryComboWalkAnimation = new AnimationTriggerComponent(this, "Walk");
        AnimationTriggerComponent secondaryComboIdleAnimation = new AnimationTriggerComponent(this, "Idle", false, secondaryComboAttackTime);
        AnimationTriggerComponent secondaryComboJumpAnimation = new AnimationTriggerComponent(this, "SecondaryComboJump", true);
        AnimationTriggerComponent secondaryComboUnJumpAnimation = new AnimationTriggerComponent(this, "SecondaryComboJump", false);
        DisablePivotsComponent secondaryComboDisablePivots = new DisablePivotsComponent(this, secondaryComboJumpTime);
        ActionStage secondaryComboJump = new ActionStage(ActionStage.Type.Execute, secondaryComboJumpTime, new ActionComponent[] { secondaryComboInvulnerabilityComponent,
            secondaryComboBackUpMoveComponent, secondaryComboJumpComponent, secondaryComboJumpAnimation, secondaryComboUnJumpAnimation, secondaryComboDisablePivots });
        // A 0.1 s channel, then a 0.15 s dash, then the jump-back stage paired with HitTargets,
        // tying it to whether the dash hit anything.
        SecondaryCombo = new Action(this, secondaryComboOffsetDist, 0f, new ActionStage(ActionStage.Type.Execute, secondaryComboChannelTime,
            new ActionComponent[] { secondaryComboSearchChannelComponent, secondaryComboChannelAnimation })
            + (new ActionStage(ActionStage.Type.Execute, secondaryComboAttackTime, new ActionComponent[] { secondaryComboExecuteComponent,
            secondaryComboAttackMoveComponent, secondaryComboAttackAnimation, secondaryComboWalkAnimation, secondaryComboIdleAnimation }, true) +
            new ActionStageNode(() => { return secondaryComboExecuteComponent.HitTargets(); },
            secondaryComboJump)));


        // Three search splats at rotations 0, 20 and -20, matching the angle offsets of the three
        // carrots below.
        SearchExecuteComponent primaryChargedComboExecuteComponent = new SearchExecuteComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1f, primaryChargedRange), follow: true);
        SearchExecuteComponent secondaryClosedProngedExecuteComponent = new SearchExecuteComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1f, primaryChargedRange), follow: true, rotationAngle: 20);
        SearchExecuteComponent secondaryOpenProngedChargedExecuteComponent = new SearchExecuteComponent(this, new ObjectPool<Splat>("RectangularAttackSplat", 5),
            new RectangularSearchArea(1f, primaryChargedRange), follow: true, rotationAngle: -20);
        // One effect shared by all three carrot missiles, so each reports SecondaryChargedCombo as
        // its casting action.
        DamageEffect primaryChargedComboDamageEffect = new DamageEffect(new DamageEffect.Push(carrotPushAmount, DamageEffect.PushType.ActionFacing));
        LaunchMissileComponent primaryChargedComboLaunchComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("CarrotMissile", 5),
            new MissileComponent[] { new EffectBasedMissileComponent(primaryChargedComboDamageEffect) },
            primaryChargedMissileSpeed, primaryChargedRange, 0f, true, true, carrotTransform);
        LaunchMissileComponent secondaryClosedProngedLaunchComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("CarrotMissile", 5),
            new MissileComponent[] { new EffectBasedMissileComponent(primaryChargedComboDamageEffect) },
            primaryChargedMissileSpeed, primaryChargedRange, 0f, true, true, carrotTransform2, angleOffset: 20);
        LaunchMissileComponent secondaryOpenProngedChargedLaunchComponent = new LaunchMissileComponent(this, new ObjectPool<Missile>("CarrotMissile", 5),
            new MissileComponent[] { new EffectBasedMissileComponent(primaryChargedComboDamageEffect) },
            primaryChargedMissileSpeed, primaryChargedRange, 0f, true, true, carrotTransform3, angleOffset: -20);
        AnimationTriggerComponent chargedComboChannelAnimation = new AnimationTriggerComponent(this, "ChargedComboChannel", true);

        SecondaryChargedCombo = new Action(this, primaryOffsetDist, 0f, 
            new ActionStage(ActionStage.Type.Execute, secondaryChargedChannelTime,
                        new ActionComponent[] { primaryChargedComboExecuteComponent, secondaryClosedProngedExecuteComponent, secondaryOpenProngedChargedExecuteComponent, 
                        chargedComboChannelAnimation }),
            new ActionStage(ActionStage.Type.Execute, primaryLaunchMissileTime, new ActionComponent[] { primaryChargedComboLaunchComponent, secondaryClosedProngedLaunchComponent,
                secondaryOpenProngedChargedLaunchComponent }, true));
        // Set once SecondaryChargedCombo exists, as with the other effects.
        primaryChargedComboDamageEffect.SetCastingAction(SecondaryChargedCombo);   

        // Turns on the inherited flags for the three combos built above.
        usePrimaryCombo = true;
        useSecondaryCombo = true;
        useSecondaryChargedCombo = true;
    }

    protected override void SetAnimationTimes()
    {
        // Each speed is a stage duration divided by ActionHaste; haste 2 makes the 0.25 s attack
        // take 0.125 s. The channel clip gets the channel time minus parryDuration, and GuardSpeed
        // gets parryDuration.
        animations.SetAnimationTime("ChannelSpeed", (primaryChannelTime - parryDuration) / ActionHaste, true);
        animations.SetAnimationTime("AttackSpeed", primaryLaunchMissileTime / ActionHaste, true);
        animations.SetAnimationTime("GrappleChannelSpeed", secondaryReadyTime/ActionHaste, true);
        animations.SetAnimationTime("GrappleSpeed", secondaryGrappleTime / ActionHaste, true);
        animations.SetAnimationTime("GuardSpeed", parryDuration / ActionHaste, true);

        animations.SetAnimationTime("SecondaryComboChannelSpeed", secondaryComboChannelTime / ActionHaste, true);
        animations.SetAnimationTime("SecondaryComboAttackSpeed", secondaryComboAttackTime / ActionHaste, true);
        animations.SetAnimationTime("SecondaryComboJumpSpeed", secondaryComboJumpTime/ActionHaste, true);
        // Set for both values of the last argument, as the leap speed is below.
        animations.SetAnimationTime("SecondaryComboJumpSpeed", secondaryComboJumpTime/ActionHaste, false);

        animations.SetAnimationTime("ChargedComboChannelSpeed", secondaryChargedChannelTime / ActionHaste, true);
        animations.SetAnimationTime("ChargedComboAttackSpeed", primaryLaunchMissileTime/ActionHaste, true);

        animations.SetAnimationTime("LeapChannelSpeed", primaryComboChannelTime / ActionHaste, true);
        animations.SetAnimationTime("LeapSpeed", primaryComboJumpTime/ActionHaste, true);
        animations.SetAnimationTime("LeapSpeed", primaryComboJumpTime/ActionHaste, false);
    }

    void Start()
    {
        // Names the enum that AI types come from; CreateAI then builds the AI from AIType.
        AINamesType = typeof(StrawberryAI.Type);
    }

    protected override void CreateAI()
    {
        defaultInput = StrawberryAI.CreateAI(this, AIType);
    }

    public override float DangerRange()
    {
        return 10000f;
    }
}
