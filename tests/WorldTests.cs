/*
 * Drives the game through GameDriver and checks whole-level behaviour: the error page for a
 * two-player level, a built-in level's grid, water and timer, terrain blending and wall joining,
 * camera follow, turn and shake, and the debug displays. Each test starts the game itself before
 * reading any level state. Private fields are read by reflection through Field, scene components
 * are found with InScene, and built-in levels are chosen with PlayBuiltInLevel. Colours read back
 * from textures are compared with ColorComparer's tolerance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Looks the field up on the target's runtime type; a misspelt or public name makes GetField
    /// return null, and GetValue then throws NullReferenceException.
    /// </summary>
    static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Includes inactive objects, so components on disabled objects are found too; with no T
    /// present, indexing the empty array throws.
    /// </summary>
    static T InScene<T>() where T : Component
    {
        return Main.instance.transform.parent.GetComponentsInChildren<T>(true)[0];
    }

    /// <summary>
    /// Sets the scroll delta to the index for one frame, so the open menu reads it before Play;
    /// index 0 leaves the delta at zero, and index 1 plays Level2.
    /// </summary>
    static void PlayBuiltInLevel(int index)
    {
        GameDriver.Click("BuiltInLevelsButton");
        Input.mouseScrollDelta = new Vector2(0, index);
        GameDriver.Run(GameDriver.Frame);
        GameDriver.Click("PlayButton");
    }

    [Fact]
    public void PlayShowsErrorPageUnlessOnePlayerElseLoadsLevelGridWaterAndStartsTimer()
    {
        // Both units use option 0, the player, so Play shows the error page; OK returns to the
        // custom menu without entering the game.
        GameDriver.StartWithCustomLevel("TwoPlayers", "Grass,0,0|Grass,2,0\n==\nApple,0,0,0|Pear,2,0,0\n-1|-1|-1|-1\n-1\n");
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
        GameDriver.Click("OkButton");
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        Assert.False(Main.ingame);
        GameDriver.Click("BackButton");

        PlayBuiltInLevel(1);
        Assert.Equal(new[] { "GameUI" }, GameDriver.ActivePages());
        Assert.True(Main.ingame);
        Assert.Equal("Level2", Main.levelInPlay.name);
        Assert.Equal(new Vector3(2, 0, 2), Main.player.transform.position);
        Assert.Equal(2, Main.allEnemies.Count);
        // The grid: open ground, the hole at (6, 6), a wall at (8, 4).
        Assert.True(Pathing.IsPathable(new Vector3(4, 0, 4), 0.5f));
        Assert.False(Pathing.IsPathable(new Vector3(6, 0, 6), 0.5f));
        Assert.False(Pathing.IsPathable(new Vector3(8, 0, 4), 0.5f));
        // Water fills the enclosed hole, four quads to a block.
        PooledObject[] water = (PooledObject[])Field(WaterManager.instance, "waterObjects");
        Assert.Equal(4, water.Length);
        Assert.All(water, w => Assert.True(Mathf.Abs(w.transform.position.x - 6) < 1 && Mathf.Abs(w.transform.position.z - 6) < 1));
        Text timer = GameDriver.Find<Text>("TimerText");
        // The timer must start at 02: and change within just over a second of play.
        Assert.StartsWith("02:", timer.text);
        string first = timer.text;
        GameDriver.Run(1.1f);
        Assert.NotEqual(first, timer.text);
    }

    [Fact]
    public void TerrainBlendsWithOtherTerrainAndWallsOfAGroupJoin()
    {
        GameDriver.Start();
        PlayBuiltInLevel(0);
        Dictionary<Vector3Int, LevelLayerObject>[] layers = Main.levelInPlay.layers;
        // Grass at (2, 4) has dirt to its right: its right edge takes on dirt, its middle and left edge stay grass.
        Texture2D grass = (Texture2D)Field(layers[0][new Vector3Int(2, 0, 4)], "texture");
        Color pure = grass.GetPixel(12, 48);
        Color right = grass.GetPixel(30, 48);
        Assert.Equal(pure, grass.GetPixel(2, 48));
        Assert.NotEqual(pure, right);
        // Besides differing, the right edge must have more red and less green than the middle.
        Assert.True(right.r > pure.r && right.g < pure.g);
        // Grass far from the dirt keeps its colour at the edges.
        Assert.Equal(pure, ((Texture2D)Field(layers[0][new Vector3Int(0, 0, 0)], "texture")).GetPixel(30, 48));

        // Walls (4, 8) and (6, 8) are joined by a connector between them; the lone wall at (2, 4) has none.
        Pathing.Blocker[] joined = ((WallObject)layers[1][new Vector3Int(4, 0, 8)]).GetBlockers();
        Assert.Equal(2, joined.Length);
        // The connector, first in the array, is centred at (5, 8), midway between the walls at x 4
        // and 6.
        Assert.Equal(5, joined[0].xPos, 3);
        Assert.Equal(8, joined[0].zPos, 3);
        Assert.Equal(2, ((WallObject)layers[1][new Vector3Int(6, 0, 8)]).GetBlockers().Length);
        Assert.Single(((WallObject)layers[1][new Vector3Int(2, 0, 4)]).GetBlockers());
    }

    [Fact]
    public void GameCameraFollowsTurnsAndShakesEditorCameraFramesTheLevel()
    {
        GameDriver.StartWithCustomLevel("Framed", "Grass,4,4|Grass,8,8\n==\n==\n-1|-1|-1|-1\n-1\n");
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("EditButton");
        Assert.Equal(new Vector3(-2, 14, -2), Camera.main.transform.position);
        GameDriver.Press(KeyCode.Escape);
        GameDriver.Click("BackButton");

        PlayBuiltInLevel(0);
        GameDriver.Run(0.3f);
        Transform camera = Camera.main.transform;
        Assert.True(Vector3.Distance(Main.player.transform.position + new Vector3(-6, 10, -6), camera.position) < 0.5f);
        float yaw = camera.rotation.eulerAngles.y;
        GameDriver.Aim(Main.player.transform.position + new Vector3(3, 0, 0));
        // With the mouse aimed 3 units along +x from the player, LeftShift must turn the camera's
        // yaw by more than 20 degrees within 0.3 seconds.
        GameDriver.Press(KeyCode.LeftShift);
        GameDriver.Run(0.3f);
        Assert.True(camera.rotation.eulerAngles.y > yaw + 20);

        // The apple's roll then slam shakes the camera.
        Input.SetMouseButton(1, true);
        GameDriver.Run(GameDriver.Frame * 3);
        Input.SetMouseButton(1, false);
        GameDriver.Run(0.1f);
        // Because lowest starts at 0, only a dip below the camera's rest height counts; the left
        // button is down for the first of the 30 watched frames only.
        float lowest = 0;
        Input.SetMouseButton(0, true);
        for (int i = 0; i < 30; i++)
        {
            GameDriver.Run(GameDriver.Frame);
            Input.SetMouseButton(0, false);
            lowest = Mathf.Min(lowest, camera.localPosition.y);
        }
        Assert.True(lowest < -0.05f);
    }

    [Fact]
    public void DebugViewsShowStrategiesInputsPathingGridPathAndTextureGradient()
    {
        GameDriver.Start();
        PlayBuiltInLevel(0);
        // The tracker shows, for the enemy under the mouse, a bar a strategy with its last score.
        ActionUnit strawberry = Main.allEnemies.First(u => u.name == "Strawberry");
        GameDriver.Aim(strawberry.transform.position);
        GameDriver.Run(0.2f);
        // The enemy's AI must be an EasedInputSource wrapping a Behavior; otherwise either cast
        // throws.
        Behavior behavior = (Behavior)((EasedInputSource)strawberry.GetAI()).GetBaseInput();
        AITrackerBar[] bars = GameDriver.Find<AITracker>("AITracker").GetComponentsInChildren<AITrackerBar>();
        Assert.Equal(behavior.GetStrategies().Select(s => s.name), bars.Select(b => ((Text)Field(b, "titleText")).text));
        // The tracker, made before the units, shows in a frame the scores the enemy thought in the last.
        float[] scores = behavior.GetLastScores();
        // The scores are read before this frame runs; read after it, they would not match what the
        // bars show.
        GameDriver.Run(GameDriver.Frame);
        Assert.Equal(scores.Select(v => v.ToString("F2")), bars.Select(b => ((Text)Field(b, "valueText")).text));

        Image mouseSquare = GameDriver.Find<Image>("MousePressedSquare");
        Color off = mouseSquare.color;
        Input.SetMouseButton(0, true);
        GameDriver.Run(GameDriver.Frame);
        Assert.NotEqual(off, mouseSquare.color);
        Assert.Equal(mouseSquare.color, GameDriver.Find<Image>("PrimaryInputSquare").color);
        Input.SetMouseButton(0, false);

        // The grid: the wall at (2, 4) shows blocked (red); a middle click paints the path to the mouse green.
        PathingDebugDisplay display = InScene<PathingDebugDisplay>();
        Assert.True(display.gameObject.activeInHierarchy);
        Texture2D grid = (Texture2D)Field(display, "texture");
        // The wall at (2, 4) is checked at pixel ((2 + 4) * 8, (4 + 4) * 8), that is (48, 64).
        Assert.Equal(new Color(1, 0, 0, 0.5f), grid.GetPixel((2 + 4) * 8, (4 + 4) * 8), new ColorComparer());
        GameDriver.Aim(new Vector3(10, 0, 10));
        GameDriver.Mouse(2, GameDriver.Frame);
        int green = 0;
        // Every grid pixel is scanned and the green ones counted; the painted path must cover more
        // than 40.
        for (int x = 0; x < (int)Field(display, "xSize"); x++)
        {
            for (int z = 0; z < (int)Field(display, "zSize"); z++)
            {
                green += new ColorComparer().Equals(grid.GetPixel(x, z), new Color(0, 1, 0, 0.5f)) ? 1 : 0;
            }
        }
        Assert.True(green > 40);

        // TextureTest writes a red-green gradient into its copy of the texture.
        Texture2D copy = (Texture2D)Field(InScene<TextureTest>(), "texture");
        Assert.Equal(new Color(0.5f, 0.25f, 0, 1), copy.GetPixel(16, 40), new ColorComparer());
    }

    class ColorComparer : IEqualityComparer<Color>
    {
        /// <summary>
        /// Two colours match when every channel, alpha included, differs by under 0.01, so colours
        /// read back from textures need not be exact.
        /// </summary>
        public bool Equals(Color a, Color b)
        {
            return Mathf.Abs(a.r - b.r) < 0.01f && Mathf.Abs(a.g - b.g) < 0.01f && Mathf.Abs(a.b - b.b) < 0.01f && Mathf.Abs(a.a - b.a) < 0.01f;
        }

        /// <summary>
        /// Every colour hashes to 0, so colours equal within tolerance always share a bucket and
        /// hashed lookups fall back to Equals.
        /// </summary>
        public int GetHashCode(Color c)
        {
            return 0;
        }
    }
}
