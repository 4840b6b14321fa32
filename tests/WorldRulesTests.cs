using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldRulesTests
{
    // A level from a map, a row a line from z = 0 up, a character a 2-unit block from x = 0: '.' grass, 'd' dirt,
    // '#' a wall on grass, ' ' no terrain. Blocks are added as the editor adds them (tiling walls, blending terrain
    // when asked).
    static Level Map(bool blend, params string[] rows)
    {
        Level level = new Level();
        for (int z = 0; z < rows.Length; z++)
        {
            for (int x = 0; x < rows[z].Length; x++)
            {
                char c = rows[z][x];
                if (c != ' ')
                {
                    Add(level, c == 'd' ? "Dirt" : "Grass", Level.Layer.Terrain, 2 * x, 2 * z, blend);
                }
                if (c == '#')
                {
                    Add(level, "Wall", Level.Layer.Walls, 2 * x, 2 * z, true);
                }
            }
        }
        return level;
    }

    static void Add(Level level, string block, Level.Layer layer, int x, int z, bool blend)
    {
        LevelLayerObject obj = LevelIO.GetTerrainObject(block);
        obj.transform.position = new Vector3(x, 0, z);
        level.AddBlock(obj, layer, blend);
    }

    static bool Inside(Vector3 p, float xMin, float xMax, float zMin, float zMax)
    {
        return p.x > xMin && p.x < xMax && p.z > zMin && p.z < zMax;
    }

    // How far a point is from a box on the ground.
    static float FromBox(Vector3 p, float xMin, float xMax, float zMin, float zMax)
    {
        float x = System.Math.Max(System.Math.Max(xMin - p.x, 0), p.x - xMax);
        float z = System.Math.Max(System.Math.Max(zMin - p.z, 0), p.z - zMax);
        return Mathf.Sqrt(x * x + z * z);
    }

    [Fact]
    public void PathsGoAroundWallsAndHolesToTheClosestPathablePoint()
    {
        GameDriver.Start();
        Pathing pathing = Main.instance.transform.parent.GetComponentsInChildren<Pathing>()[0];
        pathing.Load(Map(false,
            ".........",
            "..#......",
            "..#... .. .",
            "..#......",
            "........."));
        const float radius = 0.5f;

        // Around the wall line at x = 4 (z 1 to 7), not through it.
        List<PathingPoint> path = pathing.GetPath(new Vector3(0, 0, 4), new Vector3(8, 0, 4), radius);
        Assert.True(Vector3.Distance(path.Last().pos, new Vector3(8, 0, 4)) < 0.2f);
        Assert.All(path, p => Assert.True(p.Pathable(radius) && FromBox(p.pos, 3, 5, 1, 7) >= radius));

        // Around the hole at (12, 4).
        path = pathing.GetPath(new Vector3(8, 0, 4), new Vector3(16, 0, 4), radius);
        Assert.True(Vector3.Distance(path.Last().pos, new Vector3(16, 0, 4)) < 0.2f);
        Assert.All(path, p => Assert.True(FromBox(p.pos, 11, 13, 3, 5) >= radius));

        // A target in the hole: the path ends at the closest point a unit of that radius can stand on.
        PathingPoint closest = pathing.GetClosestPoint(new Vector3(12, 0, 4), radius);
        Assert.True(closest.Pathable(radius));
        float distance = Vector3.Distance(closest.pos, new Vector3(12, 0, 4));
        Assert.InRange(distance, 1 + radius, 1 + radius + 2 * Pathing.pointDistance);
        Assert.Same(closest, pathing.GetPath(new Vector3(8, 0, 4), new Vector3(12, 0, 4), radius).Last());
        // Open ground is its own closest point; the island at (20, 4), cut off from the player's ground, is blocked.
        Assert.True(Vector3.Distance(pathing.GetClosestPoint(new Vector3(6, 0, 6), radius).pos, new Vector3(6, 0, 6)) < 0.1f);
        Assert.True(Pathing.IsPathable(new Vector3(6, 0, 6), radius));
        Assert.False(Pathing.IsPathable(new Vector3(20, 0, 4), 0));
    }

    [Fact]
    public void WaterFillsEnclosedHolesOnly()
    {
        GameDriver.Start();
        Level level = Map(false,
            "......",
            ".  ...",
            "......",
            "..... ",
            "......");
        WaterManager.instance.LoadWater(level);
        PooledObject[] water = (PooledObject[])typeof(WaterManager).GetField("waterObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(WaterManager.instance);
        // The two enclosed holes at (2, 2) and (4, 2), four quads each; none in the notch at the edge, (10, 6).
        Assert.Equal(8, water.Length);
        Assert.All(water, w => Assert.True(Inside(w.transform.position, 1, 5, 1, 3)));
        Assert.Equal(4, water.Count(w => w.transform.position.x < 3));
    }

    static float Distance(Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
    }

    [Fact]
    public void TerrainBlendsTowardADifferentNeighbourAndBackWhenItIsRemoved()
    {
        GameDriver.Start();
        Level level = Map(true,
            ".d",
            ".");
        FieldInfo textureField = typeof(TerrainObject).GetField("texture", BindingFlags.Instance | BindingFlags.NonPublic);
        Texture2D grass = (Texture2D)textureField.GetValue(level.layers[0][new Vector3Int(0, 0, 0)]);
        Texture2D dirt = (Texture2D)textureField.GetValue(level.layers[0][new Vector3Int(2, 0, 0)]);
        // Texture pixels (x, 32 + y) hold the block's 32x32 top; x 24-31 is the right edge, 0-7 the left.
        Color pureGrass = grass.GetPixel(12, 44);
        Color pureDirt = dirt.GetPixel(12, 44);
        Assert.NotEqual(pureGrass, pureDirt);

        // Grass's right edge grows toward dirt up to the border; its top, under more grass, stays grass.
        Assert.Equal(pureGrass, grass.GetPixel(24, 44));
        Assert.True(Distance(grass.GetPixel(28, 44), pureDirt) < Distance(pureGrass, pureDirt));
        Assert.True(Distance(grass.GetPixel(31, 44), pureDirt) < Distance(grass.GetPixel(28, 44), pureDirt));
        Assert.Equal(pureGrass, grass.GetPixel(12, 62));
        // Dirt's left edge takes on grass the same way.
        Assert.True(Distance(dirt.GetPixel(0, 44), pureGrass) < Distance(dirt.GetPixel(4, 44), pureGrass));

        level.RemoveBlock(new Vector3Int(2, 0, 0), Level.Layer.Terrain);
        Assert.Equal(pureGrass, grass.GetPixel(31, 44));
    }
}
