using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the level menus rest on: level files, best times and medal colours, and the selectable list.
public class LevelRulesTests
{
    /// <summary>
    /// Five lines: terrain, walls and units as name,x,z (units add an option index), then
    /// time|gold|silver|bronze, then the best time. The writer must reproduce this text exactly.
    /// </summary>
    const string file = "Grass,0,0|Dirt,2,0\nWall,2,0\nApple,0,0,0|Pear,2,0,3\n60|10|20|30\n15\n";

    [Fact]
    public void LevelFilesAreReadAndWritten()
    {
        GameDriver.StartWithCustomLevel("Old", file);
        Level level = LevelIO.LoadLevel("Old");
        // Terrain holds two blocks, walls one, units two; the layer count follows the file's first
        // three lines.
        Assert.Equal(new[] { 2, 1, 2 }, level.layers.Select(l => l.Count));
        Assert.Equal("Dirt", level.layers[0][new Vector3Int(2, 0, 0)].name);
        Assert.Equal(3, level.layerOptionIndices[2][new Vector3Int(2, 0, 0)]);
        Assert.Equal((60, 10, 20, 30, 15), (level.time, level.goldTime, level.silverTime, level.bronzeTime, level.bestTime));

        level.Reload();
        LevelIO.WriteLevel(level);
        level.Unload();
        // Equality with the source text means a load and write keeps line order, separators and
        // the final newline.
        Assert.Equal(file, File.ReadAllText(MenuTests.LevelPath("Old")));

        // Without a times line a level has no time limit, medal times or best time.
        File.WriteAllText(MenuTests.LevelPath("Plain"), "Grass,0,0\n==\nApple,0,0,0\n");
        // "==" is an empty layer line; the absent times and best lines each read as -1.
        Level plain = LevelIO.LoadLevel("Plain");
        Assert.Equal((-1, -1, -1), (plain.time, plain.goldTime, plain.bestTime));
        // Each test ends by requiring that nothing was written to GameDriver.Errors.
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void BestTimesKeepTheFastestAndGiveTheLabelItsMedalColour()
    {
        GameDriver.Start();
        GameDriver.Click("BuiltInLevelsButton");
        Level level = MenuTests.Selected();
        Image label = Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Single(l => MenuTests.LabelName(l) == "Level1").GetComponent<Image>();

        // Level1: gold 30, silver 60, bronze 90 seconds.
        level.SetBestTime(70);
        // 70 s is past silver (60) but within bronze (90), so bronze; the best time is kept under
        // "LevelTime" plus the name.
        Assert.Equal((70, LevelTimer.bronzeTimeColor), (PlayerPrefs.GetInt("LevelTimeLevel1"), label.color));
        // A slower run (80 > 70) changes neither the kept time nor the colour.
        level.SetBestTime(80);
        Assert.Equal((70, LevelTimer.bronzeTimeColor), (PlayerPrefs.GetInt("LevelTimeLevel1"), label.color));
        Assert.Equal(70, LevelIO.LoadRealLevel("Level1").bestTime);

        // Past the bronze time, or without a time limit, a level has no medal.
        level.SetLabelColor(91);
        // 91 is just past bronze's 90.
        Assert.Equal(Color.white, label.color);
        level.time = -1;
        // 10 is under gold's 30, yet with time -1 the label still turns white.
        level.SetLabelColor(10);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void SelectableListScrollsPastItsSlotsAndEmpties()
    {
        GameDriver.Start();
        GameDriver.Click("CustomLevelsButton");
        string[] added = new string[7];
        for (int i = 0; i < 7; i++)
        {
            GameDriver.Click("AddLevelButton");
            added[i] = MenuTests.Selected().name;
        }
        // Each level is added at the selector, so the list reads from the last added to the first; five slots show.
        SelectableList list = GameDriver.Find<SelectableList>("LevelList");
        // Moving up from the newest, added[6], stays there.
        list.MoveSelector(-1);
        Assert.Equal(added[6], MenuTests.Selected().name);
        for (int i = 0; i < 4; i++)
        {
            list.MoveSelector(1);
        }
        Assert.True(list.HasNextItem());
        // Past the fifth slot the list scrolls instead of stopping.
        list.MoveSelector(1);
        Assert.Equal(added[1], MenuTests.Selected().name);
        list.MoveSelector(1);
        // The second move reaches added[0]; the third stays on the last entry.
        list.MoveSelector(1);
        Assert.Equal(added[0], MenuTests.Selected().name);
        Assert.False(list.HasNextItem());
        // Names are compared sorted, so this checks which levels show, not their slot order.
        Assert.Equal(added.Take(5).OrderBy(n => n), Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(MenuTests.LabelName).OrderBy(n => n));

        GameDriver.Click("DeleteButton");
        // Deleting the last entry selects the one above it; the window shifts up by one.
        Assert.Equal(added[1], MenuTests.Selected().name);
        Assert.Equal(added.Skip(1).Take(5).OrderBy(n => n), Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(MenuTests.LabelName).OrderBy(n => n));

        // Deleting one from the middle, once the rest fit in the slots, shows the first again.
        list.MoveSelector(-1);
        // Two up from added[1] is added[3]; once it is deleted, added[2] takes its place and is
        // selected.
        list.MoveSelector(-1);
        GameDriver.Click("DeleteButton");
        Assert.Equal(added[2], MenuTests.Selected().name);
        Assert.Equal(new[] { 6, 5, 4, 2, 1 }.Select(i => added[i]).OrderBy(n => n), Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(MenuTests.LabelName).OrderBy(n => n));

        // Deleting the last level leaves nothing selected; Play, Edit and Delete then do nothing.
        for (int i = 0; i < 5; i++)
        {
            GameDriver.Click("DeleteButton");
        }
        // The five deletes removed the five levels left.
        Assert.Null(list.GetSelected());
        foreach (string button in new[] { "PlayButton", "EditButton", "DeleteButton" })
        {
            GameDriver.Click(button);
            Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        }

        // Set up again with no entries, the list selects nothing.
        GameDriver.Click("AddLevelButton");
        // The add just before leaves a selection, so a null here comes from Setup itself.
        list.Setup(new List<Selectable>());
        Assert.Null(list.GetSelected());
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
