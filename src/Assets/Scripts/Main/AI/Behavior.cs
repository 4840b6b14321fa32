/*
 * Utility-based AI input source. Once per Main frame it asks every strategy for a score, keeps the
 * highest, and stores that strategy's Command as the plan. Each InputSource query first makes sure
 * the plan is current and then reads it. The type of the last primary-family command is remembered
 * separately, so charge permission survives interleaved movement commands.
 */
using System;
using UnityEngine;

public class Behavior : InputSource
{
    Command.Type lastPrimaryInputType = Command.Type.Movement;

    private float[] lastScores;
    private Strategy[] strategies;
    private Command plannedInput;
    private int lastFrameIndex;

    public Behavior(params Strategy[] strategies){
        this.strategies = strategies;
    }

    public void Think(){
        // Scoring System
        float[] scores = new float[strategies.Length];
        for(int i = 0; i < strategies.Length; i++){
            scores[i] = strategies[i].GetScore();
        }

        // Post-Score
        Strategy bestStrategy = null;
        // Scores are compared strictly, so a strategy returning -1 never wins and ties go to the
        // earliest strategy.
        float bestScore = -1;

        for(int i = 0; i < strategies.Length; i++){
            float score = scores[i];
            if(score > bestScore){
                bestScore = score;
                bestStrategy = strategies[i];
            }
        }
        lastScores = scores;

        // Records the outgoing plan before replacing it. A default Command has type Primary, the
        // first enum member.
        if(plannedInput.type.ToString().Contains("Primary"))
            lastPrimaryInputType = plannedInput.type;
        plannedInput = bestStrategy.GetOutput();
    }

    /// <summary>
    /// Caching on frameIndex means every query within one frame sees the same plan.
    /// </summary>
    private void TryThink(){
        if(lastFrameIndex != Main.instance.frameIndex)
            Think();
        lastFrameIndex = Main.instance.frameIndex;
    }

    public bool CanParry(){
        TryThink();
        return plannedInput.type != Command.Type.PrimaryNoParry && plannedInput.type != Command.Type.PrimaryNoChargeNoParry;
    }

    public bool CanCharge(){
        TryThink();
        return lastPrimaryInputType != Command.Type.PrimaryNoCharge && lastPrimaryInputType != Command.Type.PrimaryNoChargeNoParry;
    }


    public bool GetPrimaryInput(){
        TryThink();
        // Matches every enum member whose name contains Primary, which covers all four primary
        // variants.
        return plannedInput.type.ToString().Contains("Primary");
    }
    public bool GetSecondaryInput(){
        TryThink();
        return plannedInput.type == Command.Type.Secondary;
    }
    public Vector3 GetControlAxes(){
        TryThink();
        return plannedInput.type == Command.Type.Movement ? plannedInput.target : Vector3.zero;
    }
    public Vector3 GetActionTarget(){
        TryThink();
        return plannedInput.target;
    }
    public float[] GetLastScores(){
        return lastScores;
    }
    public Strategy[] GetStrategies(){
        return strategies;
    }
}
