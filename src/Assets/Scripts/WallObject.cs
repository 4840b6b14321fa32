/*
 * Keeps a wall tile joined to same-group wall neighbours in a Level's Walls layer by placing
 * pooled connector objects toward them, and turns the wall and its connectors into pathing
 * blockers. PrepareForTiling must run first: it stores the Level that GetNeighbor reads, caches
 * the BoxCollider that GetBlockers uses and builds the pool that AddConnector draws from. Tile
 * then checks the four primary directions, and the connectors dictionary it fills is the state
 * that OnRecycle empties and GetBlockers reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WallObject : LevelLayerObject
{
    private Level currentParent;

    /// <summary>
    /// Holds at most one live connector per direction; Tile checks ContainsKey before adding, so
    /// tiling again does not duplicate connectors.
    /// </summary>
    Dictionary<Direction8.Direction, WallConnector> connectors = new Dictionary<Direction8.Direction, WallConnector>();

    /// <summary>
    /// Tile iterates only these four directions, so connectors are only placed orthogonally even
    /// though offsets exist for diagonals.
    /// </summary>
    Direction8.Direction[] primaryDirections = {
        Direction8.Direction.Up,
        Direction8.Direction.Down,
        Direction8.Direction.Left,
        Direction8.Direction.Right
    };

    // Name of the connector prefab used to join this wall to its neighbours
    [SerializeField]
    private string connectorName;

    // Walls only connect to neighbouring walls that share the same tiling group
    [SerializeField]
    private string tilingGroup;

    // Created in PrepareForTiling from connectorName
    private ObjectPool<WallConnector> connectorPool;

    private BoxCollider boxCollider;

    public void PrepareForTiling(Level parent) {
        currentParent = parent;
        if (boxCollider == null) {
            boxCollider = gameObject.GetComponent<BoxCollider>();
        }
        // The pool is built once, and only for a non-empty connectorName; without it Tile returns
        // early and no connectors appear.
        if (connectorPool == null && connectorName.Length > 0) {
            connectorPool = new ObjectPool<WallConnector>(connectorName, 5);
        }
    }

    // Adds connectors toward neighbours of the same tilingGroup and removes connectors toward any other neighbour
    public void Tile() {
        HashSet<Direction8.Direction> allowed = new HashSet<Direction8.Direction>();
        // Returning here leaves any existing connectors in place rather than removing them.
        if (tilingGroup == null || tilingGroup == "" || connectorPool == null) {
            return;
        }
        foreach (Direction8.Direction direction in primaryDirections) {
            WallObject n = GetNeighbor(direction);
            // An empty cell, a non-wall object or a wall of another group all fall to the else
            // branch, which returns that direction's connector to its pool.
            if (n != null && n.tilingGroup == tilingGroup) {
                allowed.Add(direction);
                if (!connectors.ContainsKey(direction)) {
                    AddConnector(direction);
                }
            } else {
                if (connectors.ContainsKey(direction)) {
                    connectors[direction].Recycle();
                    connectors.Remove(direction);
                }
            }
        }
    }

    public WallObject GetNeighbor(Direction8.Direction dir) {
        Vector3Int offset = VectorOffsetFromDirection(dir);
        // Grid keys step by 2, so for a key of (4,0,6) the Up neighbour is looked up at (4,0,8).
        if(!currentParent.layers[(int)Level.Layer.Walls].ContainsKey(key+offset)) {
            return null;
        }
        LevelLayerObject o = currentParent.layers[(int)Level.Layer.Walls][key + offset];
        // The Walls layer may hold other LevelLayerObject types, which count as no neighbour.
        if (!(o is WallObject)) {
            return null;
        }
        return (WallObject)o;
    }

    Vector3Int VectorOffsetFromDirection(Direction8.Direction dir) {
        switch (dir) {
            case Direction8.Direction.Up:
                return new Vector3Int(0, 0, 2);
            case Direction8.Direction.Down:
                return new Vector3Int(0, 0, -2);
            case Direction8.Direction.Right:
                return new Vector3Int(2, 0, 0);
            case Direction8.Direction.Left:
                return new Vector3Int(-2, 0, 0);
            case Direction8.Direction.UpRight:
                return new Vector3Int(2, 0, 2);
            case Direction8.Direction.UpLeft:
                return new Vector3Int(-2, 0, 2);
            case Direction8.Direction.DownRight:
                return new Vector3Int(2, 0, -2);
            case Direction8.Direction.DownLeft:
                return new Vector3Int(-2, 0, -2);
        }
        // A direction not listed yields a zero offset, so the lookup lands on this wall's own key.
        return Vector3Int.zero;
    }

    private void AddConnector(Direction8.Direction dir) {
        WallConnector newConnector = connectorPool.Give();
        connectors.Add(dir, newConnector);
        // The connector sits at the wall's centre and is turned about Y: Up 0, Right 90, Down 180,
        // Left 270 degrees.
        newConnector.transform.position = transform.position;
        switch (dir) {
            case Direction8.Direction.Up:
                newConnector.SetYRotation(0);
                break;
            case Direction8.Direction.Down:
                newConnector.SetYRotation(180);
                break;
            case Direction8.Direction.Left:
                newConnector.SetYRotation(270);
                break;
            case Direction8.Direction.Right:
                newConnector.SetYRotation(90);
                break;
        }
    }

    public override void OnRecycle() {
        base.OnRecycle();
        
        // Returning every connector and clearing the map lets a reused wall start with no
        // connectors.
        foreach (WallConnector wc in connectors.Values) {
            wc.Recycle();
        }
        connectors.Clear();
    }

    public Pathing.Blocker[] GetBlockers() {
        // One slot per connector plus one for the wall; with two connectors, indices 0 and 1 hold
        // them and index 2 holds the wall's footprint.
        Pathing.Blocker[] blockers = new Pathing.Blocker[connectors.Count + 1];
        WallConnector[] connectorValues = connectors.Values.ToArray();
        for (int i = 0; i < connectorValues.Length; i++) {
            blockers[i] = connectorValues[i].GetBlocker();
        }
        // Uses the collider cached by PrepareForTiling, with x and z of position and collider
        // size.
        blockers[blockers.Length - 1] = new Pathing.Blocker(transform.position.x, transform.position.z, boxCollider.size.x, boxCollider.size.z);
        return blockers;
    }
}
