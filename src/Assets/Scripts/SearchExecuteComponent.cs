using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Searches an area on every update, tracks the units found in a TargetTracker, and runs the
/// effects on them.
/// </summary>
public class SearchExecuteComponent : AttackComponent
{
    private TargetTracker targets;
    private Vector3 noFollowTargetPos;
    private bool recycleOnFinish;
    private int advanceOnStart;
    private Type type;

    /// <summary>
    /// Regular and Fixed fire OnImpact when a unit enters; Reverse fires it when a unit leaves or
    /// at finish.
    /// </summary>
    public enum Type { Regular, Reverse, Fixed }
    public SearchExecuteComponent(AttackComponent previousComponent, ActionEffect[] effects = null, TargetTracker targets = null, int advanceOnStart = 1, bool recycleOnFinish = true, Type type = Type.Regular) : base(previousComponent)
    {
        this.Initialize(effects, targets, advanceOnStart, recycleOnFinish, type);
    }

    public SearchExecuteComponent(ActionUnit caster, ObjectPool<Splat> splatPool, ISearchArea searchArea, ActionEffect[] effects = null, TargetTracker targets = null, float offsetFactor = 1f, float rotationAngle = 0f, bool follow = true, int advanceOnStart = 1, bool recycleOnFinish = true, Type type = Type.Regular) : base(caster, splatPool, searchArea, offsetFactor, follow, rotationAngle)
    {
        this.Initialize(effects, targets, advanceOnStart, recycleOnFinish, type);
    }

    private void Initialize(ActionEffect[] effects = null, TargetTracker targets = null, int advanceOnStart = 1, bool recycleOnFinish = true, Type type = Type.Regular)
    {
        this.effects = effects;

        if (targets == null)
        {
            // The default tracker keeps common targets and ignores resets from any caller after
            // the first.
            this.targets = new TargetTracker(true, true);
        }
        else
        {
            this.targets = targets;
        }

        this.advanceOnStart = advanceOnStart;

        this.recycleOnFinish = recycleOnFinish;
        this.type = type;
    }



    public override void Activate(Vector3 offset, Vector3 direction)
    {
        base.Activate(offset, direction);

        // Targets are only cleared if this is the tracker's first caller, so hits from an earlier
        // component that shares the tracker are kept.
        this.targets.ResetTargets(this);

        if (!this.follow)
        {
            // Without follow, the search origin is fixed where the caster stood at activation.
            this.noFollowTargetPos = this.caster.transform.position + offset * offsetFactor;
        }
    }

    public override void OnStart()
    {
        base.OnStart();

        // Try to get the next splat from the previous component if possible (to remove some calculations). Otherwise, we have to spawn the splat ourselves.
        if (this.previousComponent != null && this.previousComponent.HasSplat())
        {
            // Reusing the previous component's splat keeps its current phase.
            this.splat = this.previousComponent.GetSplat();
        }
        else
        {
            this.CreateSplat();
        }

        for (int i = 0; i < this.advanceOnStart; i++)
        {
            // Each step moves both phases together; with advanceOnStart 0 the splat keeps the
            // phase it came with.
            this.splat.AdvancePhase();
            this.splat.AdvanceBasePhase();
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        // First we need to determine the length of the search.
        float elapsedTime = 0f;
        // elapsedTime over maxTime drives the search size. With maxTime 2 and currentTime 0.5,
        // Regular gives 1.5 (0.75), Reverse gives 0.5 (0.25), and Fixed always gives 1. maxTime
        // must be nonzero.
        switch (this.type)
        {
            case Type.Regular:
                elapsedTime = maxTime - currentTime;
                break;
            case Type.Fixed:
                elapsedTime = maxTime;
                break;
            case Type.Reverse:
                elapsedTime = currentTime;
                break;
        }

        // Update the splat.
        this.splat.PhaseUpdate(elapsedTime, maxTime);

        // Determine a theoretical position of the call (where the position of the origin would normally be)
        Vector3 currentFollowTargetPos = this.follow ? this.caster.transform.position + this.offset : this.noFollowTargetPos;

        // Update the targets
        List<Unit> foundTargets = this.search.GetTargets(currentFollowTargetPos, direction, elapsedTime / maxTime);

        // Update the targets and call any relevant impact functions.
        HashSet<Unit> validTargets = new HashSet<Unit>();
        foreach (Unit target in foundTargets)
        {
            if (this.caster.IsAgainst(target))
            {
                // Flag the unit are still the target.
                validTargets.Add(target);

                // If this is a new unit, call all OnImpact functions.
                if (!this.targets.HasTarget(target) && !this.targets.HasTarget(this, target))
                {
                    // A unit counts as new only if it is in neither the common set nor this
                    // component's own set; the second check matters when commonTargets is false.
                    this.targets.AddTarget(this, target);

                    // Regular and Fixed searches call OnImpact when a target is found; Reverse searches call it when a target leaves or on finish.
                    if (this.type == Type.Regular || this.type == Type.Fixed)
                    {
                        // Call all effects
                        if (effects != null)
                        {
                            for (int i = 0; i < effects.Length; i++)
                            {
                                effects[i].OnImpact(this.caster, target, currentFollowTargetPos, target.transform.position);
                                // An effect can change the casting action's result; any result
                                // other than Normal stops all remaining effects and targets for
                                // this frame.
                                if (CastingAction.result != Action.Result.Normal)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

            }

        }

        // If we are in reverse mode, then update targets that have left the search area.
        if (this.type == Type.Reverse)
        {
            // Units tracked but not found this frame have left the area. They are removed before
            // their effects run, and GetCurrentTargets returns a copy, so removing while iterating
            // is allowed.
            foreach (Unit target in this.targets.GetCurrentTargets())
            {
                if (!validTargets.Contains(target))
                {
                    this.targets.RemoveTarget(this, target);

                    // Call all effects
                    if (effects != null)
                    {
                        for (int i = 0; i < effects.Length; i++)
                        {
                            effects[i].OnImpact(this.caster, target, currentFollowTargetPos, target.transform.position);
                            if (CastingAction.result != Action.Result.Normal)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        // Call any OnStay functions.
        if (effects != null)
        {
            // OnStay runs on every tracked unit, including those added by other components sharing
            // the tracker.
            foreach (Unit target in this.targets.GetCurrentTargets())
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    effects[i].OnStay(timeDelta, this.caster, target, currentFollowTargetPos, target.transform.position);
                    if (CastingAction.result != Action.Result.Normal)
                    {
                        return;
                    }
                }
            }
        }

    }

    public override void OnFinish()
    {

        // Call OnImpact effects if we are in Reverse mode.
        if (this.type == Type.Reverse)
        {
            // Units still inside at finish get OnImpact here, measured from the caster's own
            // position. The action result is not checked in this loop.
            foreach (Unit target in this.targets.GetCurrentTargets())
            {
                if (effects != null)
                {
                    for (int i = 0; i < effects.Length; i++)
                    {
                        effects[i].OnImpact(this.caster, target, this.caster.transform.position, target.transform.position);
                    }
                }
            }
        }

        // Otherwise the splat stays referenced by this component after finish.
        if (this.recycleOnFinish)
        {
            this.splat.StartFade();
            this.splat = null;
        }

        base.OnFinish();
    }

    public bool HitTargets()
    {
        // True if the shared tracker holds any target, whichever caller added it.
        return this.targets.GetCurrentTargets().Length != 0;
    }
}
