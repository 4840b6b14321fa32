/*
 * Builds a walkability grid over a level and answers path and reachability queries on it. Load
 * finds the level's bounds and gathers wall blockers plus 2x2 hole blockers along the terrain's
 * open edges. LoadInternal creates a point every pointDistance units and links each to its
 * orthogonal and diagonal neighbours. It then stamps blockers and their distance fields into the
 * points and blocks every point not reachable from the player start. Queries snap world positions
 * to the nearest pathable point and run a best-first search whose working state lives on the
 * shared PathingPoint objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pathing : MonoBehaviour
{
    /// <summary>
    /// Set by the first Load call only; later instances leave it unchanged, and the static helpers
    /// all go through it.
    /// </summary>
    public static Pathing instance;

    /// <summary>
    /// Grid spacing in world units. Every index conversion divides by it, so one world unit spans 8
    /// points.
    /// </summary>
    public static float pointDistance = 0.125f;

    [SerializeField] private Transform canvas;
    [SerializeField] private GameObject pointPrefab;
    [SerializeField] private bool pointVisualsActive;

    [SerializeField] private Vector3Int baseCorner;
    private Vector3Int maxCorner;
    [SerializeField] private PathingDebugDisplay debugDisplay;
    [SerializeField] private bool debugMiddleClick;

    /// <summary>
    /// Distances to blockers are spread out only this far. Load pads the grid by the same 3 units
    /// past the level bounds.
    /// </summary>
    public const float maxRadiusSupported = 3; //WARNING: Radius must be 3 or less for pathfinding to work!
    private int xSize;
    private int zSize;
    private PathingPoint[,] grid;

    #region Delegates
    public delegate bool PointPredicate(PathingPoint P);
    #endregion

    /// <summary>
    /// Axis-aligned rectangle given by its centre and full size in world units.
    /// </summary>
    public struct Blocker
    {
        public float xPos;
        public float zPos;
        public float xSize;
        public float zSize;

        public Blocker(float xPos, float zPos, float xSize, float zSize)
        {
            this.xPos = xPos;
            this.zPos = zPos;
            this.xSize = xSize;
            this.zSize = zSize;
        }
    }

    /// <summary>
    /// Must run before any query, since it sets instance, the bounds and the grid.
    /// </summary>
    public void Load(Level level)
    {
        if(instance == null)
        {
            instance = this;
        }

        //Find lowest
        int lowestX = int.MaxValue;
        int highestX = int.MinValue;

        int lowestZ = int.MaxValue;
        int highestZ = int.MinValue;

        // The bounds cover every key on every layer, widened by one unit on each side. Keys with x
        // from 0 to 10 give -1 and 11.
        for (int layer = 0; layer < level.layers.Length; layer++)
        {
            foreach (Vector3Int V in level.layers[layer].Keys)
            {
                if (lowestX > V.x - 1)
                {
                    lowestX = V.x - 1;
                }
                if (highestX < V.x + 1)
                {
                    highestX = V.x + 1;
                }
                if (lowestZ > V.z - 1)
                {
                    lowestZ = V.z - 1;
                }
                if (highestZ < V.z + 1)
                {
                    highestZ = V.z + 1;
                }
            }
        }

        //Actually grab the lowest
        baseCorner = new Vector3Int(lowestX - 3, 0, lowestZ - 3);
        maxCorner = new Vector3Int(highestX + 3, 0, highestZ + 3);

        // Continuing the example, baseCorner.x is -4 and maxCorner.x is 14, so xSize is ceil(18 /
        // 0.125) = 144 points. The last point sits at 13.875, one step short of maxCorner.
        xSize = Mathf.CeilToInt((highestX + 3 - (lowestX - 3)) / pointDistance);
        zSize = Mathf.CeilToInt((highestZ + 3 - (lowestZ - 3)) / pointDistance);


        //Test walls
        List<Blocker> walls = new List<Blocker>();
        List<Blocker> holes = new List<Blocker>();
        HashSet<Vector3Int> emptySpacesAdded = new HashSet<Vector3Int>();
        // Each wall object supplies its own blockers. Every object on the wall layer must be a
        // WallObject, or the cast throws.
        foreach (LevelLayerObject L in level.layers[(int)Level.Layer.Walls].Values)
        {
            foreach(Blocker B in ((WallObject)L).GetBlockers())
            {
                walls.Add(B);
            }
        }

        // Neighbouring tile positions are taken 2 units away. Each side of a terrain tile with no
        // tile there becomes a 2x2 hole centred on the empty position. The HashSet stops a gap
        // shared by several tiles from being added twice.
        foreach(Vector3Int V in level.layers[(int)Level.Layer.Terrain].Keys)
        {
            TryAddEmptySpaceBlocker(level, new Vector3Int(V.x + 2, V.y, V.z), holes, emptySpacesAdded);
            TryAddEmptySpaceBlocker(level, new Vector3Int(V.x - 2, V.y, V.z), holes, emptySpacesAdded);
            TryAddEmptySpaceBlocker(level, new Vector3Int(V.x, V.y, V.z + 2), holes, emptySpacesAdded);
            TryAddEmptySpaceBlocker(level, new Vector3Int(V.x, V.y, V.z - 2), holes, emptySpacesAdded);
        }

        // The player start is the unit whose current option is 0. With several, the last one
        // enumerated wins; with none, the origin is used.
        Vector3Int playerPos = Vector3Int.zero;
        foreach (Vector3Int V in level.layers[(int)Level.Layer.Units].Keys)
        {
            ILevelLayerOptions L = (ILevelLayerOptions)level.layers[(int)Level.Layer.Units][V];
            if (L.GetCurrentOption() == 0)
            {
                playerPos = V;
            }
        }

        LoadInternal(walls, holes, playerPos);
    }

    private void TryAddEmptySpaceBlocker(Level level, Vector3Int V, List<Blocker> holes, HashSet<Vector3Int> emptySpacesAdded)
    {
        // Only positions strictly inside the padded bounds are kept. This relies on Load having
        // set baseCorner and maxCorner before it builds holes.
        if (level.layers[(int)Level.Layer.Terrain].ContainsKey(V) == false && emptySpacesAdded.Contains(V) == false
            && V.x > baseCorner.x && V.z > baseCorner.z && V.x < maxCorner.x && V.z < maxCorner.z)
        {
            emptySpacesAdded.Add(V);
            holes.Add(new Blocker(V.x, V.z, 2, 2));
        }
    }

    /// <summary>
    /// Order matters. Neighbours exist before blockers are stamped, and walls and holes are stamped
    /// before the flood fill, which reads Pathable.
    /// </summary>
    private void LoadInternal(List<Blocker> walls, List<Blocker> holes, Vector3Int playerPos)
    {
        //Make grid
        grid = new PathingPoint[xSize, zSize];
        for(int x = 0; x < xSize; x++)
        {
            for(int z = 0; z < zSize; z++)
            {
                // Point (x, z) sits at baseCorner + (x, z) * pointDistance, with y 0.
                grid[x, z] = new PathingPoint(new Vector3(baseCorner.x + x * pointDistance, 0, baseCorner.z + z * pointDistance), x, z);
            }
        }

        //Set neighbors
        for(int x = 0; x < xSize; x++)
        {
            for(int z = 0; z < zSize; z++)
            {
                // Orthogonal and diagonal neighbours are kept apart. The flood fill and the
                // closest-point search walk only the orthogonal ones, while path search uses both.
                List<PathingPoint> neighbors = new List<PathingPoint>();
                List<PathingPoint> diagonals = new List<PathingPoint>();
                if (x > 0)
                {
                    neighbors.Add(grid[x - 1, z]);
                    if (z > 0)
                    {
                        diagonals.Add(grid[x - 1, z - 1]);
                    }
                    if (z < zSize - 1)
                    {
                        diagonals.Add(grid[x - 1, z + 1]);
                    }
                }
                if(x < xSize - 1)
                {
                    neighbors.Add(grid[x + 1, z]);
                    if (z > 0)
                    {
                        diagonals.Add(grid[x + 1, z - 1]);
                    }
                    if (z < zSize - 1)
                    {
                        diagonals.Add(grid[x + 1, z + 1]);
                    }
                }
                if(z > 0)
                {
                    neighbors.Add(grid[x, z - 1]);
                }
                if(z < zSize - 1)
                {
                    neighbors.Add(grid[x, z + 1]);
                }

                grid[x, z].SetupNeighbors(neighbors, diagonals);
            }
        }

        if (pointVisualsActive == true)
        {
            debugDisplay.SetBoundingBox(baseCorner.x, baseCorner.z, xSize, zSize);
            debugDisplay.Checker();
            debugDisplay.gameObject.SetActive(true);
        }

        foreach (Blocker B in walls)
        {
            RegisterWall(B);
        }
        foreach (Blocker B in holes)
        {
            RegisterWall(B, true);
        }

        // Runs after all blockers, so unreachable pockets are judged on the finished grid.
        SetConnectedPoints(playerPos);

        if (pointVisualsActive == true)
        {
            debugDisplay.UpdateAllPointColors(grid);
        }
    }

    /// <summary>
    /// Depth-first flood fill over orthogonal neighbours from the point nearest the player, using
    /// 0.1 as clearance. A point can be pushed more than once before it is popped, which only
    /// repeats the marking. Afterwards every point the fill did not reach is marked blocked, so
    /// sealed-off areas count as blocked for later queries.
    /// </summary>
    private void SetConnectedPoints(Vector3Int playerPos)
    {

        PathingPoint closestToPlayer = GetClosestPoint(playerPos, 0.1f);
        List<PathingPoint> toCheck = new List<PathingPoint>();
        toCheck.Add(closestToPlayer);
        HashSet<PathingPoint> checkedPoints = new HashSet<PathingPoint>();

        while (toCheck.Count > 0)
        {
            PathingPoint P = toCheck[toCheck.Count - 1];
            P.connected = true;
            checkedPoints.Add(P);
            toCheck.RemoveAt(toCheck.Count - 1);

            foreach (PathingPoint N in P.neighbors)
            {
                if (checkedPoints.Contains(N) == false && N.Pathable(0.1f))
                {
                    toCheck.Add(N);
                }
            }
        }
        
        for (int x = 0; x < xSize; x++)
        {
            for (int z = 0; z < zSize; z++)
            {
                if(grid[x,z].connected == false)
                {
                    grid[x, z].blocked = true;
                }
            }
        }

    }

    public void Update()
    {
        if(debugMiddleClick == false)
        {
            return;
        }

        if (Input.GetMouseButtonDown(2))
        {
            // Debug aid: a middle click plans and highlights a path from the player to the mouse's
            // ground point, using the player's collider radius.
            GetPath(Main.player.transform.position, InputLibrary.GameplayMouseGroundPosition(), Main.player.GetCollisionAgent().GetColliderRadius(), null, highlight: true);
        }
    }


    /// <summary>
    /// Both world positions snap to the nearest point that is pathable for radius, then the
    /// internal search runs. The first point is dropped when PositionIsBetween reports that the
    /// source lies between it and the second point, so the path starts toward the second point.
    /// </summary>
    public List<PathingPoint> GetPath(Vector3 source, Vector3 target, float radius, HashSet<PathingPoint> validSet = null, bool reverse = false, bool highlight = false)
    {
        List<PathingPoint> result = GetPath(GetClosestPoint(source, radius), GetClosestPoint(target, radius), radius, reverse, validSet);
        if (result.Count > 1 && result[0].PositionIsBetween(source, result[1]))
        {
            result.RemoveAt(0);
        }

        if(highlight == true)
        {
            HighlightPath(result);
        }

        // When Main.debug is set, the path is scanned for a repeated point, and an error is logged
        // once at the first repeat.
        if (Main.debug)
        {
            HashSet<PathingPoint> check = new HashSet<PathingPoint>();
            foreach (PathingPoint pp in result)
            {
                if (check.Contains(pp))
                {
                    Debug.LogError("Duplicate point in path!");
                    break;
                }
                else
                {
                    check.Add(pp);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Clears all highlights, marks the path and refreshes the debug display. It then clears every
    /// point's orange flag, which GetClosestPoint sets when it picks a point.
    /// </summary>
    public void HighlightPath(List<PathingPoint> path)
    {
        UnhighlightAll();

        foreach(PathingPoint P in path)
        {
            P.highlighted = true;
        }


        debugDisplay.ApplyPointUpdates();
        debugDisplay.UpdateAllPointColors(grid);

        foreach (PathingPoint p in grid)
        {
            p.orange = false;
        }
    }

    /// <summary>
    /// Plans with radius -1, then tests each point of the result against walls only, using the real
    /// radius. The path must also end near the target: its last point may fall short of the
    /// straight source-to-target distance by at most 2 * pointDistance. For a 5 unit gap, it must
    /// end at least 4.75 units from the source.
    /// </summary>
    public static bool DirectPathHasNoWalls(Vector3 source, Vector3 target, float radius)
    {
        List<PathingPoint> result = instance.GetPath(source, target, -1);

        if (Vector3.Distance(source, result[result.Count - 1].pos) < Vector3.Distance(source, target) - 2 * pointDistance)
        {
            return false;
        }

        foreach (PathingPoint P in result)
        {
            if (P.PathableWallsOnly(radius) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same test as DirectPathHasNoWalls, but each point is checked against holes only.
    /// </summary>
    public static bool DirectPathHasNoHoles(Vector3 source, Vector3 target, float radius)
    {
        List<PathingPoint> result = instance.GetPath(source, target, -1);

        if (Vector3.Distance(source, result[result.Count - 1].pos) < Vector3.Distance(source, target) - 2 * pointDistance)
        {
            return false;
        }

        foreach (PathingPoint P in result)
        {
            if (P.PathableHolesOnly(radius) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Same test again, using the combined Pathable check.
    /// </summary>
    public static bool DirectPathIsPathable(Vector3 source, Vector3 target, float radius)
    {
        List<PathingPoint> result = instance.GetPath(source, target, -1);

        if (Vector3.Distance(source, result[result.Count - 1].pos) < Vector3.Distance(source, target) - 2 * pointDistance)
        {
            return false;
        }

        foreach (PathingPoint P in result)
        {
            if (P.Pathable(radius) == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Snaps with radius 0 and hands the point to the caller's predicate. GetClosestPoint returns
    /// null when nothing in the grid is pathable.
    /// </summary>
    public static bool CheckConditionOnPoint(Vector3 location, PointPredicate P)
    {
        PathingPoint closestPoint = instance.GetClosestPoint(location, 0);
        return P(closestPoint);
    }

    /// <summary>
    /// This and the next two helpers snap with radius -1, then test the snapped point with the
    /// given radius.
    /// </summary>
    public static bool IsPathable(Vector3 target, float radius)
    {
        return instance.GetClosestPoint(target, -1).Pathable(radius);
    }

    public static bool IsPathableWallsOnly(Vector3 target, float radius)
    {
        return instance.GetClosestPoint(target, -1).PathableWallsOnly(radius);
    }

    public static bool IsPathableHolesOnly(Vector3 target, float radius)
    {
        return instance.GetClosestPoint(target, -1).PathableHolesOnly(radius);
    }

    /// <summary>
    /// Best-first search over orthogonal and diagonal neighbours, ordered by distFromSource +
    /// distToTarget. Both are straight-line distances from Dist, not accumulated path length. It
    /// stops when the target is reached, the frontier empties, or, with a validSet, the closest
    /// point so far lies in that set. The path is traced back from the closest point reached, so an
    /// unreachable target still yields a path toward it, at least the source alone.
    /// </summary>
    private List<PathingPoint> GetPath(PathingPoint source, PathingPoint target, float radius, bool reverse, HashSet<PathingPoint> validSet = null)
    {
        HashSet<PathingPoint> visited = new HashSet<PathingPoint>();
        PriorityQueue<PathingPoint> frontier = new PriorityQueue<PathingPoint>();
        visited.Add(source);
        frontier.Add(source, 0);

        // These fields live on the shared points, so each search overwrites the previous one's
        // values. Clearing previous on the source ends the trace-back.
        source.distFromSource = 0;
        source.distToTarget = source.Dist(target);
        source.previous = null;

        PathingPoint closestTarget = source;

        while(frontier.Count > 0 && closestTarget != target && (validSet == null || validSet.Contains(closestTarget) == false))
        {
            PathingPoint P = frontier.Pop();

            
            for(int i = 0; i < P.neighbors.Length; i++)
            {
                PathingPoint N = P.neighbors[i];
                TryAddPoint(source, visited, frontier, P, N, ref closestTarget, target, radius);
            }

            for (int i = 0; i < P.diagonalNeighbors.Length; i++)
            {
                PathingPoint N = P.diagonalNeighbors[i];
                TryAddPoint(source, visited, frontier, P, N, ref closestTarget, target, radius);
            }
        }

        List<PathingPoint> result = new List<PathingPoint>();
        PathingPoint runner = closestTarget;
        while(runner != null)
        {
            result.Add(runner);
            runner = runner.previous;
        }

        // The list is built from target to source, so it is reversed unless reverse is requested.
        if (reverse == false)
        {
            result.Reverse();
        }
        return result;
    }

    /// <summary>
    /// A neighbour is taken only on first sight and only if pathable for radius. Marking it visited
    /// here fixes its predecessor as the first point that found it.
    /// </summary>
    private void TryAddPoint(PathingPoint source, HashSet<PathingPoint> visited, PriorityQueue<PathingPoint> frontier, PathingPoint current, PathingPoint neighbor, 
        ref PathingPoint closestTarget, PathingPoint target, float radius)
    {
        if (visited.Contains(neighbor) == false && neighbor.Pathable(radius))
        {
            visited.Add(neighbor);
            neighbor.distFromSource = neighbor.Dist(source);
            neighbor.distToTarget = neighbor.Dist(target);
            // closestTarget moves only when the distance to target is strictly smaller.
            if (neighbor.distToTarget < closestTarget.distToTarget)
            {
                closestTarget = neighbor;
            }

            neighbor.previous = current;
            frontier.Add(neighbor, neighbor.distFromSource + neighbor.distToTarget);
        }
    }

    /// <summary>
    /// Snaps a world position to the nearest grid index, clamped into the grid: with baseCorner.x
    /// -4, x 1.3 gives (1.3 + 4) / 0.125 = 42.4, so index 42. If that point is not pathable for
    /// radius, a ring-by-ring breadth-first search over orthogonal neighbours returns the first
    /// pathable one found. Positions outside the grid snap to its edge.
    /// </summary>
    public PathingPoint GetClosestPoint(Vector3 input, float radius)
    {
        int xPos = Mathf.RoundToInt(GetXFloat(input.x));
        int zPos = Mathf.RoundToInt(GetZFloat(input.z));

        PathingPoint home = grid[Mathf.Clamp(xPos, 0, xSize - 1), Mathf.Clamp(zPos, 0, zSize - 1)];
        if (home.Pathable(radius))
        {
            // Flags the chosen point for the debug display until HighlightPath clears it.
            home.orange = true;
            return home;
        }


        List<PathingPoint> frontier = new List<PathingPoint>();
        HashSet<PathingPoint> visited = new HashSet<PathingPoint>();

        frontier.Add(home);
        visited.Add(home);

        List<PathingPoint> nextFrontier = new List<PathingPoint>();

        while (frontier.Count > 0)
        {
            foreach (PathingPoint current in frontier)
            {
                foreach (PathingPoint neighbor in current.neighbors)
                {
                    // A pathable neighbour is returned at once. Only non-pathable points are
                    // queued, so the search spreads through blocked areas.
                    if (neighbor.Pathable(radius))
                    {
                        neighbor.orange = true;
                        return neighbor;
                    }
                    else if (visited.Contains(neighbor) == false)
                    {
                        visited.Add(neighbor);
                        nextFrontier.Add(neighbor);
                    }
                }
            }

            frontier = nextFrontier;
            nextFrontier = new List<PathingPoint>();
        }

        //Load level error, pathing agent too big probably
        Debug.LogError("No pathable closest point was found! Is a pathing agent too large for this level?");
        // Reached only when no point in the grid is pathable for radius; callers then receive
        // null.
        return null;
    }

    /// <summary>
    /// Fractional grid index along x, the inverse of the position formula used when the points were
    /// built.
    /// </summary>
    private float GetXFloat(float input)
    {
        return (input - baseCorner.x) / pointDistance;
    }

    private float GetZFloat(float input)
    {
        return (input - baseCorner.z) / pointDistance;
    }

    /// <summary>
    /// Spreads distance outward from one edge of a blocker, one z row at a time in zStep's
    /// direction, across columns startX to endX. Row k away gets k * pointDistance. This stops at
    /// maxRadiusSupported (24 rows at 0.125) or at the grid edge. Each field keeps the smaller of
    /// its old and new value, so the nearest blocker wins. distToBlocked always updates; distToHole
    /// or distToWall updates depending on the blocker's kind.
    /// </summary>
    private void RegisterDistanceFromSideVertical(int startX, int endX, int startZ, int zStep, bool isHole)
    {
        for (int distMultiple = 1, z = startZ + zStep; z >= 0 && z < zSize && distMultiple * pointDistance <= maxRadiusSupported; z += zStep, distMultiple++)
        {
            for (int x = startX; x <= endX; x++)
            {
                grid[x, z].distToBlocked = Mathf.Min(grid[x, z].distToBlocked, distMultiple * pointDistance);
                if (isHole)
                {
                    grid[x, z].distToHole = Mathf.Min(grid[x, z].distToHole, distMultiple * pointDistance);
                }
                else
                {
                    grid[x, z].distToWall = Mathf.Min(grid[x, z].distToWall, distMultiple * pointDistance);
                }
            }
        }
    }
    /// <summary>
    /// Same as the vertical pass with the axes swapped: spreads along x from a side edge, across
    /// rows startZ to endZ.
    /// </summary>
    private void RegisterDistanceFromSideHorizontal(int startZ, int endZ, int startX, int xStep, bool isHole)
    {
        for (int distMultiple = 1, x = startX + xStep; x >= 0 && x < xSize && distMultiple * pointDistance <= maxRadiusSupported; x += xStep, distMultiple++)
        {
            for (int z = startZ; z <= endZ; z++)
            {
                grid[x, z].distToBlocked = Mathf.Min(grid[x, z].distToBlocked, distMultiple * pointDistance);
                if (isHole)
                {
                    grid[x, z].distToHole = Mathf.Min(grid[x, z].distToHole, distMultiple * pointDistance);
                }
                else
                {
                    grid[x, z].distToWall = Mathf.Min(grid[x, z].distToWall, distMultiple * pointDistance);
                }
            }
        }
    }

    /// <summary>
    /// Fills the diagonal quadrant beyond one corner with Euclidean distances to the corner point,
    /// but only where the offset is within maxRadiusSupported. The loops themselves still run to
    /// the grid edge.
    /// </summary>
    private void RegisterDistanceFromCorner(int startX, int startZ, int xStep, int zStep, bool isHole)
    {
        grid[startX, startZ].pink = true;
        for (int x = startX + xStep; x >= 0 && x < xSize; x += xStep)
        {
            for (int z = startZ + zStep; z >= 0 && z < zSize; z += zStep)
            {
                // Offsets are index steps times spacing: 16 steps each way gives hypot(2, 2) ≈
                // 2.83, inside the 3 unit limit.
                if (Hypotenuse(Mathf.Abs(x - startX) * pointDistance, Mathf.Abs(z - startZ) * pointDistance) <= maxRadiusSupported)
                {
                    float distance = Vector3.Distance(grid[x,z].pos, grid[startX, startZ].pos);
                    grid[x, z].distToBlocked = Mathf.Min(distance, grid[x, z].distToBlocked);
                    if (isHole)
                    {
                        grid[x, z].distToHole = Mathf.Min(distance, grid[x, z].distToHole);
                    }
                    else
                    {
                        grid[x, z].distToWall = Mathf.Min(distance, grid[x, z].distToWall);
                    }
                }
            }
        }
    }

    private float Hypotenuse(float side1, float side2)
    {
        return Mathf.Sqrt(side1 * side1 + side2 * side2);
    }

    /// <summary>
    /// Marks every point in the blocker's footprint as blocked and as wall or hole, then spreads
    /// distances from its four sides and four corners. The footprint rounds outward: a 2 unit
    /// blocker centred at x 0 with baseCorner.x -4 spans indices 24 to 40, 17 points inclusive.
    /// </summary>
    private void RegisterWall(Blocker B, bool isHole = false)
    {
        int lowerX = Mathf.FloorToInt(GetXFloat(B.xPos - B.xSize / 2));
        int lowerZ = Mathf.FloorToInt(GetZFloat(B.zPos - B.zSize / 2));
        int higherX = Mathf.CeilToInt(GetXFloat(B.xPos + B.xSize / 2));
        int higherZ = Mathf.CeilToInt(GetZFloat(B.zPos + B.zSize / 2));

        for(int x = lowerX; x <= higherX; x++)
        {
            for(int z = lowerZ; z <= higherZ; z++)
            {
                grid[x,z].blocked = true;
                if (isHole)
                {
                    grid[x, z].hole = true;
                }
                else
                {
                    grid[x, z].wall = true;
                }
            }
        }

        //Side calculations
        RegisterDistanceFromSideVertical(lowerX, higherX, higherZ, 1, isHole);
        RegisterDistanceFromSideVertical(lowerX, higherX, lowerZ, -1, isHole);

        RegisterDistanceFromSideHorizontal(lowerZ, higherZ, higherX, 1, isHole);
        RegisterDistanceFromSideHorizontal(lowerZ, higherZ, lowerX, -1, isHole);



        //Corner calculations
        RegisterDistanceFromCorner(lowerX, lowerZ, -1, -1, isHole);
        RegisterDistanceFromCorner(lowerX, higherZ, -1, 1, isHole);
        RegisterDistanceFromCorner(higherX, lowerZ, 1, -1, isHole);
        RegisterDistanceFromCorner(higherX, higherZ, 1, 1, isHole);

    }

    /// <summary>
    /// Clears only the highlight flags; the debug colours refresh on the next HighlightPath.
    /// </summary>
    public void UnhighlightAll()
    {
        for(int x = 0; x < xSize; x++)
        {
            for(int z = 0; z < zSize; z++)
            {
                grid[x, z].highlighted = false;
            }
        }
    }

    public void DisableDebugDisplay()
    {
        debugDisplay.gameObject.SetActive(false);
    }
}
