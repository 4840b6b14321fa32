/*
 * Runs one action as a tree of ActionStage nodes. Construction makes sure the tree holds a Ready
 * stage and indexes every stage by type. Activate aims the action and leaves the root. Update
 * spends each frame's time on stage timers, moving to the first child whose predicate passes and
 * falling back to the root when none does. Input during Update decides whether a Channel is
 * cancelled, a Hold ends Charged, or the stage simply advances. The result field reports Failed,
 * Charged or Completed to the caller, and effects may set it mid-update. The GetTimeTo methods
 * walk the same tree to estimate time until danger or charge.
 */
using System.Collections.Generic;
using UnityEngine;

public class Action
{
    /// <summary>
    /// HoldTimeMeasure gives what a Hold stage adds in GetTimeHelper; StagePredicate marks where
    /// that walk stops.
    /// </summary>
    private delegate float HoldTimeMeasure(ActionStageNode current, ActionStageNode start, float res);
    private delegate bool StagePredicate(ActionStageNode current);

    public enum Result
    {
        Normal,
        Failed,
        Charged,
        Completed
    }
    /// <summary>
    /// Reset to Normal at the start of Activate, Update and Cancel; Update returns as soon as
    /// anything, including a DamageEffect, sets it otherwise.
    /// </summary>
    public Result result;
    public LoseScreen.TextInfo killMethodInfo;

    private static float parryCooldown = 1.5f;
    /// <summary>
    /// Share of a Hold that must pass before releasing counts as Charged; ChargeHoldMeasure uses
    /// the same share.
    /// </summary>
    public static float holdChargedRatio = 0.5f;

    private float offsetDist = 1f;
    private bool canceled;
    private float rotationAngleDegrees;

    /// <summary>
    /// Holds the stages of each type in preorder tree order, so an index means the n-th stage of
    /// that type met walking from the root; CheckStage and the indexed getters rely on this.
    /// </summary>
    private Dictionary<ActionStage.Type, List<ActionStage>> stagesByType = new Dictionary<ActionStage.Type, List<ActionStage>>();

    private ActionStageNode rootStage;
    public ActionStage currentStage;

    private ActionUnit caster;

    /// <summary>
    /// Links the stages into a single chain from last to first, so stages[0] becomes the root; the
    /// array must hold at least one stage.
    /// </summary>
    public Action(ActionUnit caster, float offsetDist, float rotationAngleDegrees, params ActionStage[] stages)
    {
        ActionStageNode rootStage = stages[stages.Length - 1];
        for (int i = stages.Length - 2; i >= 0; i--)
        {
            rootStage = stages[i] + rootStage;
        }

        Initialize(caster, offsetDist, rotationAngleDegrees, rootStage);
    }

    public Action(ActionUnit caster, float offsetDist, float rotationAngleDegrees, ActionStageNode rootStage)
    {
        Initialize(caster, offsetDist, rotationAngleDegrees, rootStage);
    }


    private void Initialize(ActionUnit caster, float offsetDist, float rotationAngleDegrees, ActionStageNode rootStage)
    {
        this.caster = caster;

        this.offsetDist = offsetDist;
        this.rotationAngleDegrees = rotationAngleDegrees;

        // A Normal root gets a new Ready stage placed before its first child, built with the
        // node's ~ and + operators; any other non-Ready root gets a Ready stage prepended. Either
        // way stagesByType[Ready][0], used by Cancel and Recycle, exists.
        if (rootStage.stage.type != ActionStage.Type.Ready)
        {
            if (rootStage.stage.type == ActionStage.Type.Normal)
            {
                rootStage = ~rootStage + (new ActionStage(ActionStage.Type.Ready, 0f, null) + rootStage.children[0]);
            }
            else
            {
                rootStage = new ActionStage(ActionStage.Type.Ready, 0f, null) + rootStage;
            }
        }

        // Indexing and casting-action setup run on the final tree, so the added Ready stage is
        // included.
        FormStagesByType(rootStage);
        rootStage.SetCastingAction(this);

        this.currentStage = rootStage.stage;
        this.rootStage = rootStage;
    }

    /// <summary>
    /// Preorder walk: a node's stage is added before its children's.
    /// </summary>
    private void FormStagesByType(ActionStageNode current)
    {
        if (!stagesByType.ContainsKey(current.stage.type))
        {
            stagesByType[current.stage.type] = new List<ActionStage>();
        }

        stagesByType[current.stage.type].Add(current.stage);

        if (current.children != null)
        {
            foreach (ActionStageNode child in current.children)
            {
                FormStagesByType(child);
            }
        }
    }

    /// <summary>
    /// Moves to the first child whose predicate P passes, in list order; with no children or no
    /// match it returns to the root stage, so actions loop. Non-Ready stages start their timer, and
    /// reaching Ready clears the canceled flag.
    /// </summary>
    public void AdvanceStage(bool triggerOnFinish = true)
    {
        if (triggerOnFinish)
        {
            currentStage.OnFinish();
        }

        ActionStageNode next = null;
        for (int i = 0; currentStage.node.children != null && i < currentStage.node.children.Count; i++)
        {
            if (currentStage.node.children[i].P())
            {
                next = currentStage.node.children[i];
                break;
            }
        }

        if (next == null)
        {
            currentStage = rootStage.stage;
        }
        else
        {
            currentStage = next.stage;
        }

        currentStage.OnStart();
        if (currentStage.type != ActionStage.Type.Ready) currentStage.timer.Activate(false);
        else canceled = false;
    }


    /// <summary>
    /// The direction is turned about the Y axis by rotationAngleDegrees; the tree is activated at
    /// direction * offsetDist, then AdvanceStage(false) leaves the root without firing its
    /// OnFinish.
    /// </summary>
    public void Activate(Vector3 direction)
    {
        result = Result.Normal;

        direction = Quaternion.Euler(0f, rotationAngleDegrees, 0f) * direction;
        rootStage.Activate(direction * offsetDist, direction);

        AdvanceStage(false);
    }

    public void Update(bool input, bool canCharge = true)
    {
        result = Result.Normal;

        // The frame's time is scaled by ActionHaste; one frame can run through several stages
        // because the leftover remainder is spent on the next one.
        float deltaTime = Time.deltaTime * caster.ActionHaste;
        ActionStage.Type oldType = currentStage.type;
        // Stops when the action is back at Ready or the frame's time is used up.
        while (currentStage.type != ActionStage.Type.Ready && deltaTime > 0f)
        {
            // Normal stages are timed with CDR instead of ActionHaste: with haste 2 and CDR 1.5, a
            // 0.1 s frame is 0.2 here and becomes 0.2 / 2 * 1.5 = 0.15.
            if (currentStage.type == ActionStage.Type.Normal)
            {
                deltaTime = deltaTime / caster.ActionHaste * caster.CDR;
            }
            else if (oldType == ActionStage.Type.Normal)
            {
                deltaTime = deltaTime / caster.CDR * caster.ActionHaste;
            }

            currentStage.timer.AddTime(-deltaTime);
            // The stage's Update gets deltaTime less the timer's remainder, the time spent in this
            // stage, plus its current and max times.
            currentStage.Update(deltaTime - currentStage.timer.GetRemainder(),
                                currentStage.timer.GetTime(),
                                currentStage.timer.GetMaxTime());
            // An effect can set result during the stage update; stop so the caller sees it this
            // frame.
            if (result != Result.Normal)
            {
                return;
            }
            if (currentStage.type == ActionStage.Type.Ready)
            {
                return;
            }
            deltaTime = currentStage.timer.GetRemainder();

            TryAdvanceStage(input, canCharge);
            oldType = currentStage.type;
            if (result != Result.Normal)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Releasing input in a Channel cancels the action. Releasing in a Hold gives Charged when
    /// canCharge is set and 1 minus the timer's ratio exceeds holdChargedRatio (a ratio of 0.3
    /// gives 0.7 &gt; 0.5); otherwise the Hold advances. A Hold whose timer runs out with input
    /// held yields Failed, and any other finished stage advances.
    /// </summary>
    private void TryAdvanceStage(bool input, bool canCharge)
    {
        if (!input && currentStage.type == ActionStage.Type.Channel)
        {
            Cancel(true);
        }
        else if (!input && currentStage.type == ActionStage.Type.Hold)
        {
            if (canCharge && 1f - currentStage.timer.GetTimeRatio() > holdChargedRatio)
            {
                result = Result.Charged;
            }
            else
            {
                AdvanceStage();
            }
        }
        else if (currentStage.timer.done)
        {
            if (currentStage.type == ActionStage.Type.Hold)
            {
                result = Result.Failed;
            }
            else
            {
                AdvanceStage();
            }
        }
    }


    /// <summary>
    /// Cancels the whole tree and jumps to the first Cooldown stage in preorder, or to the first
    /// Ready stage when there is none. The canceled flag stays set until AdvanceStage reaches Ready
    /// or Recycle runs, and clearAnim switches the animator back to Idle.
    /// </summary>
    public void Cancel(bool clearAnim = true)
    {
        result = Result.Normal;

        rootStage.Cancel();

        if (stagesByType.ContainsKey(ActionStage.Type.Cooldown))
        {
            currentStage = stagesByType[ActionStage.Type.Cooldown][0];
        }
        else
        {
            currentStage = stagesByType[ActionStage.Type.Ready][0];
        }
        currentStage.OnStart();
        // The chosen stage may have a null timer, which is skipped.
        if (currentStage.timer != null)
        {
            currentStage.timer.Activate(false);
        }
        canceled = true;

        if (caster.animations != null && clearAnim)
        {
            caster.animations.SwitchTo("Base Layer.Idle", true, false);
            caster.animations.SwitchTo("Base Layer.Idle", false, false);
        }
    }

    public bool WasCanceled()
    {
        return canceled;
    }

    public bool CheckStageType(ActionStage.Type type)
    {
        return currentStage.type == type;
    }

    /// <summary>
    /// Returns false when the type is absent or the index is past its list, rather than throwing.
    /// </summary>
    public bool CheckStage(ActionStage.Type type, int index)
    {
        return stagesByType.ContainsKey(type) && stagesByType[type].Count > index && currentStage == stagesByType[type][index];
    }

    public int GetStageIndexWithinType()
    {
        return stagesByType[currentStage.type].IndexOf(currentStage);
    }

    public bool Charging()
    {
        return currentStage.type == ActionStage.Type.Channel || currentStage.type == ActionStage.Type.Hold;
    }

    public bool ReadyOrChannel()
    {
        return currentStage.type == ActionStage.Type.Ready || currentStage.type == ActionStage.Type.Channel;
    }

    public bool Ready()
    {
        return currentStage.type == ActionStage.Type.Ready;
    }

    public bool Done()
    {
        return (currentStage.type == ActionStage.Type.Normal || currentStage.type == ActionStage.Type.Ready);
    }

    /// <summary>
    /// Sums across every stage of the type; if the type is absent both sums are 0 and the float
    /// division gives NaN.
    /// </summary>
    public float GetTimeRatio(ActionStage.Type type)
    {
        float time = GetTime(type);
        float maxTime = GetMaxTime(type);

        return time / maxTime;
    }

    /// <summary>
    /// Totals the max timer times of every stage of the type; 0 when no stage has it.
    /// </summary>
    public float GetMaxTime(ActionStage.Type type)
    {
        if (!stagesByType.ContainsKey(type)) return 0f;

        float maxTime = 0f;
        for (int i = 0; i < stagesByType[type].Count; i++)
        {
            maxTime += stagesByType[type][i].timer.GetMaxTime();
        }

        return maxTime;
    }

    public float GetTime(ActionStage.Type type)
    {
        if (!stagesByType.ContainsKey(type)) return 0f;

        float time = 0f;
        for (int i = 0; i < stagesByType[type].Count; i++)
        {
            time += stagesByType[type][i].timer.GetTime();
        }

        return time;
    }

    /// <summary>
    /// The indexed forms read a single stage and return 0 for a missing type or an out-of-range
    /// index.
    /// </summary>
    public float GetTimeRatio(ActionStage.Type type, int i)
    {
        if (!stagesByType.ContainsKey(type) || stagesByType[type].Count <= i) return 0f;

        return stagesByType[type][i].timer.GetTimeRatio();
    }

    public float GetMaxTime(ActionStage.Type type, int i)
    {
        if (!stagesByType.ContainsKey(type) || stagesByType[type].Count <= i) return 0f;

        return stagesByType[type][i].timer.GetMaxTime();
    }

    public float GetTime(ActionStage.Type type, int i)
    {
        if (!stagesByType.ContainsKey(type) || stagesByType[type].Count <= i) return 0f;

        return stagesByType[type][i].timer.GetTime();
    }

    /// <summary>
    /// Returns 0 during Hold or Execute. During Channel it returns the summed time of all Channel
    /// stages; otherwise it returns their full summed max time, e.g. 0.8 for one 0.8 s Channel
    /// while Ready.
    /// </summary>
    public float RemainingChargeTime()
    {
        if (currentStage.type != ActionStage.Type.Hold && currentStage.type != ActionStage.Type.Execute)
        {
            if (currentStage.type != ActionStage.Type.Channel)
            {
                return GetMaxTime(ActionStage.Type.Channel);
            }
            else
            {
                return GetTime(ActionStage.Type.Channel);
            }
        }
        return 0f;
    }

    /// <summary>
    /// Only the starting Hold counts: it subtracts max minus current timer time, but never more
    /// than res, so the total cannot drop below 0. With res 0.4, max 1 and time 0.7, it returns
    /// max(-0.4, -0.3) = -0.3, giving 0.1.
    /// </summary>
    private float DangerHoldMeasure(ActionStageNode current, ActionStageNode start, float res)
    {
        if (current == start && res > 0f)
        {
            return Mathf.Max(-res, -(current.stage.timer.GetMaxTime() - current.stage.timer.GetTime()));
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Depth-first estimate from current: a node meeting stopPred costs 0; otherwise the cheapest
    /// child path is taken and this node's time is added. res starts at 10000 and a childless node
    /// returns it unchanged, so a branch that never meets stopPred counts as 10000. The start node
    /// adds its current timer time, others their full max time, and Hold nodes use holdMeasure
    /// instead. With useHaste, that node's time is divided by CDR for Normal stages and by
    /// ActionHaste otherwise. A Channel start with 0.2 left whose child stops gives 0 + 0.2.
    /// </summary>
    private float GetTimeHelper(ActionStageNode current, ActionStageNode start, HoldTimeMeasure holdMeasure, StagePredicate stopPred, bool useHaste = false)
    {
        if (stopPred(current))
        {
            return 0f;
        }

        float res = 10000f;
        if (current.children == null) return res;
        for (int i = 0; i < current.children.Count; i++)
        {
            res = Mathf.Min(res, GetTimeHelper(current.children[i], start, holdMeasure, stopPred));
        }

        if (current.stage.type == ActionStage.Type.Hold)
        {
            return res + holdMeasure(current, start, res) / (useHaste ? caster.ActionHaste : 1f);
        }

        return res + (current == start ? current.stage.timer.GetTime() : current.stage.timer.GetMaxTime()) / (useHaste ? (current.stage.type == ActionStage.Type.Normal ? caster.CDR : caster.ActionHaste) : 1f);
    }

    /// <summary>
    /// Stops at the first stage flagged isDangerous and applies haste scaling.
    /// </summary>
    public float GetTimeToDanger()
    {
        return GetTimeHelper(currentStage.node,
                    currentStage.node,
                    DangerHoldMeasure,
                    current => current.stage.isDangerous,
                    true);
    }

    /// <summary>
    /// No stage stops the walk, and Hold stages add nothing.
    /// </summary>
    public float GetTimeToComplete()
    {
        return GetTimeHelper(currentStage.node,
                    currentStage.node,
                    (ActionStageNode current, ActionStageNode start, float res) => 0f,
                    current => false);
    }

    /// <summary>
    /// A Hold further along adds the share of its max time needed to reach Charged; the starting
    /// Hold adds only what is left of that, e.g. max 1, ratio 0.5 and time 0.8 give 0.8 - 0.5 =
    /// 0.3, clamped at 0.
    /// </summary>
    private float ChargeHoldMeasure(ActionStageNode current, ActionStageNode start, float res)
    {
        if (current != start)
        {
            return current.stage.timer.GetMaxTime() * holdChargedRatio;
        }
        else
        {
            return Mathf.Max(0f, current.stage.timer.GetTime() - current.stage.timer.GetMaxTime() * (1f - holdChargedRatio));
        }
    }

    /// <summary>
    /// The walk ends at the first Execute stage.
    /// </summary>
    public float GetTimeToCharge()
    {
        return GetTimeHelper(currentStage.node,
                    currentStage.node,
                    ChargeHoldMeasure,
                    current => current.stage.type == ActionStage.Type.Execute);
    }

    /// <summary>
    /// When the current stage is Normal, adds the larger of parryCooldown and the summed Cooldown
    /// max time, minus the timer's own max; e.g. Normal max 0.2 and Cooldown 1.0 add 1.5 - 0.2 =
    /// 1.3.
    /// </summary>
    private void AddParryCooldown()
    {
        if (currentStage.type == ActionStage.Type.Normal)
        {
            currentStage.timer.AddTime(Mathf.Max(parryCooldown, GetMaxTime(ActionStage.Type.Cooldown)) - currentStage.timer.GetMaxTime());
        }
    }

    /// <summary>
    /// The current stage's OnParry runs before Cancel resets the tree. The parry cooldown goes to
    /// cooldownAction, cancelled first, when one is given; otherwise it goes to this action.
    /// </summary>
    public void Parry(Action cooldownAction = null)
    {
        currentStage.OnParry();
        Cancel();

        if (cooldownAction != null)
        {
            cooldownAction.Cancel();
            cooldownAction.AddParryCooldown();
        }
        else
        {
            AddParryCooldown();
        }
    }

    /// <summary>
    /// Returns the action to its first Ready stage and recycles the tree; result is left unchanged.
    /// </summary>
    public void Recycle()
    {
        currentStage = stagesByType[ActionStage.Type.Ready][0];
        currentStage.OnStart();
        rootStage.Recycle();
        canceled = false;
    }
}
