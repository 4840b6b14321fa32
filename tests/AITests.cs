using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AITests
{
    /// <summary>
    /// Reads the private field by name, so renaming "health" in Unit makes GetField return null and
    /// this line throw.
    /// </summary>
    static int Health(Unit unit)
    {
        return (int)typeof(Unit).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(unit);
    }

    static ActionUnit Enemy(string name)
    {
        // First throws when no enemy has that name, so a renamed or missing unit fails the test
        // here.
        return Main.allEnemies.First(u => u.gameObject.name == name);
    }

    // Grass on x 0..8, z 0..6 (2-unit grid) without the block at (4,4): a hole; walls at (4,0) and (4,2).
    // Between x 3 and 5 only the strip around z 6 can be crossed.
    static string WallAndHoleLevel(string units)
    {
        List<string> terrain = new List<string>();
        for (int x = 0; x <= 8; x += 2)
        {
            for (int z = 0; z <= 6; z += 2)
            {
                if (x != 4 || z != 4)
                {
                    terrain.Add("Grass," + x + "," + z);
                }
            }
        }
        // The level text is four lines: terrain, walls, units, then a line of four -1 fields.
        return string.Join("|", terrain) + "\nWall,4,0|Wall,4,2\n" + units + "\n-1|-1|-1|-1\n";
    }

    static void PlayCustomLevel(string text)
    {
        GameDriver.StartWithCustomLevel("AILevel", text);
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
    }

    static void Place(Unit unit, float x, float z)
    {
        unit.transform.position = new Vector3(x, 0, z);
    }

    [Fact]
    public void EnemyWakesPathsToThePlayerAndHurtsIt()
    {
        GameDriver.Start();
        GameDriver.Click("BuiltInLevelsButton");
        GameDriver.Click("PlayButton");
        ActionUnit blueberry = Enemy("Blueberry");
        // Measured before any frame runs, so the check below compares against the starting layout.
        float startDistance = Vector3.Distance(blueberry.Get2DPosition(), Main.player.Get2DPosition());

        GameDriver.Run(5f);

        Assert.Contains(blueberry, Main.aggroedEnemies);
        // After 5 seconds the Blueberry must have closed at least 4 units of its starting
        // distance.
        Assert.True(Vector3.Distance(blueberry.Get2DPosition(), Main.player.Get2DPosition()) < startDistance - 4, "the Blueberry did not close in");
        // The player starts at 5 health, so any hit shows here.
        Assert.True(Health(Main.player) < 5, "the enemies did not hurt the player");
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void EnemiesSleepOutsideTheirAggroRadiusAndWakeWithinIt()
    {
        List<string> terrain = new List<string>();
        for (int x = 0; x <= 20; x += 2)
        {
            terrain.Add("Grass," + x + ",0");
        }
        // The unit with last field 0 is the player. The Apple sits 12 units from it and the Pear
        // 20.
        PlayCustomLevel(string.Join("|", terrain) + "\n==\nApple,0,0,0|Apple,12,0,3|Pear,20,0,3\n-1|-1|-1|-1\n");
        ActionUnit near = Enemy("Apple");
        ActionUnit far = Enemy("Pear");

        GameDriver.Run(1f);
        // Asleep at 12 units and, below, awake at 9, so this Apple's aggro radius lies between the
        // two.
        Assert.Empty(Main.aggroedEnemies);
        Assert.Equal(new Vector3(12, 0, 0), near.Get2DPosition());

        // The player steps to 9 units from the nearer enemy; the far one stays 17 away.
        Place(Main.player, 3, 0);
        GameDriver.Run(1f);

        Assert.Contains(near, Main.aggroedEnemies);
        // Starting at x 12, it must have moved at least a unit toward the player in one second.
        Assert.True(near.transform.position.x < 11f, "the woken enemy did not come at the player");
        Assert.DoesNotContain(far, Main.aggroedEnemies);
        Assert.Equal(new Vector3(20, 0, 0), far.Get2DPosition());
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void EnemyPathsAroundWallsAndHolesToThePlayer()
    {
        // Single() below finds only the second Apple, since the unit with last field 0 is the
        // player.
        PlayCustomLevel(WallAndHoleLevel("Apple,0,0,0|Apple,8,0,2"));
        ActionUnit enemy = Main.allEnemies.Single();

        float highestZ = 0;
        // Runs at most 40 × 0.2 = 8 seconds and stops once the enemy is past x 2.5.
        for (int i = 0; i < 40 && enemy.transform.position.x > 2.5f; i++)
        {
            GameDriver.Run(0.2f);
            highestZ = Mathf.Max(highestZ, enemy.transform.position.z);
        }

        Assert.True(enemy.transform.position.x < 2.5f, "the enemy did not reach the player's side: " + enemy.transform.position);
        Assert.False(enemy.dead);
        // Only the crossing near z 6 is open, so a peak z above 5 shows it went round the wall and
        // hole.
        Assert.True(highestZ > 5f, "the enemy did not go round by the gap");
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void ScoresAndConditionsFollowDistanceWallsHolesAndDanger()
    {
        // A dead-AI Apple: it stands still while its AI rules are asked about it.
        PlayCustomLevel(WallAndHoleLevel("Apple,0,6,0|Apple,8,6,1"));
        ActionUnit enemy = Main.allEnemies.Single();
        ActionUnit player = Main.player;

        // Moving to the player scores 0 up to 4 units away, then rises with distance.
        Place(player, 0, 6);
        Place(enemy, 3, 6);
        // Compared to 3 decimal places. At 3 units the enemy is inside the 4-unit band that scores
        // 0.
        Assert.Equal(0f, ScoreLibrary.MoveToPlayerScore(enemy), 3);
        Place(enemy, 6, 6);
        float nearer = ScoreLibrary.MoveToPlayerScore(enemy);
        Place(enemy, 8, 6);
        // The score at 6 must be above 0 and below the score at 8, so it rises with distance.
        Assert.InRange(nearer, 0.01f, ScoreLibrary.MoveToPlayerScore(enemy) - 0.01f);

        // In the open, a near player can be attacked and reached; a far one can't be attacked.
        Place(enemy, 4, 6);
        Assert.True(AIConditionLibrary.CanAttack(enemy, 5f, Apple.primaryTravelDistance));
        Assert.True(AIConditionLibrary.CanReachPlayer(enemy, 5f));
        Place(enemy, 6, 6);
        Assert.False(AIConditionLibrary.CanAttack(enemy, 5f, Apple.primaryTravelDistance));

        // A wall in between: the player can't be reached; a hole in between: the lunge can't be made.
        Place(player, 1, 0);
        // The wall at (4,0) stands between player and enemy.
        Place(enemy, 7, 0.5f);
        Assert.False(AIConditionLibrary.CanReachPlayer(enemy, 8f));
        // The same pair passes with the extra arguments (0, false), so the wall is what fails the
        // default call.
        Assert.True(AIConditionLibrary.CanReachPlayer(enemy, 8f, 0, false));
        // The hole at (4,4) lies between them.
        Place(player, 2, 4);
        Place(enemy, 6, 4);
        Assert.False(AIConditionLibrary.CanAttack(enemy, 5f, Apple.primaryTravelDistance));
        // With a travel distance of 0 the attack is allowed, so the lunge over the hole is what
        // fails above.
        Assert.True(AIConditionLibrary.CanAttack(enemy, 5f, 0f));

        // Parrying and dodging score only while the player's attack is dangerous and the enemy within its reach.
        Place(player, 0, 6);
        Place(enemy, 2, 6);
        Assert.True(AIConditionLibrary.CanParry(enemy));
        Assert.Equal(-1f, ScoreLibrary.ParryScore(enemy));
        Assert.Equal(-1f, ScoreLibrary.AvoidDangerScore(enemy));
        GameDriver.Aim(new Vector3(0, 0, 0));
        Input.SetMouseButton(0, true);
        // Waits at most 90 frames (1.5 s) for the player's attack to become dangerous.
        for (int i = 0; i < 90 && player.TimeToDanger() > 0; i++)
        {
            GameDriver.Run(GameDriver.Frame);
        }
        // The player may have moved during its attack, so the enemy is placed relative to where it
        // is now.
        Vector3 p = player.Get2DPosition();
        Place(enemy, p.x + 2, p.z);
        Assert.True(ScoreLibrary.ParryScore(enemy) > 0);
        Assert.True(ScoreLibrary.AvoidDangerScore(enemy) > 0);
        // At 5 units the enemy is out of the attack's reach, so both scores fall back to -1.
        Place(enemy, p.x + 5, p.z);
        Assert.Equal(-1f, ScoreLibrary.ParryScore(enemy));
        Assert.Equal(-1f, ScoreLibrary.AvoidDangerScore(enemy));
        Input.SetMouseButton(0, false);
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void BehaviorFollowsItsBestScoringStrategyWhosePredicatesHold()
    {
        PlayCustomLevel(WallAndHoleLevel("Apple,0,6,0|Apple,8,6,1"));
        ActionUnit enemy = Main.allEnemies.Single();
        Place(Main.player, 0, 6);
        InputSource basic = AppleAI.CreateAIHelper(enemy, AppleAI.Type.Basic);

        // Far off the attack can't be made: it walks toward the player.
        Place(enemy, 8, 6);
        // One frame lets the AI read the new position before its input is checked.
        GameDriver.Run(GameDriver.Frame);
        Assert.False(basic.GetPrimaryInput());
        // The player is at lower x, so walking toward it means a strongly negative x axis.
        Assert.True(basic.GetControlAxes().x < -0.9f, "not walking toward the player: " + basic.GetControlAxes());

        // In range with the attack ready: it attacks the player.
        Place(enemy, 3, 6);
        GameDriver.Run(GameDriver.Frame);
        Assert.True(basic.GetPrimaryInput());
        Assert.Equal(Main.player.Get2DPosition(), basic.GetActionTarget());

        // A predicate without status added to a strategy with status: both kinds must hold.
        Strategy.Output stand = s => new Command(Command.Type.Movement);
        Strategy wait = new Strategy("Wait", enemy, stand, s => 0.5f);
        // The added predicate fails while the strategy's own score is 0.5, so the score is -1.
        Assert.Equal(-1f, (wait + (() => false)).GetScore());
        Assert.Equal(-1f, (new Strategy("Wait", enemy, stand, s => 0.5f, s => false) + (() => true)).GetScore());

        // The aggressive Pear leaps only at a player within 20 degrees of its facing.
        Arena.Play("Apple,2,10,0|Pear,2,4,1");
        ActionUnit pear = Arena.Enemy();
        // The strategies are private to Behavior and are read by reflection, so renaming the field
        // breaks this line.
        Strategy leap = ((Strategy[])typeof(Behavior).GetField("strategies", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(PearAI.CreateAIHelper(pear, PearAI.Type.Aggressive))).Single(s => s.name == "AggressiveSecondaryCombo");
        pear.actionFacing = Vector3.forward;
        // The player at (2,10) lies straight along +z from the Pear at (2,4): 0 degrees off its
        // facing.
        Assert.Equal(0.7f, leap.GetScore());
        pear.actionFacing = Vector3.right;
        // Facing +x puts the player 90 degrees off, past the 20-degree limit.
        Assert.Equal(-1f, leap.GetScore());
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    [Fact]
    public void AITypeAndDifficultyMapBothWays()
    {
        // Types 0-2 are their own difficulty; above, each three types share one difficulty.
        Assert.Equal(new[] { 0, 1, 2, 3, 3, 3, 4, 4, 4 }, Enumerable.Range(0, 9).Select(UnitAI.GetDifficulty).ToArray());
        // Difficulties 3 and 4 each have three types, so each difficulty is mapped to a type and
        // back ten times.
        for (int difficulty = 0; difficulty <= 4; difficulty++)
        {
            for (int i = 0; i < 10; i++)
            {
                Assert.Equal(difficulty, UnitAI.GetDifficulty(UnitAI.GetAIByDifficulty(difficulty)));
            }
        }
    }
}
