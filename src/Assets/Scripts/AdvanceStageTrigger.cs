/*
 * Forces a unit's current action forward by a set number of stages when triggered, and can be
 * gated by a predicate on the unit. The stage being left is marked Interrupted before any
 * advancing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdvanceStageTrigger : ITrigger
{
    public delegate bool Predicate(ActionUnit U);
    private ActionUnit U;
    private bool triggerOnFinish;
    private int numStages;
    private Predicate P;

    public AdvanceStageTrigger(ActionUnit U, bool triggerOnFinish, int numStages = 1, Predicate P = null)
    {
        this.U = U;
        this.triggerOnFinish = triggerOnFinish;
        this.numStages = numStages;
        this.P = P;
    }

    public void Trigger()
    {

        // A null predicate means no gate. A false predicate result, or a unit with no current
        // action, makes the trigger do nothing.
        if (this.P != null && !this.P(this.U))
        {
            return;
        }

        if (this.U.CurrentAction == null)
        {
            return;
        }

        // With numStages of zero or less, nothing is marked and nothing is advanced.
        if (this.numStages > 0)
        {
            this.U.CurrentAction.currentStage.result = ActionStage.Result.Interrupted;
        }

        for (int i = 0; i < this.numStages; i++)
        {
            this.U.CurrentAction.AdvanceStage(this.triggerOnFinish);
        }

    }
}
