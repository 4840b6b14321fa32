using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the shared movement and collision pass for every registered agent; Main.LateUpdate calls it
/// once per frame.
/// </summary>
public class CollisionManager : MonoBehaviour
{
    public static CollisionManager instance;
    List<CollisionAgent> agents = new List<CollisionAgent>();

    private void Awake()
    {
        instance = this;
    }

    public void RegisterAgent(CollisionAgent A)
    {
        agents.Add(A);
    }

    public void UnregisterAgent(CollisionAgent A)
    {
        agents.Remove(A);
    }

    public void UpdateCollisions()
    {
        //First loop - move all agents through velocity
        for (int i = 0; i < agents.Count; i++)
        {
            // Every agent moves before any detection, so all detections see the same set of
            // positions.
            agents[i].MoveUsingVelocity();
        }

        //Second, update physx
        Physics.SyncTransforms();

        //Third, using this information update collisions & new velocity predictions
        for (int i = 0; i < agents.Count; i++)
        {
            // All detections finish before any spacing is applied, so the results do not depend on
            // list order.
            agents[i].DetectAgentCollisions();
        }

        //Fourth, take previous predictions and apply to agents
        for (int i = 0; i < agents.Count; i++)
        {
            agents[i].CollisionSpacing();
        }
    }
}
