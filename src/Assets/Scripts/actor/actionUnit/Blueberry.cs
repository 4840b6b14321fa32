/*
 * Builds every Blueberry action once on first load and shares buff-potato state with BuffPotato.
 * The primary is a short lunge followed by a rectangular hit. The charged primary dashes and runs
 * a flip stage gated by whether its search hit anything. The secondary hands out a BuffPotato that
 * channels a PotatoBuff onto this unit. The primary combo teleports, strikes and recycles the
 * newest buff potato. The secondary combo spawns a neutral Potato unit and knocks up around it,
 * and the charged secondary kicks behind. Static ranges derived from the timings are exposed for
 * the AI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Blueberry : ActionUnit
{
    private ObjectPool<BuffPotato> buffPotatoPool;
    /// <summary>
    /// Holds the spawned Potato units. It is created with argument 1, unlike the buff potato pool.
    /// </summary>
    private ObjectPool<Unit> potatoPool;
    public SpawnUnitComponent potatoSpawnComponent;
    private ConditionalComponent primaryMoveComponent;
    private MoveComponent primaryForwardMoveComponent;
    private MoveComponent primaryBackMoveComponent;
    /// <summary>
    /// Buff potatoes, newest last. The secondary's trigger appends to it, BuffPotato reads the
    /// previous entry to space its orbit, and both BuffPotato and the combo trigger remove entries.
    /// </summary>
    public List<BuffPotato> potatoes = new List<BuffPotato>();

    /// <summary>
    /// Set by BuffPotato.BindToUnit and cleared once its buff is applied. OnRecycle recycles it if
    /// it is still set.
    /// </summary>
    public BuffPotato previewPotato;

    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();
        

        potatoPool = new ObjectPool<Unit>("Potato", 1);
        buffPotatoPool = new ObjectPool<BuffPotato>("BuffPotato");

        // Speed is distance over time: 1.25 / 0.05 = 25 units/s, so the lunge covers 1.25 units.
        primaryForwardMoveComponent = new MoveComponent(this, primaryTravelDistance / primaryTravelTime, primaryTravelTime, parryDuration, lockFacing: true, carryMomentum: true);
        // A third of the forward speed in reverse: about −8.33 units/s.
        primaryBackMoveComponent = new MoveComponent(this, -primaryTravelDistance / primaryTravelTime / 3, primaryTravelTime, parryDuration, lockFacing: true, carryMomentum: true);

        // The predicate checks for an enemy within 0.25 units and a 60-degree cone in front of the
        // caster.
        primaryMoveComponent = new ConditionalComponent(this, primaryBackMoveComponent, primaryForwardMoveComponent,
            caster => Main.instance.UnitHasEnemyInFront(caster, 0.25f, Mathf.Deg2Rad * 60));

        AnimationTriggerComponent primaryAnimation = new AnimationTriggerComponent(this, "Primary", toggle: true);
        AnimationTriggerComponent walkAnimation = new AnimationTriggerComponent(this, "Walk", false);
        AnimationTriggerComponent idleAnimation = new AnimationTriggerComponent(this, "Idle", false, primaryTravelTime);


        SearchChannelComponent searchChannelComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("RectangularAttackSplat"), 
            new RectangularSearchArea(width: primaryWidth, length: primaryLength), 
            useBeep: true, 
            searchPeriod: 1f, 
            reset: true);

        SearchHoldComponent searchHoldComponent = new SearchHoldComponent(searchChannelComponent, false);

        AnimationTriggerComponent readyAnimation = new AnimationTriggerComponent(this, "Ready", toggle: true);

        // Sets the PrimaryToggle animator bool when the stage starts. It runs alongside
        // readyAnimation in the execute stage.
        TriggerComponent toggleReadyAnimation = new TriggerComponent(TriggerComponent.Type.Start, new DelegateTrigger(() => {
            animations.ToggleBool("PrimaryToggle", true);
            }));

        // Built on the hold component, which is built on the channel search. The hit pushes with
        // strength 10 along the action's facing and deals 1 damage.
        SearchExecuteComponent executeComponent = new SearchExecuteComponent(searchHoldComponent, 
            new DamageEffect(new DamageEffect.Push(10, DamageEffect.PushType.ActionFacing), 1, DamageEffect.DamageVisualType.None));
        
        // Stages: 1 s cooldown, 0.25 s channel with the forward lunge, hold, then a 0.125 s
        // strike.
        PrimaryAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Cooldown, primaryCooldown),
            new ActionStage(ActionStage.Type.Channel, primaryChannelTime, new ActionComponent[] { primaryAnimation, primaryForwardMoveComponent, walkAnimation, idleAnimation, searchChannelComponent }),
            new ActionStage(ActionStage.Type.Hold, 1, searchHoldComponent),
            new ActionStage(ActionStage.Type.Execute, primaryAttackTime, new ActionComponent[] { executeComponent, 
                readyAnimation, toggleReadyAnimation }, true)
        );

        // The same width as the primary, but 4 units long. reset is false here, unlike the other
        // channel searches.
        SearchChannelComponent primaryChargedSearchComponent = new SearchChannelComponent(this, new ObjectPool<Splat>("RectangularAttackSplat"),
            new RectangularSearchArea(width: primaryWidth, length: primaryChargedAttackLength),
            useBeep: false,
            searchPeriod: 1f, 
            reset: false);
        
        // On impact, this effect fires an AdvanceStageTrigger on this unit, with arguments true
        // and 1.
        ActionEffect jumpEffect = new TriggerEffect(TriggerEffect.Type.Impact, new AdvanceStageTrigger(this, true, 1));
        SearchExecuteComponent primaryChargedExecuteComponent = new SearchExecuteComponent(primaryChargedSearchComponent, jumpEffect);

        // 4 / 0.1 = 40 units/s for 0.1 s, so the dash spans the 4-unit search length.
        MoveComponent primaryChargedAttackMoveComponent = new MoveComponent(this, primaryChargedAttackLength / primaryChargedAttackTime, primaryChargedAttackTime);
        // The flip moves 3 / 0.25 = 12 units/s for the 0.25 s jump stage.
        MoveComponent primaryChargedFlipMoveComponent = new MoveComponent(this, primaryChargedFlipLength / primaryChargedJumpTime, primaryChargedJumpTime);
        JumpComponent jumpComponent = new JumpComponent(this, 2);
        // Invulnerability and pivot disabling last exactly as long as the jump stage.
        ActionComponent invulnComponent = new AddInvulnerabilityComponent(this, primaryChargedJumpTime);
        AnimationTriggerComponent primaryChargedAnimation = new AnimationTriggerComponent(this, "FlipChannel", toggle: true);
        AnimationTriggerComponent flipAnimation = new AnimationTriggerComponent(this, "Flip", toggle: true);
        AnimationTriggerComponent flipBackAnimation = new AnimationTriggerComponent(this, "Flip");
        AnimationTriggerComponent primaryChargedWalkAnimation = new AnimationTriggerComponent(this, "Walk", false);
        AnimationTriggerComponent primaryChargedIdleAnimation = new AnimationTriggerComponent(this, "Idle", false, primaryChargedAttackTime);
        ActionComponent disablePivotsComponent = new DisablePivotsComponent(this, primaryChargedJumpTime);

        // Stages are joined with +. The flip stage is wrapped in an ActionStageNode whose
        // condition is whether the charged execute component hit targets.
        PrimaryChargedAction = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Execute, primaryChargedChannelTime, new ActionComponent[] { primaryChargedSearchComponent, primaryChargedAnimation }) +
            (new ActionStage(ActionStage.Type.Execute, primaryChargedAttackTime, new ActionComponent[] { primaryChargedExecuteComponent, primaryChargedAttackMoveComponent, primaryChargedWalkAnimation, primaryChargedIdleAnimation }, true) +
            new ActionStageNode(
                () => primaryChargedExecuteComponent.HitTargets(),
                new ActionStage(ActionStage.Type.Execute, primaryChargedJumpTime, new ActionComponent[] { invulnComponent, primaryChargedFlipMoveComponent, jumpComponent,
                flipAnimation, flipBackAnimation, disablePivotsComponent })
                ))
            );

        // Captured by both the buff trigger and destroyEffect closures. It holds the most recently
        // handed-out buff potato and stays null until the secondary first runs.
        BuffPotato newPotato = null;
        TriggerComponent buffTrigger = new TriggerComponent(TriggerComponent.Type.Start, new DelegateTrigger(() => {
            newPotato = buffPotatoPool.Give();
            // Appended before binding, so it sits at the end of potatoes, where BuffPotato looks
            // up the entry before it.
            potatoes.Add(newPotato);
            newPotato.BindToUnit(this, new PotatoBuff());

        }));
        AnimationTriggerComponent meditateAnimation = new AnimationTriggerComponent(this, "Meditate", true);
        AnimationTriggerComponent meditateAnimationBack = new AnimationTriggerComponent(this, "Meditate", false);

        // A 5 s cooldown, then a 0.5 s meditate stage that spawns the buff potato at its start.
        SecondaryAction = new Action(
            caster: this,
            offsetDist: 0,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Cooldown, secondaryCooldown),
            new ActionStage(ActionStage.Type.Execute, secondaryExecuteTime, new ActionComponent[] { buffTrigger, meditateAnimation, meditateAnimationBack })
            );

        // Covers 4 units in half the 0.5 s combo stage.
        TeleportComponent teleportComponent = new TeleportComponent(this, primaryComboTeleportDistance, primaryComboTeleportTime / 2);
        // The strike after the teleport pushes with strength 17 along the facing and deals 1
        // damage.
        SearchExecuteComponent executeSearchComponent = new SearchExecuteComponent(this,
            new ObjectPool<Splat>("RectangularAttackSplat"),
            new RectangularSearchArea(width: primaryWidth, length: primaryLength),
            new DamageEffect(new DamageEffect.Push(17, DamageEffect.PushType.ActionFacing), 1, DamageEffect.DamageVisualType.None),
            advanceOnStart: 3);
        ActionComponent teleportAnimation = new AnimationTriggerComponent(this, "Teleport");
        ActionComponent teleportFromAnimation = new AnimationTriggerComponent(this, "Teleport", true);
        ActionComponent disableComponent = new DisablePivotsComponent(this, 10000);

        // The combo's strike stage uses up the newest buff potato: it recycles it and removes it
        // from the list.
        TriggerComponent destroyEffect = new TriggerComponent(TriggerComponent.Type.Start, new DelegateTrigger(() =>
        {
            newPotato.Recycle();
            potatoes.Remove(newPotato);
        }));

        // A 0.5 s teleport stage with pivots disabled, then a 0.125 s strike stage.
        PrimaryCombo = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Execute, primaryComboTeleportTime, new ActionComponent[] { teleportComponent, teleportAnimation, disableComponent }),
            new ActionStage(ActionStage.Type.Execute, primaryAttackTime, new ActionComponent[] { executeSearchComponent, teleportFromAnimation, destroyEffect })

            );
        

        AnimationTriggerComponent potatoAnimation = new AnimationTriggerComponent(this, "Potato", toggle: true);
        // Public so that other code can reach the spawner. Spawned potatoes are neutral.
        potatoSpawnComponent = new SpawnUnitComponent(this, potatoPool, neutral: true);

        TargetTracker secondaryComboTracker = new TargetTracker(true, true);
        // Reads GetLastSpawnedUnit when the stage starts. The spawn component comes earlier in the
        // same stage's component list.
        TriggerComponent trackPotato = new TriggerComponent(TriggerComponent.Type.Start, new DelegateTrigger(() => {
            secondaryComboTracker.AddTarget(potatoSpawnComponent.GetLastSpawnedUnit());
        }));

        // Searches a radius-2 circle through secondaryComboTracker. It pushes radially with
        // strength 15, deals 0 damage and plays the Knockup visual.
        SearchExecuteComponent searchExecutePotato = new SearchExecuteComponent(this,
            splatPool: new ObjectPool<Splat>("CircularAttackSplat"),
            searchArea: new CircularSearchArea(secondaryComboRadius),
            effects: new DamageEffect(new DamageEffect.Push(15, DamageEffect.PushType.Radial), 0, DamageEffect.DamageVisualType.Knockup),
            targets: secondaryComboTracker,
            advanceOnStart: 3);
        
        // The single 0.15 s stage is offset 1.5 units ahead of the caster.
        SecondaryCombo = new Action(
            caster: this,
            offsetDist: secondaryComboOffsetDist,
            rotationAngleDegrees: 0,

            new ActionStage(ActionStage.Type.Execute, secondaryComboTime, new ActionComponent[] { potatoSpawnComponent, potatoAnimation, trackPotato, searchExecutePotato })
            );

        // A sector of π radians (a half circle) with radius 2.5. It pushes radially with strength
        // 15 and deals 1 damage.
        SearchExecuteComponent kickAttackSearch = new SearchExecuteComponent(this,
        splatPool: new ObjectPool<Splat>("RadialAttackSplat180"),
        searchArea: new SectorSearchArea(secondaryChargedComboRadius, Mathf.PI),
        effects: new DamageEffect(new DamageEffect.Push(15, DamageEffect.PushType.Radial), 1, DamageEffect.DamageVisualType.None),
        advanceOnStart: 3);

        ActionComponent kickAnimation = new AnimationTriggerComponent(this, "Kick", toggle: true);
        ActionComponent kickAnimationBack = new AnimationTriggerComponent(this, "Kick");
        ActionComponent kickDisablePivotsComponent = new DisablePivotsComponent(this, 10000);

        // A rotation of 180 degrees turns the half circle to face behind the caster.
        SecondaryChargedCombo = new Action(
            caster: this,
            offsetDist: primaryOffsetDist,
            rotationAngleDegrees: 180,

            new ActionStage(ActionStage.Type.Execute, secondaryChargedComboTime, new ActionComponent[] { kickAttackSearch, kickAnimation,
            kickAnimationBack, kickDisablePivotsComponent })
            );

        
        usePrimaryCombo = true;
        useSecondaryCombo = true;
        useSecondaryChargedCombo = true;
    }

    /// <summary>
    /// Static initializers run in declaration order, so each derived range below may only read
    /// fields declared above it. A later field would still read 0.
    /// </summary>
    private static float primaryOffsetDist = 0.25f;

    private static float primaryTravelTime = 0.05f;
    public static float primaryTravelDistance = 1.25f;
    public static float primaryChannelTime = 0.25f;
    private static float primaryAttackTime = 0.125f;

    private static float primaryLength = 1.25f;
    private static float primaryWidth = 1.25f;

    private static float primaryCooldown = 1.0f;
    /// <summary>
    /// 0.25 + 0.25 + 1.25 + 1.25 = 3.0 units.
    /// </summary>
    public static float AIPrimaryRange = 0.25f + primaryOffsetDist + primaryTravelDistance + primaryLength;

    private static float secondaryExecuteTime = 0.5f;
    private static float secondaryCooldown = 5f;
    private static float secondaryComboRadius = 2;
    public static float secondaryComboOffsetDist = 1.5f;
    public static float secondaryComboTime = 0.15f;

    /// <summary>
    /// 0.25 + 1.5 + 2 = 3.75 units.
    /// </summary>
    public static float AISecondaryComboRange = 0.25f + secondaryComboOffsetDist + secondaryComboRadius;

    private static float primaryChargedAttackLength = 4;
    private static float primaryChargedChannelTime = 0.1f;
    private static float primaryChargedAttackTime = 0.1f;
    private static float primaryChargedFlipLength = 3;
    private static float primaryChargedJumpTime = 0.25f;

    private static float primaryComboTeleportDistance = 4f;
    private static float primaryComboTeleportTime = 0.5f;
    /// <summary>
    /// The teleport replaces the lunge: 3.0 + 4 − 1.25 = 5.75 units.
    /// </summary>
    public static float AIPrimaryComboRange = AIPrimaryRange + primaryComboTeleportDistance - primaryTravelDistance;

    private static float secondaryChargedComboTime = 0.25f;
    private static float secondaryChargedComboRadius = 2.5f;

    protected override void SetAnimationTimes()
    {
        animations.SetAnimationTime("ChannelSpeed", primaryChannelTime / ActionHaste);
        animations.SetAnimationTime("AttackSpeed", primaryAttackTime / ActionHaste);

        animations.SetAnimationTime("MeditateSpeed", secondaryExecuteTime / ActionHaste);
        animations.SetAnimationTime("MeditateSpeed", secondaryExecuteTime / ActionHaste, arms: false);
        animations.SetAnimationTime("PotatoSpeed", secondaryComboTime / ActionHaste);

        animations.SetAnimationTime("FlipChannelSpeed", primaryChargedChannelTime / ActionHaste);
        animations.SetAnimationTime("FlipExecuteSpeed", primaryChargedAttackTime / ActionHaste);
        animations.SetAnimationTime("FlipSpeed", primaryChargedJumpTime / ActionHaste);
        animations.SetAnimationTime("FlipSpeed", primaryChargedJumpTime / ActionHaste, arms: false);

        animations.SetAnimationTime("KickSpeed", secondaryChargedComboTime / ActionHaste);
        animations.SetAnimationTime("KickSpeed", secondaryChargedComboTime / ActionHaste, arms: false);

        // The arm layer's teleport speed uses the strike time, while the body layer uses the
        // teleport time.
        animations.SetAnimationTime("TeleportSpeed", primaryAttackTime / ActionHaste);
        animations.SetAnimationTime("TeleportSpeed", primaryComboTeleportTime / ActionHaste, arms: false);

    }

    private void Start()
    {
        AINamesType = typeof(BlueberryAI.Type);
    }

    protected override void CreateAI()
    {
        defaultInput = BlueberryAI.CreateAI(this, AIType);
    }

    public override float DangerRange()
    {
        // Returns 10000 for every action.
        return 10000;
    }

    private float GetPrimaryMoveRange()
    {
        return primaryForwardMoveComponent.GetRemainingMove();
    }

    /// <summary>
    /// Estimates how far ahead a potato would land. Take the remaining forward lunge during the
    /// primary, or the full 1.25 travel otherwise, minus the collider radius, plus the 1.5 combo
    /// offset. During the secondary the result is 0.
    /// </summary>
    public float AIRangedPotatoMoveDist()
    {
        if (CurrentAction == PrimaryAction) return GetPrimaryMoveRange() - collisionAgent.GetColliderRadius() + secondaryComboOffsetDist;
        if (CurrentAction == SecondaryAction) return 0;
        return primaryTravelDistance - collisionAgent.GetColliderRadius() + secondaryComboOffsetDist;
    }

    /// <summary>
    /// Recycles a buff potato that is still set as the preview, so it goes back to its pool along
    /// with this unit.
    /// </summary>
    public override void OnRecycle()
    {
        base.OnRecycle();

        if (previewPotato != null)
        {
            previewPotato.Recycle();
        }
    }
}
