/*
 * Drives a combat unit that can be controlled either by the player or by an AI input source. It
 * turns input into actions, chains them into combos, handles interrupts such as stuns, parries
 * incoming attacks, and moves player control from one unit to another. Each frame, OnUpdate first
 * checks aggro. It then reads input to start actions, advances and finishes those actions, updates
 * visuals and facing, and finally ticks interrupts and the parry timer. The main shared state is
 * CurrentAction, lastAction with its short combo window, the queued combo flags and the interrupt
 * queue. Derived classes assign the action properties and implement CreateAI, SetAnimationTimes
 * and DangerRange.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// A unit that performs actions.
[RequireComponent(typeof(ActionText))]
public abstract class ActionUnit : Unit, IParryable, IGiveAIInfo, IActionEffectSource, ILevelLayerOptions
{
    // AI
    [SerializeField] private float aggroRadius = 10f; // How close the player has to get to the enemy for it to aggro.
    /// <summary>
    /// Once an enemy aggroes it stays aggroed until the next OnLoadForPlay; enemies that are not
    /// aggroed skip all input and action processing in OnUpdate.
    /// </summary>
    private bool aggroed = false;
    /// <summary>
    /// Player speed is always twice baseSpeed and AI speed is baseSpeed times this ratio, so the
    /// switch methods convert by a factor of 2 / AISpeedRatio.
    /// </summary>
    private float AISpeedRatio = 1f;

    // Inputs
    private Timer lastActionTimer = new Timer(0.2f, 0f);
    /// <summary>
    /// Holds the last action that finished without being canceled, until lastActionTimer ends.
    /// While it is set, the next button press chains into a combo instead of the plain action.
    /// </summary>
    private Action lastAction = null;
    /// <summary>
    /// Read by CanParry; canBeParried decides whether GetParryable exposes this unit, and
    /// canBeRanged is reported by CanBeRanged.
    /// </summary>
    [SerializeField] private bool canParry;
    [SerializeField] private bool canBeParried;
    [SerializeField] private bool canBeRanged;

    // Parrying
    private bool specialCanParry = false;
    /// <summary>
    /// Created only when parryDuration is above zero, so StartParrying must not run on units that
    /// have no parry.
    /// </summary>
    private ObjectPool<Splat> parrySplatPool;
    /// <summary>
    /// The splat shown during a parry, parented to the unit; it is detached and recycled by
    /// StopParrying and by UnloadForPlay.
    /// </summary>
    private Splat currentParry;

    // Action properties
    [System.NonSerialized] public bool usePrimaryCombo;
    /// <summary>
    /// The use* flags turn each combo kind on. The flags without "use" record a combo queued during
    /// the current action; CompleteAction consumes them and ClearCurrentAction resets them.
    /// </summary>
    [System.NonSerialized] public bool useSecondaryCombo;
    [System.NonSerialized] public bool useSecondaryChargedCombo;
    [System.NonSerialized] public bool primaryCombo;
    [System.NonSerialized] public bool secondaryCombo;
    [System.NonSerialized] public bool secondaryChargedCombo;
    /// <summary>
    /// Filled in OnFirstTimeLoadForPlay; RequireComponent guarantees the component is present.
    /// </summary>
    [System.NonSerialized] public ActionText text;
    /// <summary>
    /// Set when an action is activated with writeToFacing. It is the facing used while an action
    /// runs, the direction checked for parries, and the facing reported to action effects.
    /// </summary>
    public Vector3 actionFacing;
    /// <summary>
    /// Reset to 1 on every OnLoadForPlay.
    /// </summary>
    public float CDR = 1f;
    /// <summary>
    /// Changing this through SetActionHaste reruns SetAnimationTimes so animation speeds follow it.
    /// </summary>
    public float ActionHaste { get; private set; } = 1f;

    // Player transfers
    private int playerTransferCharge = 0;

    // Appearance
    [SerializeField] public UnitMaterials materials;
    /// <summary>
    /// Default length of stun, panic, squish and knockup interrupts.
    /// </summary>
    const float stunDamageDuration = 0.75f;

    // Parrying
    [SerializeField] public float parryDuration;
    /// <summary>
    /// Exists only when parryDuration is above zero; OnUpdate only calls UpdateParry in that case.
    /// </summary>
    private Timer parryTimer;
    /// <summary>
    /// These times set both the animation speeds and the matching interrupt durations, so each
    /// animation lasts exactly as long as its interrupt.
    /// </summary>
    private readonly float parryAnimationTime = 0.25f;
    private readonly float getParriedAnimationTime = 0.5f;

    // VFX
    private ObjectPool<AnimatedEffect> transferBlastPool;

    // Start methods:

    public override void OnGive()
    {
        base.OnGive();
        // The int overload of Random.Range excludes its maximum, so this picks an option from 2 to
        // 8. Every such option makes an Enemy AI with AIType 1 to 7; for example, 2 gives AIType
        // 1.
        ApplyOption(UnityEngine.Random.Range(2, 9));
    }

    public override void LoadForPlay()
    {
        base.LoadForPlay();
        // Runs after base loading so the ActionText is filled from the unit's loaded state.
        this.text.LoadActionText(this);
    }

    // Behavior on a unit's first OnLoadForPlay:

    protected override void OnFirstTimeLoadForPlay()
    {
        base.OnFirstTimeLoadForPlay();
        // The ActionText fetched here is used by LoadForPlay and by death messages.
        this.text = GetComponent<ActionText>();

        // Parry timer and splat pool exist only for units that can parry; later code checks
        // parryDuration or null before using them.
        if (this.parryDuration > 0f) {
            this.parryTimer = new Timer(this.parryDuration, 0f);
            this.parrySplatPool = new ObjectPool<Splat>("ParrySplat", 5);
        }
        // Captured only once, on first load, so the multipliers applied on each load do not
        // compound.
        this.baseSpeed = speed;
        this.transferBlastPool = new ObjectPool<AnimatedEffect>("TransferBlast", 1);
    }

    // Behavior on every OnLoadForPlay:

    protected override void OnLoadForPlay()
    {
        base.OnLoadForPlay();
        // The AI is rebuilt on every load, and the aggro flag is cleared, so a reused unit starts
        // fresh.
        CreateAI();
        aggroed = false;
        // Completing the timer ensures a reloaded unit does not start in the middle of a parry.
        if (this.parryDuration > 0f) this.parryTimer.Complete();
        this.CDR = 1f;
        ActionHaste = 1f;

        if (isPlayer) {
            // Player speed is double the base. SwitchToPlayer and SwitchToAI keep this
            // 2:AISpeedRatio relation when control changes mid-level.
            speed = baseSpeed * 2f;
            CurrentInput = PlayerInput.instance;
            Main.player = this;
            // A new player starts with an empty transfer bar.
            playerTransferCharge = 0;
            PlayerTransferBar.instance.UpdateVisual(playerTransferCharge);
            PlayerRing.instance.transform.position = transform.position;
            if (materials != null) materials.SetPlayerMaterial();
        }
        else {
            speed = baseSpeed * AISpeedRatio;
            CurrentInput = defaultInput;
            if (materials != null) materials.SetAIMaterial(GetAIDifficulty());
        }
        // Enemies join the global list here and leave it in UnloadForPlay or SwitchToPlayer.
        if (this.team == Team.Enemy) Main.allEnemies.Add(this);
        if (animations != null) {
            animations.SetWalkSpeed(this.speed);
            animations.SetAnimationTime("ParrySpeed", this.parryAnimationTime, true);
            animations.SetAnimationTime("GetParriedSpeed", this.getParriedAnimationTime, true);
            animations.SetAnimationTime("GetParriedSpeed", this.getParriedAnimationTime, false);
        }
        // Called after speed and haste are reset, so derived classes compute their timings from
        // current values.
        SetAnimationTimes();
    }

    protected abstract void SetAnimationTimes();

    // Behavior on a unit's every UnloadForPlay:

    public override void UnloadForPlay()
    {
        // Detaches the splat before recycling it, so a pooled splat is not left as a child of an
        // unloaded unit.
        if (currentParry != null) {
            currentParry.transform.SetParent(null);
            currentParry.Recycle();
            currentParry = null;
        }
        base.UnloadForPlay();
        // Every action slot that exists is returned to its pool.
        if (PrimaryAction != null) PrimaryAction.Recycle();
        if (SecondaryAction != null) SecondaryAction.Recycle();
        if (PrimaryCombo != null) PrimaryCombo.Recycle();
        if (SecondaryCombo != null) SecondaryCombo.Recycle();
        if (PrimaryChargedAction != null) PrimaryChargedAction.Recycle();
        if (SecondaryChargedCombo != null) SecondaryChargedCombo.Recycle();
        // A new queue drops any interrupts still pending from the last play.
        this.interrupts = new PriorityQueue<Interrupt>();
        if (this.team != Team.Player) Main.allEnemies.Remove(this);
    }

    // Action methods:

    public Action PrimaryAction { get; protected set; } 
    public Action SecondaryAction { get; protected set; }
    public Action PrimaryCombo { get; protected set; }
    public Action SecondaryCombo { get; protected set; }
    public Action PrimaryChargedAction { get; protected set; }
    public Action SecondaryChargedCombo { get; protected set; }
    /// <summary>
    /// Null while idle. ProcessInputs only starts a new action when this is null.
    /// </summary>
    public Action CurrentAction { get; protected set; } = null;
    abstract protected void CreateAI();

    /// <summary>
    /// Switches between PlayerInput.instance and defaultInput as control moves between player and
    /// AI.
    /// </summary>
    protected InputSource CurrentInput { get; private set; }
    /// <summary>
    /// Index into the AINamesType enum. Options shift it by one because option 0 means Player.
    /// </summary>
    protected int AIType = 0;
    protected Type AINamesType;
    protected InputSource defaultInput = new DummyInput();

    // Interrupts

    private PriorityQueue<Interrupt> interrupts = new PriorityQueue<Interrupt>();

    // Player Transfer
    int playerMaxTransferCharge = 4;
    /// <summary>
    /// Used by FinishTransfer to find the units pushed away when control lands on this unit.
    /// </summary>
    CircularSearchArea transferSearchArea = new CircularSearchArea(4f);

    /// <summary>
    /// Reads transfer keys (player only), then starts an action or moves the unit when idle.
    /// </summary>
    private void ProcessInputs()
    {
        if (isPlayer)
        {
            // Transfers
            if (CanTransfer() && PlayerTransferTarget.instance.currentHighlight != this)
            {
                // Pressing Space with a target highlighted enters transfer mode; releasing Space
                // while in transfer mode, with a current or last valid highlight, starts the
                // transfer.
                if (PlayerTransferTarget.instance.currentHighlight != null && !Main.transferMode && Input.GetKeyDown(KeyCode.Space)) {
                    Main.instance.SwitchToTransferMode();
                }
                if (PlayerTransferTarget.instance.currentHighlight != null || PlayerTransferTarget.lastValidHighlight != null)
                    if (Main.transferMode && Input.GetKeyUp(KeyCode.Space)) {
                        StartTransfer(PlayerTransferTarget.instance.currentHighlight);
                    }
            } 
        }

        if (CurrentAction == null)
        {
            // A primary press right after a finished secondary chains to PrimaryCombo; otherwise
            // the plain primary starts, aiming at the input target and opening a parry. If
            // PrimaryCombo is null, ActivateAction returns and nothing starts.
            if (GetPrimaryInput() && PrimaryAction.Ready()) {
                if (SecondaryAction != null && lastAction == SecondaryAction) ActivateAction(PrimaryCombo);
                else ActivateAction(PrimaryAction, true, true);
            }
            else if (GetSecondaryInput() && SecondaryAction.Ready()) {
                // A secondary press chains to SecondaryCombo after a primary, to
                // SecondaryChargedCombo after a charged primary, and otherwise starts the plain
                // secondary aimed at the input target.
                if (lastAction == PrimaryAction)
                    ActivateAction(SecondaryCombo);
                else if (lastAction != null && lastAction == PrimaryChargedAction)
                    ActivateAction(SecondaryChargedCombo);
                else
                    ActivateAction(SecondaryAction, true);
            }
            else {
                Vector3 axes = GetControlAxes();
                // This branch only runs when CurrentAction is null, so the unit moves at full
                // speed times the input axes per second.
                transform.position += axes * speed * (CurrentAction == null ? 1f : 0.5f) * Time.deltaTime;

                if (pivotManager != null && axes.magnitude > 0f) pivotManager.SetLegTargetDirection(axes);

                // Tiny axis values below 0.05 count as standing still for animation, though they
                // still move the unit and turn its legs.
                if (animations != null && axes.magnitude > 0.05f)
                {
                    animations.SetTrigger("Walk", true);
                    animations.SetTrigger("Walk", false);
                }
		else if (animations != null)
		{
		    animations.SetTrigger("Idle", true);
		    animations.SetTrigger("Idle", false);
		}
            }
        }

        if (isPlayer && Main.ingame)
        {
            DebugSquare.UpdateValue("MousePressed", Input.GetMouseButton(0));
            DebugSquare.UpdateValue("PrimaryInput", GetPrimaryInput());
        }

    }

    // Input accessors

    bool GetPrimaryInput()
    {
	// While any interrupt is active, all inputs read as empty, so an interrupted unit can neither
	// start actions nor move.
	if (Interrupted()) return false;
        return CurrentInput.GetPrimaryInput();
    }

    bool GetSecondaryInput()
    {
	if (Interrupted()) return false;
        return CurrentInput.GetSecondaryInput();
    }

    Vector3 GetControlAxes()
    {
	if (Interrupted()) return Vector3.zero;
        return CurrentInput.GetControlAxes();
    }


    // Behaviors during action states

    private void UpdateActions()
    {
        // When the combo window ends, lastAction is cleared, so a later press starts the plain
        // action.
        if (!lastActionTimer.done)
        {
            lastActionTimer.TimerUpdate();
            if (lastActionTimer.done) lastAction = null;
        }

        if (PrimaryAction != null)
        {
            // Only the primary gets the charge permission. When it reports Charged, it is replaced
            // by PrimaryChargedAction, with the primary canceled through Cancel(false).
            PrimaryAction.Update(GetPrimaryInput(), CurrentInput.CanCharge());
            if (CurrentInput.CanParry()) specialCanParry = true;
            if (CurrentAction == PrimaryAction && CurrentAction.result == Action.Result.Charged)
                ActivateAction(PrimaryChargedAction, cancelCurrentAction: true);
        }
        if (SecondaryAction != null)
            SecondaryAction.Update(GetSecondaryInput());
        if (PrimaryCombo != null)
            PrimaryCombo.Update(GetPrimaryInput());
        if (SecondaryCombo != null)
            SecondaryCombo.Update(GetSecondaryInput());
        // Charged actions and the charged combo always receive held input, since they are not tied
        // to a button.
        if (PrimaryChargedAction != null)
            PrimaryChargedAction.Update(true);
        if (SecondaryChargedCombo != null)
            SecondaryChargedCombo.Update(true);

        // A Failed result cancels the action and applies a Panic interrupt lasting
        // stunDamageDuration. Any other non-Normal result cancels the action and goes through
        // CompleteAction, which may chain a combo.
        if (CurrentAction != null && CurrentAction.result == Action.Result.Failed)
        {
            CurrentAction.Cancel(false);
            AddInterrupt(new Interrupt("Panic", stunDamageDuration), Interrupt.panicPriority);
            ClearCurrentAction();
        }
        else if (CurrentAction != null && CurrentAction.result != Action.Result.Normal)
        {
            CurrentAction.Cancel(true);
            CompleteAction();
        }
        

        // Pressing the other button during an enabled action queues the matching combo, which
        // starts when that action completes.
        if (CurrentAction == PrimaryAction && GetSecondaryInput() && useSecondaryCombo) secondaryCombo = true;
        if (CurrentAction == SecondaryAction && GetPrimaryInput() && usePrimaryCombo) primaryCombo = true;
        if (CurrentAction == PrimaryChargedAction && GetSecondaryInput() && useSecondaryChargedCombo) secondaryChargedCombo = true;

        // Done actions finish through CompleteAction so queued combos can fire.
        if (CurrentAction != null && CurrentAction.Done()) CompleteAction();
    }

    /// <summary>
    /// If a combo was queued, the action was not canceled and the follow-up's base action is ready,
    /// the combo starts immediately. It returns early, so the finished action is not recorded as
    /// lastAction.
    /// </summary>
    private void CompleteAction()
    {
        if (CurrentAction == PrimaryAction && secondaryCombo && !CurrentAction.WasCanceled())
        {
            secondaryCombo = false;
            if (SecondaryAction.Ready())
            {
                ActivateAction(SecondaryCombo);
                return;
            }
        }

        else if (CurrentAction == SecondaryAction && primaryCombo && !CurrentAction.WasCanceled())
        {
            primaryCombo = false;
            if (PrimaryAction.Ready())
            {
                ActivateAction(PrimaryCombo);
                return;
            }
        }  
        else if (CurrentAction == PrimaryChargedAction && secondaryChargedCombo && !CurrentAction.WasCanceled()) {
            secondaryChargedCombo = false;
            if (SecondaryAction.Ready()) {
                ActivateAction(SecondaryChargedCombo);
                return;
            }
        } 

        // Finishing a secondary combo also calls Cancel(true) on SecondaryAction, whose readiness
        // gated the combo.
        if (CurrentAction == SecondaryCombo || CurrentAction == SecondaryChargedCombo)
        {
            SecondaryAction.Cancel(true);
        }

        // Only uncanceled actions open the combo window, by setting lastAction and restarting
        // lastActionTimer.
        if (!CurrentAction.WasCanceled())
        {
            lastAction = CurrentAction;
            lastActionTimer.Activate(false);
        }
        ClearCurrentAction();
    }

    /// <summary>
    /// Player only. The cursor turns reddish when the remaining hold ratio is above
    /// holdChargedRatio, yellow for any other hold, cyan when a combo is available, and white
    /// otherwise. The ability icons show cooldown progress.
    /// </summary>
    private void UpdateActionVisuals()
    {
        if (isPlayer && PrimaryAction != null && SecondaryAction != null)
        {
            if (PrimaryAction.CheckStageType(ActionStage.Type.Hold))
                Main.mouseTarget.SetColor(1f - PrimaryAction.GetTimeRatio(ActionStage.Type.Hold) > Action.holdChargedRatio ? new Color(1f, 0.66f, 0.66f) : new Color(1f, 1f, 0.4f));
            else if (CanCombo())
                Main.mouseTarget.SetColor(new Color(0.5f, 1f, 1f));
            else 
                Main.mouseTarget.SetColor(Color.white);
            Main.instance.leftAbilityIcon.UpdateFill(PrimaryAction.GetTimeRatio(ActionStage.Type.Cooldown));
            Main.instance.rightAbilityIcon.UpdateFill(SecondaryAction.GetTimeRatio(ActionStage.Type.Cooldown));
        }
    }

    /// <summary>
    /// True when any of the three combos could be triggered now.
    /// </summary>
    public bool CanCombo() { return CanPrimaryCombo() || CanSecondaryCombo() || CanSecondaryChargedCombo(); }

    public bool CanPrimaryCombo()
    {
        // The base action must be ready and the combo enabled. The secondary must also be running
        // in Execute or Hold, or must be the last finished action still inside the combo window.
        return PrimaryAction.Ready() && usePrimaryCombo && (CurrentAction == SecondaryAction && (SecondaryAction.CheckStageType(ActionStage.Type.Execute) || SecondaryAction.CheckStageType(ActionStage.Type.Hold)) || lastAction == SecondaryAction);
    }

    public bool CanSecondaryCombo()
    {
        // Same rule with the roles swapped: the primary must be executing or held, or must have
        // just finished.
        return SecondaryAction.Ready() && useSecondaryCombo && (CurrentAction == PrimaryAction && (PrimaryAction.CheckStageType(ActionStage.Type.Execute) || PrimaryAction.CheckStageType(ActionStage.Type.Hold)) || lastAction == PrimaryAction);
    }

    public bool CanSecondaryChargedCombo()
    {
        // Follows the same pattern, keyed to PrimaryChargedAction, and uses the secondary's
        // readiness.
        return SecondaryAction.Ready() && useSecondaryChargedCombo && (CurrentAction == PrimaryChargedAction && (PrimaryChargedAction.CheckStageType(ActionStage.Type.Execute) || PrimaryChargedAction.CheckStageType(ActionStage.Type.Hold)) || lastAction == PrimaryChargedAction);
    }

    /// <summary>
    /// Dropping the current action also discards any combos queued during it.
    /// </summary>
    private void ClearCurrentAction()
    {
        CurrentAction = null;
        primaryCombo = false;
        secondaryCombo = false;
        secondaryChargedCombo = false;
    }

    // Interrupt behavior

    public void AddInterrupt(Interrupt newInterrupt, float priority)
    {
        // Dead units ignore interrupts. Otherwise the current action and any parry are canceled,
        // and the animation only switches if the new interrupt became the front of the queue.
        if (dead) return;
        if (CurrentAction != null) {
            CurrentAction.Cancel(true);
            ClearCurrentAction();
        }
        StopParrying();
        interrupts.Add(newInterrupt, priority);
        if (newInterrupt == interrupts.Peek() && animations != null)
        {
            animations.SwitchTo("Base Layer." + newInterrupt.animationName);
            animations.SwitchTo("Base Layer." + newInterrupt.animationName, false);
            if (newInterrupt.animationName == "Knockup") transformAnimations.Knockup(newInterrupt.duration);
            if (newInterrupt.animationName == "Squish") transformAnimations.StartSquish();
        }
    }

    /// <summary>
    /// Interrupts whose Update returns false are removed. The second delegate then returns to Idle
    /// when the queue is empty, or to the new front's animation if it differs from the one at frame
    /// start.
    /// </summary>
    private void UpdateInterrupts()
    {
        Stunned();
        if (interrupts.Count > 0) {
            string currentAnim = interrupts.Peek().animationName;
            interrupts.Remove(
                delegate (Interrupt a) { return !a.Update(); },
                delegate (Interrupt a) {
                    if (interrupts.Count == 0) {
                        
                        if (animations != null) {
                            animations.SwitchTo("Base Layer.Idle");
                            animations.SwitchTo("Base Layer.Idle", false);
                        }
                    }
                    else if (interrupts.Peek().animationName != currentAnim)
                        if (animations != null) {
                            animations.SwitchTo(interrupts.Peek().animationName);
                            animations.SwitchTo(interrupts.Peek().animationName, false);
                        }
                }
            );
        }
    }
    /// <summary>
    /// Any queued interrupt counts, whatever its kind.
    /// </summary>
    public bool Interrupted() { return interrupts.Count > 0; }
    public void AddStun(float stunDuration = stunDamageDuration) { AddInterrupt(new Interrupt("Stun", stunDuration), Interrupt.stunPriority); }

    /// <summary>
    /// Checks for the Stun animation name, so Panic, Squish or Knockup interrupts do not count as
    /// stuns.
    /// </summary>
    public bool Stunned() { return interrupts.Contains(delegate (Interrupt a) { return a.animationName == "Stun"; }); }


    // Parry state

    private void UpdateParry()
    {
        // The parry ends by itself when parryTimer runs out.
        if (!parryTimer.done)
        {
            parryTimer.TimerUpdate();
            if (parryTimer.done) StopParrying();
        }
    }

    // Falling states

    protected override void StartFalling()
    {
        base.StartFalling();
        // An action cannot continue while falling. If the player falls, every enemy is disabled.
        if (CurrentAction != null) {
            CurrentAction.Cancel(true);
            ClearCurrentAction();
        }
        if (isPlayer)
        {
            Main.instance.DisableAllEnemies();
        }
    }

    protected override void DieFromFall()
    {
        // Fall deaths use a fixed death message in place of caster information.
        text.SetDeathInfo("You didn't", "fall far from the tree.", Color.white, Color.white);
        base.DieFromFall();
    }

    // Transition methods

    protected override void OnUpdate()
    {
        // An enemy that is not aggroed returns as soon as the player is beyond aggroRadius in 2D,
        // skipping input, actions, interrupts and parry updates. Inputs run before UpdateActions,
        // so an action started this frame also updates this frame.
        base.OnUpdate();
        if (!isPlayer && !aggroed)
        {
            if (Vector3.Distance(Get2DPosition(),Main.player.Get2DPosition()) < aggroRadius)
            {
                aggroed = true;
                Main.aggroedEnemies.Add(this);
            }
            else return;
        }
        ProcessInputs();
        UpdateActions();
        UpdateActionVisuals();
        if (pivotManager != null && !Interrupted())
        {
            // During an action the unit faces actionFacing. Otherwise the player faces the input
            // target and an aggroed AI faces the player.
            Vector3 enemyTarget = isPlayer || !aggroed ? CurrentInput.GetActionTarget() : Main.player.Get2DPosition();
            Vector3 target = CurrentAction != null ? actionFacing : (enemyTarget - Get2DPosition()).normalized;
            pivotManager.SetTargetDirection(pivotManagerRotation * target);
        }
        UpdateInterrupts();
        if (parryDuration > 0f) UpdateParry();

    }

    // Player transfer

    public void AddPlayerTransferCharge(int amount, Sprite sprite)
    {
        // Charge is capped at playerMaxTransferCharge; for example, 3 plus 2 gives 4, not 5.
        playerTransferCharge = Mathf.Min(playerMaxTransferCharge, playerTransferCharge + amount);
        PlayerTransferBar.instance.SetSprite(playerTransferCharge, amount, sprite);
        PlayerTransferBar.instance.UpdateVisual(playerTransferCharge);
    }

    /// <summary>
    /// A transfer is only possible with a full bar.
    /// </summary>
    public bool CanTransfer() { return playerTransferCharge == playerMaxTransferCharge; }

    /// <summary>
    /// Cancels every action slot that exists, but only the primary and secondary are also recycled.
    /// </summary>
    public void ResetAllAbilities()
    {
        PrimaryAction.Cancel(true);
        SecondaryAction.Cancel(true);
        if (PrimaryCombo != null) PrimaryCombo.Cancel(true);
        if (SecondaryCombo != null) SecondaryCombo.Cancel(true);
        if (PrimaryChargedAction != null) PrimaryChargedAction.Cancel(true);
        if (SecondaryChargedCombo != null) SecondaryChargedCombo.Cancel(true);
        PrimaryAction.Recycle();
        SecondaryAction.Recycle();
    }

    public void SwitchToPlayer()
    {
        isPlayer = true;
        CurrentInput = PlayerInput.instance;
        if (this.team != Team.Player) Main.allEnemies.Remove(this);
        this.team = Team.Player;
        Main.player = this;
        // With AISpeedRatio 1, an AI speed of 3 becomes 6. SwitchToAI divides by the same factor
        // to reverse it.
        speed *= 2f / AISpeedRatio;
        if (materials != null) materials.SetPlayerMaterial();
        if (animations != null) animations.SetWalkSpeed(this.speed);
    }

    /// <summary>
    /// The new team decides whether the unit joins the enemy list; materialsIndex selects the AI
    /// material.
    /// </summary>
    public void SwitchToAI(int materialsIndex = -1, Team otherTeam = Team.Enemy)
    {
        isPlayer = false;
        CurrentInput = defaultInput;
        this.team = otherTeam;
        if (this.team == Team.Enemy) Main.allEnemies.Add(this);
        speed /= 2f / AISpeedRatio;
        if (materials != null) materials.SetAIMaterial(materialsIndex);
        if (animations != null) animations.SetWalkSpeed(this.speed);
    }

    /// <summary>
    /// Runs on the current player. The large invulnerability protects it during the transfer and is
    /// cleared in FinishTransfer.
    /// </summary>
    private void StartTransfer(ActionUnit newPlayer)
    {
        Main.instance.SwitchTimeBackToNormal();
        PlayerRing.instance.StartTransfer(newPlayer);
        PlayerTransferBar.instance.UpdateVisual(0);
        playerTransferCharge = 0;
        AddInvulnerability(1000f);
    }

    /// <summary>
    /// Runs on the unit taking control, while Main.player still names the old player. The old
    /// player takes this unit's AI difficulty and team before SwitchToPlayer reassigns Main.player.
    /// The new player then heals, resets its abilities and pushes nearby units away with
    /// zero-damage hits at speed 12.
    /// </summary>
    public void FinishTransfer()
    {
        Main.player.SetAI(GetAIDifficulty());
        Main.player.SwitchToAI(GetAIDifficulty(), this.team);
        Main.player.invulnerabilityTime = 0f;
        SwitchToPlayer();
        playerTransferCharge = 0;
        Heal(1);
        ResetAllAbilities();
        foreach (Unit unit in transferSearchArea.GetTargets(Get2DPosition(), Vector3.zero, 1f))
        {
            if (unit != this) {
                unit.Damage(0, new LoseScreen.TextInfo(), this, null, (unit.Get2DPosition() - Get2DPosition()).normalized * 12f, DamageEffect.DamageVisualType.None);
                transferBlastPool.Give().transform.position = Get2DPosition();
            }
        }
    }

    // Parrying

    public bool CanParry()
    {
        // A primary that is ready can parry, as can one in its Channel stage with less than
        // parryDuration left. For example, max 1.0, elapsed 0.7 and parryDuration 0.4 gives 0.3 <
        // 0.4, so it can parry.
        if (!canParry) return false;
        return PrimaryAction.Ready() || (PrimaryAction.CheckStageType(ActionStage.Type.Channel) && PrimaryAction.GetMaxTime(ActionStage.Type.Channel) - PrimaryAction.GetTime(ActionStage.Type.Channel) < this.parryDuration);
    }

    public bool CheckParry(IParryable parryable)
    {
        // A parry succeeds only if input allowed one, the parry timer is running and the attacker
        // faces against actionFacing (negative dot product). It then returns false so the damage
        // is cancelled, and the attacker is told it was parried.
        if (specialCanParry && parryDuration > 0f && !parryTimer.done && parryable != null && Vector3.Dot(actionFacing, parryable.GetParryDirection()) < 0f)
        {
            StopParrying();
            PrimaryAction.Recycle();
            ClearCurrentAction();
            AddInterrupt(new Interrupt("Parry", parryAnimationTime), Interrupt.parryPriority);
            parryable.GetParried(this, actionFacing);
            return false;
        }
        return true;
    }

    // Damage

    protected override bool OnDamage(int damage, LoseScreen.TextInfo castingMethodInfo, ActionUnit caster, IParryable parryable, Vector3 velocity, DamageEffect.DamageVisualType damageType)
    {
        // The player takes no damage during transfer mode, though true is still returned.
        if (isPlayer && Main.transferMode) return true;
        if (!CheckParry(parryable)) return false;

        // Squish and knockup need transformAnimations; otherwise the hit stuns, unless the unit is
        // already stunned.
        if (damageType == DamageEffect.DamageVisualType.Squish && transformAnimations != null)
            AddInterrupt(new Interrupt("Squish", stunDamageDuration), Interrupt.squishPriority);
        else if (damageType == DamageEffect.DamageVisualType.Knockup && transformAnimations != null)
            AddInterrupt(new Interrupt("Knockup", stunDamageDuration), Interrupt.knockupPriority);
        else if (!Stunned())
            AddStun(stunDamageDuration);

        // Aggro, level time and death info are only applied when the base damage handling goes
        // through.
        if (!base.OnDamage(damage, castingMethodInfo, caster, parryable, velocity, damageType)) return false;

        if (!isPlayer)
        {
            aggroed = true;
            Main.aggroedEnemies.Add(this);
        }
        else
        {
            // Each point of damage taken by the player shortens the level time by 2, so 3 damage
            // takes 6.
            Main.instance.ShortenLevelTime(2 * damage);
            CameraShake.instance.AddForce(new Vector3(-5f, 0f, 0f));
        }
        if (health <= 0)
            text.SetDeathInfo(caster != null ? caster.text.killNameInfo : new LoseScreen.TextInfo(), castingMethodInfo);
        return true;
    }

    /// <summary>
    /// Needs parryTimer and parrySplatPool, which exist only when parryDuration is above zero;
    /// ActivateAction checks this before calling.
    /// </summary>
    public void StartParrying()
    {
        parryTimer.Activate();
        currentParry = parrySplatPool.Give();
        currentParry.transform.SetParent(transform);
        currentParry.Place(transform.position, Quaternion.LookRotation(actionFacing, Vector3.up), 1.25f);
        animations.SetTrigger("Primary", true);
    }

    /// <summary>
    /// Safe to call on units without parry, since both the timer and the splat are null-checked.
    /// </summary>
    private void StopParrying()
    {
        if (parryTimer != null) parryTimer.Complete();
        if (currentParry != null) {
            currentParry.transform.SetParent(null);
            currentParry.Recycle();
            currentParry = null;
        }
    }

    public bool CanBeParried() { return this.canBeParried; }

    public bool CanBeRanged() { return this.canBeRanged; }

    /// <summary>
    /// A unit can attack unless its primary is on cooldown or it is interrupted.
    /// </summary>
    public virtual bool CanAttack() { return !PrimaryAction.CheckStageType(ActionStage.Type.Cooldown) && !Interrupted(); }

    public Vector3 GetParryDirection() { return actionFacing; }

    public void GetParried(ActionUnit U, Vector3 direction)
    {
        // A parried combo passes its base action to Parry, and other actions pass null. The unit
        // is then interrupted and knocked back along the parrier's facing at speed 12.
        if (CurrentAction == PrimaryCombo) CurrentAction.Parry(PrimaryAction);
        else if (CurrentAction == SecondaryCombo) CurrentAction.Parry(SecondaryAction);
        else CurrentAction.Parry(null);
        ClearCurrentAction();
        AddInterrupt(new Interrupt("GetParried", getParriedAnimationTime), Interrupt.getParriedPriority);
        collisionAgent.AddVelocity(direction * 12f);
    }

    // Utility methods

    private void ActivateAction(Action newAction, bool writeToFacing = false, bool parry = false, bool cancelCurrentAction = false)
    {
        if (newAction == null) return;
        if (parry) specialCanParry = false;

        if (cancelCurrentAction)
            CurrentAction.Cancel(false);
        CurrentAction = newAction;
        if (writeToFacing)
        {
            // Facing is recomputed from the input target only when asked, which happens for plain
            // primary and secondary starts.
            actionFacing = (CurrentInput.GetActionTarget() - transform.position).normalized;
            SetRotation(Quaternion.LookRotation(actionFacing, Vector3.up));
            if (pivotManager != null) pivotManager.SetLegTargetDirection(actionFacing);
        }    
        // A parry opens whenever the parry flag is set and the unit has a parry duration.
        if (parry && parryDuration > 0f) StartParrying();
        CurrentAction.Activate(actionFacing);
    }

    private void OnMouseEnter()
    {
        // Hovering over a loaded unit makes it the AI tracker's target.
        if (LoadedForPlay && AITracker.instance != null) {
            AITracker.instance.SetTarget(this);
        }
    }

    public void SetActionHaste(float newActionHaste)
    {
        ActionHaste = newActionHaste;
        SetAnimationTimes();

    }

    public InputSource GetAI() { return CurrentInput; }

    /// <summary>
    /// Combines movement from current input with the collision agent's own predicted travel over
    /// the same time.
    /// </summary>
    public Vector3 GetExpectedTravel(float timeHorizon)
    {
        return CurrentInput.GetControlAxes() * speed * timeHorizon + GetCollisionAgent().ExpectedTravel(timeHorizon);
    }

    ActionUnit IActionEffectSource.GetCaster() { return this; }

    Vector3 IActionEffectSource.GetFacing() { return actionFacing; }

    IParryable IActionEffectSource.GetParryable()
    {
        if (!CanBeParried()) return null;
        return this;
    }

    public float TimeToDanger()
    {
        return PrimaryAction.GetTimeToDanger();
    }

    /// <summary>
    /// Takes the soonest danger among all actions, with 10000 standing for a missing slot. Each
    /// combo adds the time for its prerequisite to finish or charge, unless that part is already
    /// running. For example, when idle, PrimaryCombo gives SecondaryAction's 0.5 to complete plus
    /// 0.2 to danger, which is 0.7.
    /// </summary>
    public float AdvancedTimeToDanger()
    {
        return Mathf.Min
        (
            PrimaryAction != null ? PrimaryAction.GetTimeToDanger() : 10000f,
            SecondaryAction != null ? SecondaryAction.GetTimeToDanger() : 10000f,
            PrimaryCombo != null ? (CurrentAction != PrimaryCombo ? SecondaryAction.GetTimeToComplete() : 0f) + PrimaryCombo.GetTimeToDanger() : 10000f,
            SecondaryCombo != null ? (CurrentAction != SecondaryCombo ? PrimaryAction.GetTimeToComplete() : 0f) + SecondaryCombo.GetTimeToDanger() : 10000f,
            PrimaryChargedAction != null ? (CurrentAction != PrimaryChargedAction ? PrimaryAction.GetTimeToCharge() : 0f) + PrimaryChargedAction.GetTimeToDanger() : 10000f,
            SecondaryChargedCombo != null ? ((CurrentAction != PrimaryChargedAction && CurrentAction != SecondaryChargedCombo) ? PrimaryAction.GetTimeToCharge() : 0f) + (CurrentAction != SecondaryChargedCombo ? PrimaryChargedAction.GetTimeToComplete() : 0f) + SecondaryChargedCombo.GetTimeToDanger() : 10000f
        );
    }

    public string[] GetOptions() {
        // "Player" comes first, so each enum name sits at AIType + 1, matching GetCurrentOption
        // and ApplyOption. An enum with three names gives four options.
        var names = Enum.GetNames(AINamesType);
        string[] finalNames = new string[names.Length + 1];
        finalNames[0] = "Player";
        for (int i = 0; i < names.Length; i++) finalNames[i + 1] = names[i];
        return finalNames;
    }

    public int GetCurrentOption() {
        if (isPlayer) {
            return 0;
        }
        else {
            return AIType + 1;
        }
    }

    public void ApplyOption(int option) {
        // Option 0 makes the unit the player; any other option makes it an Enemy AI with AIType
        // option minus 1.
        if (option == 0) {
            isPlayer = true;
            team = Team.Player;
        } else {
            isPlayer = false;
            team = Team.Enemy;
            AIType = option-1;
        }
    }

    public void SetAI(int difficulty) {
        // Maps a difficulty to an AIType and rebuilds the AI so the change takes effect.
        AIType = UnitAI.GetAIByDifficulty(difficulty);
        CreateAI();

    }

    public int GetAIDifficulty() {
        return UnitAI.GetDifficulty(AIType);
    }

    /// <summary>
    /// Implemented by derived classes.
    /// </summary>
    public abstract float DangerRange();

}
