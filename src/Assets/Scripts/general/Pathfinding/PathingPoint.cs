using System.Collections.Generic;
using UnityEngine;

/******** The lowest level piece of the Tile Pathing System. This class is internal ********/
/**** A final important note is that the ONLY function which will concern outside classes is GetPath.
 * This passes around a PathingAgent which contains all necessary methods to call themselves 
 * The goal behind the initalization of the pathing agent is that all the functions and important variables to hold during the process are held by it.
 * Consequently, all that is needed to make a unit traverse the terrain towards its destination is the following:
 *      1) PathingAgent pathing = Pathing.instance.GetPath(targetedTransform, radius); (once when initalizing or retasking)
 *      2) transform.position += unitSpeed * pathing.GetPathingMovement(); (which calls that terrible function to get the next closest point and updates from there
 *      
 ***** How the pathing system works
 *  There exists a grid of points with one pathing point per tile. The pathing point exists at the center of the tile 
 *  Pathing points each are generated for useable tiles and NOT for unusable ones.
 *  To buil the graph, the Pathing.cs file calls ReplaceTiles() with an array of nonpathable tiles, and with that we can effectively place a the entire graph every frame (costly we think)
 *  We call PlaceTileColliders() to place the colliders, as this requires a lot more, and is expensive, it is recalled only when needed (want to call this on level load, not ReplaceTiles())
 *  ***** 
 *  When ReplaceTiles is updated, it performs the following operations:
 *      Analyzes its neighbors to determine if it is blocked
 *      If blocked, that is informed to all of its neighbors
 *      IF NOT, then:
 *          It creates a list of a maximum of 8 vertical and horizontal neighbors
 *          It creates a list of 4 diagonal neighbors. It then removes unnecessary diagonals to reduce calculations
 *              IE, billions are the only diagonal neighbor. Within that billion, there is a point to its left and to its front.
 *                  Assuming there is no routing through a blocked tile, (which pathfinding may perform if not optimized),
 *                  then the front and left points are closer to billion than it is to the diagonal. 
 ******        Consequently, that diagonal may be removed, as no new information or alternative pathway could ever be displayed through that diagonal
 *      IF it is a leaf point (only 1 neighbor), then we set that as an entrance point. 
 *      
 *      
 *  Once all points have been finally deinfed. Each Point calculates the distance to the nearest blocked point.
 *      It first checks if itself is blocked. If so, it returns 0 and informs its neighbors [WHICH ITERATIVELY INFORM DISTANCE OUTWARDS].
 *      OR
 *      It takes the min of blocked values from its neighbors, and reports that + DistFromNeighbor into its distance to block
 *      Neighbors also then update their neighbors if this distance is lower than their previous DistFromBlocked
 *      
 ******* At this point, the Pathing Tile is entirely done with all work needed to fill it with basic information
 * Paths are now calculated using a basic A* search variant
 * We define distance by a point's vertical and horizontal offset, to support true distance from one point to another using Sqrt (x^2 + y^2)
 ******* Since a simple A* as described on wikipedia and the like will integrate an edge from every point it examines, we may have approaches which look like this
 * --- (a -- b) -\                                  (a region starting at x means that A* would examine the values therein)
 * ---/ O -- b -\ .
 *             / X
 *         b - O
 * --- (a ---- b)
 *You see, while the algorithm will find the shortest path, it will actually inspect the nodes the path surrounds first, creating gottadamn edges.
 *This will cause one side of an object which flows towards the target to always be selected, due to the points in foreground clearly being closer
 *To make a much more elegant solution, we offset the distance of a point from the target by its own "BlockedDist" incentivizing pathing around points with high DistToBlocked.
 *
 *Literally worked on the first try.
 *
 *Also now has a weird function to detemine if a PathingPoint would ever reroute a pathing agent if it went towards the target in a straight line
 * 
 * 
 */
public class PathingPoint
{
    #region Data


    //Support for if it is blocked
    public Vector3 pos;
    public bool blocked;
    public bool hole; // Used for checking if they're a hole for hover units
    public bool wall; // Used for checking if theyre a wall for hover units

    public CollisionAgent occupyingAgent;
    /// <summary>
    /// These distances start at infinity, so a point no blocked, hole or wall point has reached
    /// passes every radius test.
    /// </summary>
    public float distToBlocked = Mathf.Infinity;
    public float distToHole = Mathf.Infinity;
    public float distToWall = Mathf.Infinity;

    public PathingPoint[] neighbors;
    public PathingPoint[] diagonalNeighbors;

    public PathingPoint previous;
    public float distFromSource;
    public float distToTarget;

    // Debug
    public bool highlighted;
    public bool pink;
    public bool orange;
    public bool connected;

    public int i, j;    // Tile position within the array

    #endregion  // End Data

    #region Initialization

    /// <summary>
    /// The neighbors and diagonalNeighbors arrays stay null until SetupNeighbors runs.
    /// </summary>
    public PathingPoint(Vector3 pos, int i, int j)  
    {
        this.i = i;
        this.j = j;
        this.pos = pos;
    }

    // Utility
    private void ShuffleList(ref List<PathingPoint> list)
    {
        var shuffled = new List<PathingPoint>();
        while (list.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so p is always a valid index.
            int p = Random.Range(0, list.Count);
            var b = list[p];
            list.RemoveAt(p);
            shuffled.Add(b);
        }
        // The list passed in has been drained to empty by now. Only the reference is swapped to
        // the new list.
        list = shuffled;
    }

    public void SetupNeighbors(List<PathingPoint> neighbors, List<PathingPoint> diagonalNeighbors)
    {
        // Because the parameters are passed on by ref, the caller's list objects end up empty
        // after this call. The caller should not reuse them.
        ShuffleList(ref neighbors);
        ShuffleList(ref diagonalNeighbors);

        // Neighbor order is random, so any loop over neighbors sees a different order each time
        // the graph is set up.
        this.neighbors = new PathingPoint[neighbors.Count];
        for (int i = 0; i < neighbors.Count; i++)
            this.neighbors[i] = neighbors[i];

        this.diagonalNeighbors = new PathingPoint[diagonalNeighbors.Count];
        for (int i = 0; i < diagonalNeighbors.Count; i++)
            this.diagonalNeighbors[i] = diagonalNeighbors[i];

    }

    #endregion //End Intitalization

    #region Non-Pathing Methods

    // Returns whether or not a unit with a given radius could be here. Ie, is its bounding box centered here going to overlap a blocked point or not
    public bool Pathable(float radius)
    {
        // A negative radius always counts as pathable and skips every check. Otherwise the point
        // must be unblocked and at least radius from the nearest blocked point. With distToBlocked
        // 1.5, a radius of 1.5 passes and 1.6 fails.
        return (radius < 0) || (!blocked && distToBlocked >= radius);
    }

    public bool PathableWallsOnly(float radius)
    {
        // Same rule as Pathable, but only walls count, so holes never stop the unit here.
        return radius < 0 || (!wall && distToWall >= radius);
    }

    public bool PathableHolesOnly(float radius)
    {
        // Same rule as Pathable, but only holes count, so walls never stop the unit here.
        return radius < 0 || (!hole && distToHole >= radius);
    }

    // Silly function to calculate the distance between this point and the provided
    public float Dist(PathingPoint P)
    {
        float dx = Mathf.Abs(P.pos.x - pos.x); //Horizontal distance
        float dz = Mathf.Abs(P.pos.z - pos.z); //vertical distance
        // Only x and z are used, so height differences never add to the distance. From (0,0,0) to
        // (3,5,4) this gives 5.
        return Mathf.Sqrt(dx * dx + dz * dz); //Distance calculated
    }

    /********** The awkward function described above in the general doc as PositionIsBetween() - Described Elsewhere **********/
    // Is the position provided between this and another point
    public bool PositionIsBetween(Vector3 position, PathingPoint otherPoint)
    {
        // if directly vertical or horizontal from eachother, take a square centered around this point of ISSA WIDfE BOIIIIII that meets with the second point
        float minX;
        float maxX;
        float minZ;
        float maxZ;
        // The positions are compared with exact float equality. Points count as vertical or
        // horizontal neighbors only when they share the very same coordinate.
        if (pos.x == otherPoint.pos.x)
        {
            minZ = Mathf.Min(pos.z, otherPoint.pos.z);
            maxZ = Mathf.Max(pos.z, otherPoint.pos.z);

            // Across the line, the box reaches Pathing.pointDistance on each side of this point.
            // With points at z 0 and 2 on x 0 and pointDistance 1, the box is x from -1 to 1 and z
            // from 0 to 2.
            minX = pos.x - Pathing.pointDistance;
            maxX = pos.x + Pathing.pointDistance;
        }
        else if (pos.z == otherPoint.pos.z)
        {
            minX = Mathf.Min(pos.x, otherPoint.pos.x);
            maxX = Mathf.Max(pos.x, otherPoint.pos.x);

            minZ = pos.z - Pathing.pointDistance;
            maxZ = pos.z + Pathing.pointDistance;
        }
        else // If diagonal
        {
            // Diagonal pairs get no widening, only the rectangle whose corners are the two points.
            minX = Mathf.Min(pos.x, otherPoint.pos.x);
            maxX = Mathf.Max(pos.x, otherPoint.pos.x);
            minZ = Mathf.Min(pos.z, otherPoint.pos.z);
            maxZ = Mathf.Max(pos.z, otherPoint.pos.z);
        }

        //If we have determined a bounding box, then if the vector is inside of the bounding box, return true. 
        return position.x >= minX && position.x <= maxX && position.z >= minZ && position.z <= maxZ;
    }

    #endregion // End Non-Pathing Methods

    public override string ToString()
    {
        // Only x and z are printed. The height is left out.
        return "Point + [" + pos.x + "," + pos.z + "]";
    }

}
