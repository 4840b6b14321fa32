using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldRulesTests
{
    // A level from a map, a row a line from z = 0 up, a character a 2-unit block from x = 0: '.' grass, 'd' dirt,
    // ' ' no terrain. Blocks are added as the editor adds them (blending terrain when asked).
    static Level Map(bool blend, params string[] rows)
    {
        Level level = new Level();
        for (int z = 0; z < rows.Length; z++)
        {
            for (int x = 0; x < rows[z].Length; x++)
            {
                // rows[z] is the row at z = 2 * z; the first string is the bottom row.
                char c = rows[z][x];
                if (c != ' ')
                {
                    Add(level, c == 'd' ? "Dirt" : "Grass", Level.Layer.Terrain, 2 * x, 2 * z, blend);
                }
            }
        }
        return level;
    }

    static void Add(Level level, string block, Level.Layer layer, int x, int z, bool blend)
    {
        LevelLayerObject obj = LevelIO.GetLayerObject(block);
        obj.transform.position = new Vector3(x, 0, z);
        level.AddBlock(obj, layer, blend);
    }

    static bool Inside(Vector3 p, float xMin, float xMax, float zMin, float zMax)
    {
        // The bounds are strict, so a point on an edge is outside.
        return p.x > xMin && p.x < xMax && p.z > zMin && p.z < zMax;
    }

    [Fact]
    public void PathsEndAtTheClosestPathablePoint()
    {
        GameDriver.Start();
        Pathing pathing = Main.instance.transform.parent.GetComponentsInChildren<Pathing>()[0];
        // Row z = 4 has holes at x 12 and 18, which cut off the block at x 20.
        pathing.Load(Map(false,
            ".........",
            ".........",
            "...... .. .",
            ".........",
            "........."));
        const float radius = 0.5f;

        // A target in the hole at (12, 4): the path ends at the closest point a unit of that radius can stand on.
        PathingPoint closest = pathing.GetClosestPoint(new Vector3(12, 0, 4), radius);
        Assert.True(closest.Pathable(radius));
        float distance = Vector3.Distance(closest.pos, new Vector3(12, 0, 4));
        // The hole's edge is 1 from its centre and a unit keeps its radius off the edge, so the
        // closest point is at least 1.5 away; two grid steps of slack are allowed.
        Assert.InRange(distance, 1 + radius, 1 + radius + 2 * Pathing.pointDistance);
        // The path ends at that same closest point object.
        Assert.Same(closest, pathing.GetPath(new Vector3(8, 0, 4), new Vector3(12, 0, 4), radius).Last());
        // Open ground is its own closest point; the island at (20, 4), cut off from the player's ground, is blocked.
        Assert.True(Vector3.Distance(pathing.GetClosestPoint(new Vector3(6, 0, 6), radius).pos, new Vector3(6, 0, 6)) < 0.1f);
        Assert.True(Pathing.IsPathable(new Vector3(6, 0, 6), radius));
        Assert.False(Pathing.IsPathable(new Vector3(20, 0, 4), 0));

        // A straight path to a target past the grid's edge stops short of it: it is no direct path. One that reaches
        // its target is, on a diagonal too.
        Assert.True(Pathing.DirectPathHasNoWalls(new Vector3(2, 0, 4), new Vector3(8, 0, 4), radius));
        Assert.True(Pathing.DirectPathHasNoWalls(new Vector3(8, 0, 8), new Vector3(5.07f, 0, 5.07f), radius));
        // z 30 is past the top row at z 8.
        Assert.False(Pathing.DirectPathHasNoWalls(new Vector3(2, 0, 4), new Vector3(2, 0, 30), radius));
    }

    [Fact]
    public void WaterFillsNoHoleOpenToTheEdge()
    {
        GameDriver.Start();
        // Row z = 2 has an enclosed hole at x 2; row z = 6 is open at x 4 to the grid's edge.
        Level level = Map(false,
            "...",
            ". .",
            "...",
            ".. ",
            "...");
        WaterManager.instance.LoadWater(level);
        PooledObject[] water = (PooledObject[])typeof(WaterManager).GetField("waterObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(WaterManager.instance);
        // The enclosed hole at (2, 2), four quads; none in the notch at the edge, (4, 6).
        Assert.Equal(4, water.Length);
        // The four quads lie inside the block at (2, 2), from 1 to 3 on each axis.
        Assert.All(water, w => Assert.True(Inside(w.transform.position, 1, 3, 1, 3)));
    }

    [Fact]
    public void TerrainBlendsBackWhenItsNeighbourIsRemoved()
    {
        GameDriver.Start();
        Level level = Map(true,
            ".d",
            ".");
        FieldInfo textureField = typeof(TerrainObject).GetField("texture", BindingFlags.Instance | BindingFlags.NonPublic);
        // Layer 0 is terrain.
        Texture2D grass = (Texture2D)textureField.GetValue(level.layers[0][new Vector3Int(0, 0, 0)]);
        // Texture pixels (x, 32 + y) hold the block's 32x32 top; x 31 is the right edge, which takes on dirt.
        Color pureGrass = grass.GetPixel(12, 44);
        Assert.NotEqual(pureGrass, grass.GetPixel(31, 44));

        // Removing the dirt must repaint the grass's edge with no trace of dirt.
        level.RemoveBlock(new Vector3Int(2, 0, 0), Level.Layer.Terrain);
        Assert.Equal(pureGrass, grass.GetPixel(31, 44));

        // Grass tiles with grass: with grass only to its right, a block's bottom right corner tile (3, 0) becomes the
        // bottom edge tile (1, 0). Each 8x8 tile of the grass texture is painted its own colour.
        GameDriver.Start();
        Texture2D tiles = (Texture2D)PrefabLibrary.GetPrefab("Grass").GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
        for (int x = 0; x < 32; x++)
        {
            for (int y = 0; y < 32; y++)
            {
                // Integer division gives one colour for each 8x8 tile: x 12 is tile 1, so red
                // 0.25.
                tiles.SetPixel(x, 32 + y, new Color(x / 8 / 4f, y / 8 / 4f, 0));
            }
        }
        tiles.Apply();
        Texture2D joined = (Texture2D)textureField.GetValue(Map(true, "..").layers[0][new Vector3Int(0, 0, 0)]);
        // (12, 36) lies in tile (1, 0) of the top and (28, 36) in tile (3, 0), so equal colours
        // show that the tile was swapped.
        Assert.Equal(tiles.GetPixel(12, 36), joined.GetPixel(28, 36));
    }
}
