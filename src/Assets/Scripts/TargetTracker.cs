using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class TargetTracker
{

    // The first ActionComponent caller. If there is a different caller, then the second ActionComponent is only going to add targets to its own hash table.
    // Used for SearchExecuteComponents that has another SearchHoldComponent as it's first component. We don't wanna reset the targets that have been added
    // up to that point since the search execute component began.
    private ActionComponent firstCaller;

    // Whether or not the second ActionComponent finds targets for itself, or if it alters the same hash set.
    private bool ignoreSecondResets = true;

    // Hash table of targets, where there is a hash table for every ActionComponent
    private Dictionary<ActionComponent, HashSet<Unit>> targets;

    // Hash table of targets that consists of all units added, if the bool at least one caller is true.
    private HashSet<Unit> allTargets;

    // Whether or not we are keeping track of common targets (add all targets to the all targets hash table).
    private bool commonTargets = true;

    public TargetTracker(bool commonTargets = true, bool ignoreSecondResets = true)
    {
        this.commonTargets = commonTargets;
        this.ignoreSecondResets = ignoreSecondResets;   // Only set to false for one very specific use case. Usually should be true.
    }

    // Restarts targets for a caller.
    public void ResetTargets(ActionComponent caller)
    {

        // First ActionComponent found
        if (this.firstCaller == null)
        {
            // Set once and never cleared, so the first caller stays first for the tracker's
            // lifetime.
            this.firstCaller = caller;
        }

        // Don't reset if not the first caller.
        if (ignoreSecondResets && caller != this.firstCaller)
        {
            // With ignoreSecondResets false, any caller's reset clears the targets of every
            // caller.
            return;
        }

        targets = new Dictionary<ActionComponent, HashSet<Unit>>();
        allTargets = new HashSet<Unit>();
    }

    // Adds the unit into the target list.
    public void AddTarget(Unit U)
    {
        // Goes to the common set only; no per-caller set sees this unit.
        allTargets.Add(U);
    }

    // Adds the unit into the target list.
    public void AddTarget(ActionComponent caller, Unit U)
    {
        if (!targets.ContainsKey(caller))
        {
            targets[caller] = new HashSet<Unit>();
        }
        targets[caller].Add(U);

        // With commonTargets false, GetCurrentTargets and HasTarget(U) miss units added through
        // this overload.
        if (this.commonTargets)
        {
            allTargets.Add(U);
        }
    }

    // Returns all current targets.
    public Unit[] GetCurrentTargets()
    {
        // Returns a copy, so callers can remove targets while iterating it.
        return allTargets.ToArray();
    }

    // Removes the unit from the target list.
    public void RemoveTarget(ActionComponent caller, Unit U)
    {
        if (!targets.ContainsKey(caller))
        {
            // Removing for an unknown caller just creates an empty set.
            targets[caller] = new HashSet<Unit>();
        }
        targets[caller].Remove(U);

        if (this.commonTargets)
        {
            // Removed from the common set even if another caller still holds the unit.
            allTargets.Remove(U);
        }
    }

    // Forcefully removes the unit from the common target hash table.
    public void RemoveTarget(Unit U)
    {
        allTargets.Remove(U);
    }

    // Returns whether or not the unit is a target by any caller.
    public bool HasTarget(Unit U)
    {
        return allTargets.Contains(U);
    }
    
    // Returns whether or not the unit is a target specifically by the given caller.
    public bool HasTarget(ActionComponent caller, Unit U)
    {
        return targets.ContainsKey(caller) && targets[caller].Contains(U);
    }

}
