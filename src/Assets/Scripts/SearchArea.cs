/*
 * Three shapes find the Unit objects hit by an area effect and place its ground decal. Each
 * GetTargets call runs one non-allocating overlap on the unit layer and keeps colliders that carry
 * a Unit. The circle, box and sector each grow from nothing to full size as normalizedTime goes
 * from 0 to 1. PlaceSplat only positions a Splat at caster plus offset, facing the given
 * direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularSearchArea : ISearchArea
{
    /// <summary>
    /// At most 15 colliders fit, so extra hits are dropped; the buffer is reused, so only the first
    /// splashCount entries are current.
    /// </summary>
    private Collider[] col = new Collider[15]; //We don't care about memory
    private float radius;
    public CircularSearchArea(float radius)
    {
        this.radius = radius;
    }

    public List<Unit> GetTargets(Vector3 position, Vector3 direction, float normalizedTime)
    {
        List<Unit> list = new List<Unit>();
        // Scaling the radius by the square root of normalizedTime makes the covered area grow
        // linearly: at 0.25 the radius is half. The capsule reaches 5 units above and below.
        int splashCount = Physics.OverlapCapsuleNonAlloc(position + Vector3.down * 5, position + Vector3.up * 5, radius * Mathf.Sqrt(normalizedTime),
                                                                        col, LayerLibrary.unitLayer);

        for (int i = 0; i < splashCount; i++)
        {
            Unit u = col[i].GetComponent<Unit>();
            if (u)
            {
                list.Add(u);
            }

        }
        return list;
    }

    public void PlaceSplat(Splat splat, Vector3 casterPosition, Vector3 offset, Vector3 direction, Transform follow)
    {
        splat.Place(casterPosition + offset, Quaternion.LookRotation(direction, Vector3.up), radius, follow);
    }
}

public class RectangularSearchArea : ISearchArea
{
    private Collider[] col = new Collider[15]; //We don't care about memory
    private float length;
    private float width;
    public RectangularSearchArea(float width, float length)
    {
        this.length = length;
        this.width = width;
    }

    public List<Unit> GetTargets(Vector3 position, Vector3 direction, float normalizedTime)
    {
        List<Unit> list = new List<Unit>();
        //height should be constant across all. COL[] should be as well
        int splashCount = Physics.OverlapBoxNonAlloc(position + direction.normalized * length / 2, new Vector3(width / 2, 8f, length / 2),
                                                    col, Quaternion.LookRotation(direction, Vector3.up), LayerLibrary.unitLayer);

        for (int i = 0; i < splashCount; i++)
        {
            Unit u = col[i].GetComponent<Unit>();
            if (u && CheckLength(u, position, direction, normalizedTime * length))
            {
                list.Add(u);
            }

        }
        return list;
    }

    private bool CheckLength(Unit U, Vector3 position, Vector3 direction, float normalizedLength)
    {
        // The box always has full length, so this trims it to the grown part: a unit passes when
        // its forward projection is under normalizedTime * length plus its collider radius, e.g.
        // length 10 at 0.5 keeps projections below 5 plus radius.
        return Vector3.Dot(U.Get2DPosition() - position, direction.normalized) < normalizedLength + U.GetCollisionAgent().GetColliderRadius();
    }

    public void PlaceSplat(Splat splat, Vector3 casterPosition, Vector3 offset, Vector3 direction, Transform follow)
    {
        // The decal is centered half a length ahead; size 1 is passed and SetSize then stretches
        // it to width by length.
        splat.Place(casterPosition + offset + direction * length / 2, Quaternion.LookRotation(direction, Vector3.up), 1, follow);
        splat.SetSize(width, length);
    }
}

public class SectorSearchArea : ISearchArea
{
    private float sweep;
    private Collider[] col = new Collider[15]; //We don't care about memory
    private float radius;

    public SectorSearchArea(float radius, float sweep)
    {
        this.radius = radius;
        this.sweep = sweep;
    }

    public List<Unit> GetTargets(Vector3 position, Vector3 direction, float normalizedTime)
    {
        List<Unit> list = new List<Unit>();
        int splashCount = Physics.OverlapCapsuleNonAlloc(position + Vector3.down * 5, position + Vector3.up * 5, radius, col, LayerLibrary.unitLayer);

        // Sweep it
        float internalSweep = sweep * normalizedTime;
        // Sweep is in radians, as CheckAngle compares it with Acos; 90/π converts and halves.
        // Sweep π at time 0.5 gives a 45° turn, so the cone spans 0° to 90° and its +sweep/2 edge
        // stays fixed.
        Vector3 newDirection = Quaternion.Euler(0, (sweep - internalSweep) * 90f / Mathf.PI, 0) * direction;
        for (int i = 0; i < splashCount; i++)
        {
            Unit u = col[i].GetComponent<Unit>();
            if (u && CheckAngle(u, position, newDirection, internalSweep))
            {
                list.Add(u);
            }

        }
        return list;
    }

    private bool CheckAngle(Unit U, Vector3 position, Vector3 direction, float internalSweep)
    {
        // The dot gives the cosine only for a unit-length direction.
        return (Mathf.Acos(Vector3.Dot((U.transform.position - position).normalized, direction)) < internalSweep / 2);
    }

    public void PlaceSplat(Splat splat, Vector3 casterPosition, Vector3 offset, Vector3 direction, Transform follow)
    {
        splat.Place(casterPosition + offset, Quaternion.LookRotation(direction, Vector3.up), radius, follow);
    }
}
