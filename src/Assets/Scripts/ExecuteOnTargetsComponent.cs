/*
 * Collects targets through AddTarget after Activate. At OnStart it applies each effect's impact to
 * every collected target, and on every Update it applies each effect's stay. The caster is the
 * source, and the two units' positions are the locations.
 */
using System.Collections.Generic;
using UnityEngine;

// Runs its effects on targets handed to it during the action (rather than found by a search).
public class ExecuteOnTargetsComponent : ActionComponent
{
    private ActionUnit caster;
    /// <summary>
    /// Cleared on each Activate, so targets never carry over from one use to the next.
    /// </summary>
    private List<Unit> targets = new List<Unit>();

    public ExecuteOnTargetsComponent(ActionUnit caster, ActionEffect[] effects)
    {
        this.caster = caster;
        this.effects = effects;
    }

    public override void Activate(Vector3 position, Vector3 direction)
    {
        base.Activate(position, direction);
        this.targets.Clear();
    }

    public override void OnStart()
    {
        base.OnStart();

        if (this.effects != null)
        {
            foreach (Unit target in this.targets)
            {
                for (int i = 0; i < this.effects.Length; i++)
                {
                    // Targets added after OnStart get only OnStay calls, never an impact.
                    this.effects[i].OnImpact(this.caster, target, this.caster.transform.position, target.transform.position);
                }
            }
        }
    }

    public override void Update(float timeDelta, float currentTime, float maxTime)
    {
        base.Update(timeDelta, currentTime, maxTime);

        if (this.effects != null)
        {
            foreach (Unit target in this.targets)
            {
                for (int i = 0; i < this.effects.Length; i++)
                {
                    this.effects[i].OnStay(timeDelta, this.caster, target, this.caster.transform.position, target.transform.position);
                }
            }
        }
    }

    public void AddTarget(Unit target)
    {
        // Duplicates are dropped, so a unit handed in twice is still hit once per event.
        if (!this.targets.Contains(target))
        {
            this.targets.Add(target);
        }
    }

    public bool HasTarget()
    {
        return this.targets.Count > 0;
    }
}
