using System.Collections.Generic;
using UnityEngine;
using System;

/*** A Pathing Agent performs all the operations and holds all the data to make an object move towards a target using the tile map
 * It is important to note that when this class is contained in an object, that object is responsible for the repeated calling of PathingMovement, and its usage towards movement ***/
public class PathingAgent
{
    private float radius; 
    private List<PathingPoint> path = new List<PathingPoint>();
    /// <summary>
    /// How many points are cut from the end of the path before the end is searched again. With 40
    /// points, 15 are cut and 25 kept. With 10 points, all 10 are cut.
    /// </summary>
    private int endPointsToReplan = 15; // Performance parameter
    /// <summary>
    /// If more than this many seconds pass between calls, UpdatePath(Transform) does a full replan
    /// instead of patching the path.
    /// </summary>
    private float maxUpdateDelay = 0.1f;   // Avoid slaughtering performance


    private CollisionAgent parent;
    private Transform oldTarget;
    private DateTime lastPathTime;
    public PathingAgent(float radius, CollisionAgent parent)
    {
        this.radius = radius;
        this.parent = parent;
        lastPathTime = System.DateTime.Now;
    }

    //Check if path is still valid. Certain implementation details of pathtracking may invalidate the path for us eagerly. This should be a cheap op
    private bool PathIsStillValid(Vector3 newTarget)
    {
        //Path should exist
        if (path == null || path.Count == 0)
            return false;

        return true;
    }

    private bool TargetTooFar(Vector3 target)
    {
        // Expects a non-empty path. The path's end must lie within three grid spacings of the
        // target, or it counts as too far.
        return Vector3.Distance(target, path[path.Count - 1].pos) >= Pathing.pointDistance * 3f;
    }

    private Vector3 GetPosition(Transform transform)
    {
        // Drops the height so the target is compared on the ground plane.
        return new Vector3(transform.position.x, 0f, transform.position.z);
    }

    //Update the path according to changing position of both the source and the target. This shouldn't be responsible for anything other than keeping track of where the path needs to go next
    private void UpdatePath(Vector3 target)
    {
        //Clean up the path. First, remove things from the front of the path if we're already close enough to it.
        var threshold = parent.GetExpectedSpeed() + .1f;
        // A point closer than one expected step plus 0.1 counts as reached. It is dropped so the
        // next point becomes path[0].
        while (path != null && path.Count > 0 && Vector3.Distance(parent.transform.position, path[0].pos) < threshold)
            path.RemoveAt(0);

        // The || stops early, so TargetTooFar only runs when the path has points.
        if (!PathIsStillValid(target) || TargetTooFar(target))
        {
            path = Pathing.instance.GetPath(parent.transform.position, target, this.radius);
        }
    }

    //This function will compute a new path in the optimal way
    public void UpdatePath(Transform newTarget)
    {
        // A long gap since the last call means the path may be stale, so it is rebuilt from
        // scratch.
        if ((System.DateTime.Now - lastPathTime).TotalSeconds > maxUpdateDelay)
        {
            path = Pathing.instance.GetPath(parent.transform.position, GetPosition(newTarget), this.radius);
            oldTarget = newTarget;
            lastPathTime = System.DateTime.Now;
            return;
        }
        lastPathTime = System.DateTime.Now;

        //Clean up the path. First, remove things from the front of the path if we're already close enough to it.
        var threshold = parent.GetExpectedSpeed() + .1f;
        while (path != null && path.Count > 0 && Vector3.Distance(parent.transform.position, path[0].pos) < threshold)
            path.RemoveAt(0);

        // A different target Transform also forces a full search, even if the path still has
        // points.
        if (!PathIsStillValid(GetPosition(newTarget)) || oldTarget != newTarget)
        {
            path = Pathing.instance.GetPath(parent.transform.position, GetPosition(newTarget), this.radius);
        }
        else if (TargetTooFar(GetPosition(newTarget)))
        {  // In case our path calc wasn't accurate or no longer is, due to some unit wandering into the path last second

            // Removes the last min(Count, 15) points. With 20 points, RemoveRange(5, 15) keeps
            // points 0 to 4.
            path.RemoveRange(path.Count - Mathf.Min(path.Count, endPointsToReplan), Mathf.Min(path.Count, endPointsToReplan));

            HashSet<PathingPoint> remainingPathPoints = new HashSet<PathingPoint>(path);
            // The search runs from the target back to the agent, and the kept points are passed
            // in. subPath[0] is then matched against the kept path.
            List<PathingPoint> subPath = Pathing.instance.GetPath(GetPosition(newTarget), parent.transform.position, this.radius, remainingPathPoints, true);

            // Connecting new path back to the old one
            int i = 0;
            bool foundConnection = false;
            // Looks for the first kept point equal to subPath[0]. This is where the new tail joins
            // the old path.
            for (i = 0; i < path.Count; i++)
                if (path[i].Equals(subPath[0]))
                {
                    foundConnection = true;
                    break;
                }

            if (foundConnection)
            {
                //If we found a connection point, attach the subpath to it.
                path.RemoveRange(i, path.Count - i);
                path.InsertRange(path.Count, subPath);
            }
            else
                path = subPath;
        }
        oldTarget = newTarget;
        
    }

    //Pointing to a transform will update the path to it as the transform moves
    public Vector3 GetPathingMovement(Transform target)
    {
        UpdatePath(target);
        // Needs path[0] to exist. The result has unit length, and it is zero when the agent sits
        // on the point.
        return (path[0].pos - parent.transform.position).normalized;
    }

    //Pointing to a point in space. Only difference is no need to UpdateTargetPosition
    public Vector3 GetPathingMovement(Vector3 target)
    {
        UpdatePath(target);
        return (path[0].pos - parent.transform.position).normalized;
    }

}
