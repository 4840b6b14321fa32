/*
 * Keeps units apart from each other and from box walls by collecting overlaps, summing push-out
 * vectors, and applying the result on the XZ plane. Call DetectAgentCollisions first, then
 * CollisionSpacing, which uses the stored spacingDir. Knockback is separate: AddVelocity adds
 * impulse scaled by mass, MoveUsingVelocity moves the unit and slows it at a fixed rate, and
 * ExpectedTravel predicts the remaining slide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small event-driven collisionsolver class that handles units who can pass through each other and walls.
/// Can modify an object's transform through a given delegate, but it can also simply return
/// where it is going if it is told by the caller to move the agent.
/// </summary>
public class CollisionAgent
{
    public delegate float GetSpeedDelegate();
    public delegate void OnMoveDelegate();

    public Transform transform { get; private set; }
    public GetSpeedDelegate GetExpectedSpeed { get; private set; }

    /// <summary>
    /// Shared query buffer. Each overlap query returns at most 15 colliders.
    /// </summary>
    protected Collider[] col = new Collider[15];

    float mass = 1;

    SphereCollider C;

    /// <summary>
    /// Filled by GetColliderOverlap and emptied by DetectAgentCollisions.
    /// </summary>
    Stack<CollisionAgent> currentOverlap = new Stack<CollisionAgent>();
    Stack<BoxCollider> wallOverlap = new Stack<BoxCollider>();

    Vector3 spacingDir = Vector3.zero;

    Vector3 velocity = Vector3.zero;
    public OnMoveDelegate OnMove;
    public const float deceleration = 40;
    public bool detectCollisions = true;

    public CollisionAgent(SphereCollider C, Transform parent, float mass, GetSpeedDelegate speedDelegate, OnMoveDelegate OnMove)
    {
        this.C = C;
        this.mass = mass;
        transform = parent;
        GetExpectedSpeed = speedDelegate;
        this.OnMove = OnMove;
    }

    public float GetColliderRadius()
    {
        return C.radius * transform.localScale.x;
    }

    public void GetColliderOverlap()
    {
        if (!detectCollisions)
        {
            return;
        }

        // The sphere is centred 0.5 units above the transform. Hits count only if they carry an
        // agent other than this one that has detection enabled.
        int count = Physics.OverlapSphereNonAlloc(transform.position + Vector3.up * .5f, GetColliderRadius(), col);

        for (int i = 0; i < count; i++)
        {
            IHaveCollisionAgent agentHolder = col[i]?.GetComponent<IHaveCollisionAgent>();
            if (agentHolder == null)
                continue;
            CollisionAgent otherAgent = agentHolder.GetCollisionAgent();

            if (otherAgent != null && otherAgent != this && otherAgent.detectCollisions)
                currentOverlap.Push(otherAgent);
        }

        // Walls are queried with half the x scale rather than the collider radius, and only
        // BoxColliders on the wall layer are kept.
        count = Physics.OverlapSphereNonAlloc(transform.position + Vector3.up * .5f, transform.localScale.x / 2, col, LayerLibrary.wallLayer);

        for (int i = 0; i < count; i++)
        {
            if (col[i] == null || !(col[i] is BoxCollider))
                continue;

            wallOverlap.Push((BoxCollider)col[i]);
        }
    }

    private Vector3[] GetBoxCorners(Vector3 pos, float radius)
    {
        return new Vector3[]
        {
            pos+ new Vector3(radius, 0f, radius),
            pos+ new Vector3(radius, 0f, -radius),
            pos+ new Vector3(-radius, 0f, radius),
            pos+ new Vector3(-radius, 0f, -radius)
        };
    }

    /// <summary>
    /// Picks the corner of a square of half-width radius around pos that lies nearest this agent.
    /// </summary>
    private Vector3 GetClosestBoxCorner(Vector3 pos, float radius)
    {
        Vector3[] corners = GetBoxCorners(pos, radius);

        Vector3 minCorner = Vector3.zero;
        bool cornerFound = false;

        for (int i = 0; i < corners.Length; i++)
        {
            if (!cornerFound || Vector3.Distance(corners[i], transform.position) < Vector3.Distance(minCorner, transform.position))
            {
                cornerFound = true;
                minCorner = corners[i];
            }
        }

        return minCorner;
    }

    public void MoveUsingVelocity()
    {
        transform.position += velocity * Time.deltaTime;
        // Reduces speed by 40 per second without reversing direction. For example, a speed of 10
        // with dt 0.1 moves 1 unit this frame and leaves a speed of 6.
        velocity = velocity.normalized * Mathf.Max(0, velocity.magnitude - deceleration * Time.deltaTime);
    }

    public void AddVelocity(Vector3 newVelocity)
    {
        // Heavier agents gain less speed from the same impulse.
        velocity += newVelocity / mass;
    }

    public void DetectAgentCollisions()
    {
        GetColliderOverlap();

        spacingDir = Vector3.zero;
        float maxSpacing = 0;

        while (currentOverlap.Count > 0)
        {
            CollisionAgent otherAgent = currentOverlap.Pop();

            //How much of another unit's space you are overlapping
            float overlap = (GetColliderRadius() + otherAgent.GetColliderRadius() - Vector3.Distance(transform.position, otherAgent.transform.position)) / 2; // Divide by 2 because the overlap is split over both units

            //Which portion of the overlap is yours: the other unit's portion of the two units' mass
            float massRatio = otherAgent.mass / (mass + otherAgent.mass) * 2; // Times 2, as the overlap was divided by 2

            //Spacing vector
            Vector3 thisSpacing = (transform.position - otherAgent.transform.position).normalized * overlap * massRatio;
            maxSpacing = Mathf.Max(thisSpacing.magnitude, maxSpacing);

            // Example: radii 0.5 and 0.5 at distance 0.6 give an overlap of 0.2. With masses 1 and
            // 3, this agent's ratio is 1.5, so it moves 0.3 and the other moves 0.1, which covers
            // the full 0.4.
            spacingDir += thisSpacing;
        }

        while (wallOverlap.Count > 0)
        {
            BoxCollider wall = wallOverlap.Pop();
            float wallRadius = wall.size.x / 2;
            Vector3 diffVector = transform.position - wall.transform.position;
            Vector3 diffDir = diffVector.normalized;

            // Both axis distances are beyond the half-width, so the agent is diagonal to the box.
            // It is pushed straight away from the nearest corner by its radius minus its distance
            // to that corner. Walls are treated as squares of half-width size.x/2.
            if(Mathf.Abs(diffVector.x) > wallRadius && Mathf.Abs(diffVector.z) > wallRadius)
            {
                Vector3 cornerPos = GetClosestBoxCorner(wall.transform.position, wallRadius);
                Vector3 thisSpacing = (transform.position - cornerPos).normalized * (GetColliderRadius() - Vector3.Distance(transform.position, cornerPos));

                maxSpacing = Mathf.Max(thisSpacing.magnitude, maxSpacing);

                spacingDir += thisSpacing;
            }
            else if (Mathf.Abs(diffDir.x) > Mathf.Abs(diffDir.z))
            {
                Vector3 thisSpacing = new Vector3(Mathf.Sign(diffDir.x) * wallRadius, 0, 0).normalized * (wallRadius + GetColliderRadius() - Mathf.Abs(diffVector.x));

                maxSpacing = Mathf.Max(thisSpacing.magnitude, maxSpacing);

                spacingDir += thisSpacing;
            }
            else
            {
                Vector3 thisSpacing = new Vector3(0, 0, Mathf.Sign(diffDir.z) * wallRadius).normalized * (wallRadius + GetColliderRadius() - Mathf.Abs(diffVector.z));

                maxSpacing = Mathf.Max(thisSpacing.magnitude, maxSpacing);

                spacingDir += thisSpacing;
            }

        }

        // Caps the total push at the largest single push. Two pushes of 0.3 in the same direction
        // sum to 0.6 but move only 0.3.
        spacingDir = spacingDir.normalized * Mathf.Min(spacingDir.magnitude, maxSpacing);
    }

    public virtual void CollisionSpacing()
    {
        // The vertical part is dropped, so spacing never changes height.
        transform.position += new Vector3(spacingDir.x, 0, spacingDir.z);

        OnMove();
    }

    /// <summary>
    /// Gets the expected travel direction and magnitude in the next [time] seconds
    /// </summary>
    public Vector3 ExpectedTravel(float time)
    {
        // Time is capped at when the agent stops. Example: speed 10 and time 1 give a cap of 0.25
        // s, and the distance is 10·0.25 − 40·0.0625/2 = 1.25.
        time = Mathf.Min(time, velocity.magnitude / deceleration);
        return velocity.normalized * Mathf.Max(0, velocity.magnitude * time - deceleration * time * time/2);
    }

    public void ClearState()
    {
        detectCollisions = true;
        velocity = Vector3.zero;
    }
}
