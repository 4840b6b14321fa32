using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the level menus rest on: level files, names and times, best times and medal colours, the one-player
// rule and the selectable list.
public class LevelRulesTests
{
    const string file = "Grass,0,0|Dirt,2,0\nWall,2,0\nApple,0,0,0|Pear,2,0,3\n60|10|20|30\n15\n";

    [Fact]
    public void LevelFilesAreReadWrittenRenamedAndDeleted()
    {
        GameDriver.StartWithCustomLevel("Old", file);
        Level level = LevelIO.LoadLevel("Old");
        Assert.Equal(new[] { 2, 1, 2 }, level.layers.Select(l => l.Count));
        Assert.Equal("Dirt", level.layers[0][new Vector3Int(2, 0, 0)].name);
        Assert.Equal(3, level.layerOptionIndices[2][new Vector3Int(2, 0, 0)]);
        Assert.Equal((60, 10, 20, 30, 15), (level.time, level.goldTime, level.silverTime, level.bronzeTime, level.bestTime));

        level.Reload();
        LevelIO.WriteLevel(level);
        level.Unload();
        Assert.Equal(file, File.ReadAllText(MenuTests.LevelPath("Old")));

        LevelIO.RenameLevel("Old", "New");
        Assert.Equal(new[] { "New" }, LevelIO.LoadLevelNames());
        LevelIO.DeleteLevel("New");
        Assert.Equal("DELETED", File.ReadAllLines(MenuTests.LevelPath("New"))[0]);
        Assert.Null(LevelIO.LoadLevel("New"));

        // Without a times line a level has no time limit, medal times or best time.
        File.WriteAllText(MenuTests.LevelPath("Plain"), "Grass,0,0\n==\nApple,0,0,0\n");
        Level plain = LevelIO.LoadLevel("Plain");
        Assert.Equal((-1, -1, -1), (plain.time, plain.goldTime, plain.bestTime));
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void ForbiddenOrTakenNamesAndNonNumberTimesAreRefused()
    {
        GameDriver.StartWithCustomLevel("Taken", file);
        GameDriver.Click("CustomLevelsButton");
        LevelMenu menu = GameDriver.Find<LevelMenu>("CustomLevelMenu");
        foreach (string name in new[] { "", "LevelNames", "New Level", "Taken" })
        {
            Assert.False(menu.RenameLevel(name), name);
        }
        foreach (string[] times in new[] { new[] { "", "1", "2", "3" }, new[] { "60", "1.5", "2", "3" }, new[] { "60", "1", "two", "3" }, new[] { "60", "1", "2", "3s" } })
        {
            Assert.False(menu.SetLevelTime(times[0], times[1], times[2], times[3]), string.Join("|", times));
        }
        Assert.Equal("60|10|20|30", File.ReadAllLines(MenuTests.LevelPath("Taken"))[3]);
        Assert.True(menu.RenameLevel("Taken2"));
        Assert.True(File.Exists(MenuTests.LevelPath("Taken2")));
        Assert.False(File.Exists(MenuTests.LevelPath("Taken")));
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
        Assert.Equal((70, LevelTimer.bronzeTimeColor), (PlayerPrefs.GetInt("LevelTimeLevel1"), label.color));
        level.SetBestTime(80);
        Assert.Equal((70, LevelTimer.bronzeTimeColor), (PlayerPrefs.GetInt("LevelTimeLevel1"), label.color));
        level.SetBestTime(45);
        Assert.Equal((45, LevelTimer.silverTimeColor), (PlayerPrefs.GetInt("LevelTimeLevel1"), label.color));
        Assert.Equal(45, LevelIO.LoadRealLevel("Level1").bestTime);

        (int best, Color colour)[] medals = { (30, LevelTimer.goldTimeColor), (90, LevelTimer.bronzeTimeColor), (91, Color.white), (-1, Color.white) };
        foreach ((int best, Color colour) in medals)
        {
            level.SetLabelColor(best);
            Assert.Equal(colour, label.color);
        }
        // A level without a time limit has no medals.
        level.time = -1;
        level.SetLabelColor(10);
        Assert.Equal(Color.white, label.color);
    }

    [Fact]
    public void ALevelNeedsExactlyOnePlayer()
    {
        GameDriver.Start();
        foreach ((string units, bool correct) in new[] { ("Apple,0,0,1", false), ("Apple,0,0,0|Pear,2,0,4", true), ("Apple,0,0,0|Pear,2,0,0", false) })
        {
            File.WriteAllText(MenuTests.LevelPath("Players"), "Grass,0,0|Grass,2,0\n==\n" + units + "\n");
            Assert.Equal(correct, LevelIO.LoadLevel("Players").HasCorrectNumberOfPlayers());
        }
    }

    [Fact]
    public void SelectableListMovesWithinItsItemsAndScrollsPastItsSlots()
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
        list.MoveSelector(-1);
        Assert.Equal(added[6], MenuTests.Selected().name);
        for (int i = 0; i < 4; i++)
        {
            list.MoveSelector(1);
        }
        Assert.Equal(added[2], MenuTests.Selected().name);
        Assert.True(list.HasNextItem());
        list.MoveSelector(1);
        Assert.Equal(added[1], MenuTests.Selected().name);
        list.MoveSelector(1);
        list.MoveSelector(1);
        Assert.Equal(added[0], MenuTests.Selected().name);
        Assert.False(list.HasNextItem());
        Assert.Equal(added.Take(5).OrderBy(n => n), Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(MenuTests.LabelName).OrderBy(n => n));

        GameDriver.Click("DeleteButton");
        Assert.Equal(added[1], MenuTests.Selected().name);
        Assert.Equal(added.Skip(1).Take(5).OrderBy(n => n), Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(MenuTests.LabelName).OrderBy(n => n));
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
