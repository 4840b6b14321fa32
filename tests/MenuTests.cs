/*
 * Drives the level menus through their buttons and pages, in the per-test save folder GameDriver
 * creates, and checks the results both on screen and in the level files. Level files are either
 * written before the game builds, through StartWithCustomLevel, or written straight into that
 * folder, and are then reached through the Custom Levels page. In a level file the fourth line
 * holds the time limit and the gold, silver and bronze times, and the fifth line holds the best
 * time. Each test ends by checking that no script error reached GameDriver.Errors.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level menus, custom levels, win and lose screens and the level timer, played through the game's pages.
public class MenuTests
{
    // Two grass blocks, the player (an Apple) on one; an Apple enemy (AI type Dead) at enemyAt, which falls where there
    // is no grass.
    public static string LevelText(string enemyAt, string times, string best = "")
    {
        // With enemyAt 2,0 the enemy stands on grass, so the level is not won. At 8,0 there is no
        // grass, so the enemy falls and the level is won, which the win tests rely on.
        return "Grass,0,0|Grass,2,0\n==\nApple,0,0,0|Apple," + enemyAt + ",1\n" + times + "\n" + best + "\n";
    }

    public static string LevelPath(string name)
    {
        // This is the same folder GameDriver set as persistentDataPath for this test, so files
        // written here show up in the game's level list.
        return Path.Combine(Application.persistentDataPath, name + ".txt");
    }

    public static Level Selected()
    {
        // GetSelected gives null once the list is empty, and the cast lets that null through.
        return (Level)GameDriver.Find<SelectableList>("LevelList").GetSelected();
    }

    public static string LabelName(LevelMenuLabel label)
    {
        // Single throws unless the label has exactly one Text child.
        return label.GetComponentsInChildren<Text>().Single().text;
    }

    static string Text(string name)
    {
        // Find asserts that the Text is active under the canvas, so a missing page fails with a
        // named message.
        return GameDriver.Find<Text>(name).text;
    }

    [Fact]
    public void LevelListsShowMedalColoursAndTheWheelMovesTheSelection()
    {
        // A best of 15 is slower than gold 10 but within silver 20, so the label must be silver.
        GameDriver.StartWithCustomLevel("Mine", LevelText("2,0", "60|10|20|30", "15"));
        GameDriver.Click("CustomLevelsButton");
        LevelMenuLabel label = Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Single();
        Assert.Equal("Mine", LabelName(label));
        Assert.Equal(LevelTimer.silverTimeColor, label.GetComponent<Image>().color);

        GameDriver.Click("BackButton");
        GameDriver.Click("BuiltInLevelsButton");
        Assert.Equal(new[] { "Level1", "Level2" }, Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(LabelName).OrderBy(n => n));
        Assert.Equal("Level1", Selected().name);
        // A positive wheel step moves the selection from Level1 to Level2 on the next frame.
        Input.mouseScrollDelta = new Vector2(0, 1);
        GameDriver.Run(GameDriver.Frame);
        Assert.Equal("Level2", Selected().name);
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void CustomLevelsAreAddedRenamedTimedAndDeleted()
    {
        GameDriver.Start();
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("AddLevelButton");
        string first = Selected().name;
        Assert.Matches("^Level[0-9]{5}$", first);
        GameDriver.Click("AddLevelButton");
        Assert.NotEqual(first, Selected().name);

        GameDriver.Click("RenameButton");
        // A name already taken by the other level is refused, and so is "New Level". The selected
        // level keeps its name, and the page stays open for the next try.
        foreach (string refused in new[] { first, "New Level" })
        {
            GameDriver.Find<InputField>("RenameInput").text = refused;
            GameDriver.Click("RenameConfirmButton");
            Assert.NotEqual(refused, Selected().name);
        }
        GameDriver.Find<InputField>("RenameInput").text = "Arena";
        GameDriver.Click("RenameConfirmButton");
        Assert.Equal("Arena", Selected().name);
        Assert.Empty(Main.canvas.GetComponentsInChildren<RenameLevelPage>());

        GameDriver.Click("SetTimeButton");
        string[] fields = { "TimeInput", "GoldTimeInput", "SilverTimeInput", "BronzeTimeInput" };
        // A non-number is refused: the time stays -1, and the page stays open, since the Finds
        // below need its inputs.
        GameDriver.Find<InputField>("TimeInput").text = "one minute";
        GameDriver.Click("SetTimeConfirmButton");
        Assert.Equal(-1, Selected().time);
        string[] times = { "60", "10", "20", "30" };
        for (int i = 0; i < 4; i++)
        {
            GameDriver.Find<InputField>(fields[i]).text = times[i];
        }
        GameDriver.Click("SetTimeConfirmButton");
        Assert.Empty(Main.canvas.GetComponentsInChildren<SetLevelTimePage>());
        // The times are saved in the order limit|gold|silver|bronze.
        Assert.Equal("60|10|20|30", File.ReadAllLines(LevelPath("Arena"))[3]);

        GameDriver.Click("DeleteButton");
        // Deleting marks the file rather than removing it: its first line becomes DELETED, and the
        // level leaves the list.
        Assert.Equal("DELETED", File.ReadAllLines(LevelPath("Arena"))[0]);
        Assert.Equal(first, Selected().name);
        Assert.Equal(new[] { first }, Main.canvas.GetComponentsInChildren<LevelMenuLabel>().Select(LabelName));
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void WinScreenShowsTheTimesKeepsTheBestTimeAndPlaysThePreloadedNextLevel()
    {
        GameDriver.StartWithCustomLevel("A", LevelText("8,0", "60|10|20|30"));
        File.WriteAllText(LevelPath("B"), LevelText("8,0", "60|10|20|30", "9"));
        GameDriver.Click("CustomLevelsButton");
        string first = Selected().name;
        // The test does not fix the order of the custom list, so next is whichever of A and B is
        // not selected first.
        string next = first == "A" ? "B" : "A";
        GameDriver.Click("PlayButton");
        GameDriver.Run(1.5f);

        Assert.Equal(new[] { "WinScreen" }, GameDriver.ActivePages());
        // The run takes 1.5 s and shows as 1. A best of 1 is within gold 10, hence the gold
        // colour, and it is saved on the fifth line.
        Assert.Equal("Your Time: 1", Text("YourTimeText"));
        Assert.Equal("Best Time: 1", Text("BestTimeText"));
        Assert.Equal(LevelTimer.goldTimeColor, GameDriver.Find<Text>("BestTimeText").color);
        Assert.Equal("Time Limit: 60", Text("LevelTimeText"));
        Assert.Equal("Silver Time: 20", Text("SilverTimeText"));
        Assert.Equal("1", File.ReadAllLines(LevelPath(first))[4]);

        GameDriver.Click("NextLevelButton");
        Assert.Equal(new[] { "GameUI" }, GameDriver.ActivePages());
        Assert.Equal(next, Main.levelInPlay.name);
        GameDriver.Run(1.5f);
        Assert.Equal(new[] { "WinScreen" }, GameDriver.ActivePages());
        // After the second of the two levels there is no level left to preload, so the win screen
        // has no NextLevelButton.
        Assert.Empty(Main.canvas.GetComponentsInChildren<Button>().Where(b => b.name == "NextLevelButton"));
        GameDriver.Click("MenuButton");
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());

        // A level with a player and no terrain (so no water) is won at once.
        GameDriver.StartWithCustomLevel("Bare", "==\n==\nApple,0,0,0\n");
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
        GameDriver.Run(0.1f);
        Assert.Equal(new[] { "WinScreen" }, GameDriver.ActivePages());
        GameDriver.Click("MenuButton");
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void LoseScreenNamesTheCauseRestartsTheLevelAndReturnsToTheMenu()
    {
        // The player stands where there is no terrain.
        GameDriver.StartWithCustomLevel("Fall", "Grass,0,0\n==\nApple,8,0,0|Apple,0,0,1\n");
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
        GameDriver.Run(1.5f);
        Assert.Equal(new[] { "LoseScreen" }, GameDriver.ActivePages());
        Assert.Equal("You didn't", Text("CauseOfDeathTitleText"));
        Assert.Equal("fall far from the tree.", Text("CauseOfDeathActionText"));

        GameDriver.Click("RestartButton");
        Assert.Equal(new[] { "GameUI" }, GameDriver.ActivePages());
        Assert.True(Main.ingame);
        // Restart puts the player back at its start position from the level file. y is rounded so
        // that only its whole value is compared.
        Assert.Equal((8f, 0f), (Main.player.transform.position.x, (float)System.Math.Round(Main.player.transform.position.y)));
        GameDriver.Run(1.5f);
        Assert.Equal(new[] { "LoseScreen" }, GameDriver.ActivePages());
        GameDriver.Click("MenuButton");
        Assert.Equal(new[] { "CustomLevelMenu" }, GameDriver.ActivePages());
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void LevelTimerCountsDownInMedalColoursAndDamageShortensIt()
    {
        GameDriver.StartWithCustomLevel("Timed", LevelText("2,0", "6|1|2|5"));
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
        Text timer = GameDriver.Find<Text>("TimerText");
        GameDriver.Run(0.5f);
        // With limit 6, gold 1, silver 2 and bronze 5: after 0.5 s the timer shows 5 whole seconds
        // left and is still within gold. After 1.5 s it shows 4 and has passed gold but not
        // silver.
        Assert.Equal(("00:05", LevelTimer.goldTimeColor), (timer.text, timer.color));
        GameDriver.Run(1f);
        Assert.Equal(("00:04", LevelTimer.silverTimeColor), (timer.text, timer.color));

        ActionUnit enemy = Main.allEnemies.Single();
        // A hit takes time off the clock: the 4.5 s left before it shows as 00:02 afterwards, past
        // the silver mark and into bronze.
        Main.player.Damage(1, enemy.PrimaryAction.killMethodInfo, enemy, null, Vector3.zero);
        Assert.Equal(("00:02", LevelTimer.bronzeTimeColor), (timer.text, timer.color));
        // The remaining time, under three seconds, runs out in this run and brings up the lose
        // screen.
        GameDriver.Run(2.6f);
        Assert.Equal(new[] { "LoseScreen" }, GameDriver.ActivePages());
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
