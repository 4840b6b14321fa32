/*
 * Per-caster AI memory holding the caster, its difficulty read at construction, and keyed float,
 * vector and object stores that library methods use to carry values across frames. The pathing
 * agent is shared per unit through a static dictionary. Because the implicit conversion builds a
 * new instance each time, only that agent persists across conversions.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIStatus
{
    public ActionUnit caster;
    public PathingAgent agent;

    public static implicit operator AIStatus(ActionUnit U){
        return new AIStatus(U);
    }
    public Dictionary<string, float> stochasticValues = new Dictionary<string, float>();
    public Dictionary<string, Vector3> stochasticVectors = new Dictionary<string, Vector3>();
    public Dictionary<string, object> stochasticReferences = new Dictionary<string, object>();

    public int AIDifficultyLevel;

    public AIStatus(ActionUnit caster){
        this.caster = caster;
        if(!agents.ContainsKey(caster))
            agents.Add(caster, new PathingAgent(caster.GetCollisionAgent().GetColliderRadius(), caster.GetCollisionAgent()));
        agent = agents[caster];
        AIDifficultyLevel = caster.GetAIDifficulty();
    }
    /// <summary>
    /// Seeds a missing key with initialValue, then applies change and clamps. E.g. initial 0.5,
    /// change 0.2 and range 0 to 1 yield 0.7.
    /// </summary>
    public float StochasticAdd(string key, float initialValue, float change, float min, float max){
        if(!stochasticValues.ContainsKey(key))
            stochasticValues[key] = initialValue;
        stochasticValues[key] = Mathf.Clamp(stochasticValues[key] + change, min, max);
        return stochasticValues[key];
    }
    // Not stochastic but also does the same thing
    public Vector3 GetStochasticVector(string key, Vector3 defaultValue = new Vector3()){
        if(!stochasticVectors.ContainsKey(key))
            stochasticVectors[key] = defaultValue;
        return stochasticVectors[key];
    }

    private static Dictionary<Unit, PathingAgent> agents = new Dictionary<Unit, PathingAgent>();
}
