using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays a custom level written to the save folder: a flat 16x16 grass field (blocks 0..14) with the given walls
/// and units, in LevelIO's format (e.g. "Apple,2,8,0|Apple,8,8,1": option 0 is the player, option 1 the "Dead" AI).
/// </summary>
public static class Arena
{
    public static void Play(string units, string walls = "")
    {
        // Blocks at x and z 0, 2, ..., 14 in an 8 by 8 grid; for example i = 9 gives "Grass,2,2".
        string terrain = string.Join("|", Enumerable.Range(0, 64).Select(i => "Grass," + (i % 8) * 2 + "," + (i / 8) * 2));
        GameDriver.StartWithCustomLevel("Arena", terrain + "\n" + walls + "\n" + units + "\n");
        GameDriver.Click("CustomLevelsButton");
        GameDriver.Click("PlayButton");
    }

    public static ActionUnit Enemy(int index = 0)
    {
        // Sorting by x, then z, gives each enemy an index that does not depend on the order of
        // allEnemies.
        return Main.allEnemies.OrderBy(e => e.transform.position.x).ThenBy(e => e.transform.position.z).ElementAt(index);
    }

    public static int Health(Unit unit)
    {
        // health is private; if the field is renamed, GetField returns null and this throws.
        return (int)typeof(Unit).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(unit);
    }

    // The animation name of the interrupt in effect (Stun, Squish, Knockup, Panic, Parry, GetParried), or null.
    public static string Interrupt(ActionUnit unit)
    {
        // The interrupt at the head of the priority queue is the one in effect.
        PriorityQueue<Interrupt> queue = (PriorityQueue<Interrupt>)typeof(ActionUnit).GetField("interrupts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(unit);
        return queue.Count > 0 ? queue.Peek().animationName : null;
    }

    // Holds a mouse button aimed at a unit (or point), releases it, and runs one frame.
    public static void Attack(int button, float seconds, Vector3 at)
    {
        GameDriver.Aim(at);
        GameDriver.Mouse(button, seconds);
    }

    public static float Distance(Unit a, Unit b)
    {
        // Distance on the ground plane, ignoring height.
        return Vector3.Distance(a.Get2DPosition(), b.Get2DPosition());
    }
}

public class PlayerTests
{
    // WASD moves the player's fruit along the camera's view, the mouse aims, the left button attacks (a short
    // hold), a longer hold charges, and the right button pressed during an attack follows it with the combo.
    [Fact]
    public void PlayerMovesAimsAttacksChargesAndCombos()
    {
        Arena.Play("Apple,2,8,0|Apple,8,8,1");
        Apple apple = (Apple)Main.player;
        ActionUnit dummy = Arena.Enemy();

        Vector3 start = apple.transform.position;
        GameDriver.Hold(KeyCode.D, 0.4f);
        Vector3 moved = apple.transform.position - start;
        Vector3 cameraRight = CameraFollowPlayer.instance.transform.rotation * Vector3.right;
        Assert.True(moved.magnitude > 1f, "moved " + moved);
        // The move must lie within 15 degrees of the camera's right projected onto the ground.
        Assert.True(Vector3.Angle(moved, new Vector3(cameraRight.x, 0, cameraRight.z)) < 15f, "moved " + moved + " right " + cameraRight);

        Vector3 dummyStart = dummy.transform.position;
        // A 0.45 s hold is short enough for a plain attack, which is executing right after
        // release.
        Arena.Attack(0, 0.45f, dummy.transform.position);
        Assert.True(Vector3.Angle(apple.actionFacing, dummyStart - apple.transform.position) < 15f);
        Assert.True(apple.PrimaryAction.CheckStageType(ActionStage.Type.Execute));
        GameDriver.Run(0.5f);
        // One plain hit takes the dummy from 5 to 4 health.
        Assert.Equal(4, Arena.Health(dummy));
        Assert.True(Vector3.Distance(dummy.transform.position, apple.transform.position) > Vector3.Distance(dummyStart, apple.transform.position), "knocked back");
        Assert.True(apple.PrimaryAction.CheckStageType(ActionStage.Type.Cooldown));

        // The wait lets the cooldown end so the next press starts a new attack.
        GameDriver.Run(0.8f);
        // A 0.9 s hold charges the attack instead.
        Arena.Attack(0, 0.9f, dummy.transform.position);
        Assert.Same(apple.PrimaryChargedAction, apple.CurrentAction);
        GameDriver.Run(0.5f);
        Assert.Equal(3, Arena.Health(dummy));

        GameDriver.Run(0.8f);
        GameDriver.Aim(dummy.transform.position);
        // The left button is released by hand before the right press so the right press lands
        // while the attack runs.
        Input.SetMouseButton(0, true);
        GameDriver.Run(0.45f);
        Input.SetMouseButton(0, false);
        GameDriver.Mouse(1, 0.1f);
        GameDriver.Run(0.5f);
        Assert.Same(apple.SecondaryCombo, apple.CurrentAction);
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    // Each fruit's own abilities, briefly.
    [Fact]
    public void EachFruitActsAsItsActionsDefine()
    {
        // Apple rolls five units, invulnerable while rolling.
        Arena.Play("Apple,2,8,0|Apple,14,14,1");
        ActionUnit player = Main.player;
        Vector3 start = player.transform.position;
        // A one-frame right click starts the apple's roll.
        Arena.Attack(1, GameDriver.Frame, new Vector3(12, 0, 8));
        Assert.True(player.IsInvulnerable());
        GameDriver.Run(0.3f);
        // The roll covers about five units, between 4.5 and 5.5.
        Assert.InRange(player.transform.position.x - start.x, 4.5f, 5.5f);

        // Blueberry meditates a buff potato onto itself, summons a potato after an attack, and launches it at an enemy;
        // the potato lands, and at the end of its lifetime it is unloaded and its spawner forgets it.
        Arena.Play("Blueberry,2,8,0|Apple,10,8,1");
        Blueberry blueberry = (Blueberry)Main.player;
        ActionUnit dummy = Arena.Enemy();
        Arena.Attack(1, GameDriver.Frame, dummy.transform.position);
        GameDriver.Run(1.7f);
        Assert.Single(blueberry.potatoes);
        Assert.True(blueberry.HasBuff(new PotatoBuff()));
        Assert.True(blueberry.CDR > 1f);
        // The wait lets the meditation finish before attacking.
        GameDriver.Run(4f);
        Arena.Attack(0, 0.4f, dummy.transform.position);
        // A right click right after the attack summons the potato.
        GameDriver.Mouse(1, 0.1f);
        GameDriver.Run(0.3f);
        Potato potato = Main.spawnedUnits.OfType<Potato>().Single();
        GameDriver.Run(1f);
        // The next attack launches the potato at the dummy.
        Arena.Attack(0, 0.4f, dummy.transform.position);
        GameDriver.Run(0.6f);
        Assert.Equal(4, Arena.Health(dummy));
        // The landed potato must stay active, not be hidden.
        Assert.True(potato.gameObject.activeSelf, "the landed potato is hidden");
        GameDriver.Run(3.5f);
        Assert.True(potato.dead);
        // Once the potato dies, its spawner holds no last spawned unit.
        Assert.Null(blueberry.potatoSpawnComponent.GetLastSpawnedUnit());

        // Strawberry's carrot flies and hits at range; the grapple pulls it to the enemy.
        Arena.Play("Strawberry,2,8,0|Apple,9,8,1");
        player = Main.player;
        dummy = Arena.Enemy();
        Arena.Attack(0, 0.6f, dummy.transform.position);
        GameDriver.Run(0.6f);
        Assert.Equal(4, Arena.Health(dummy));
        // A right click starts the grapple toward the dummy.
        Arena.Attack(1, GameDriver.Frame, dummy.transform.position);
        GameDriver.Run(1f);
        Assert.True(Arena.Distance(player, dummy) < 2f, "pulled to " + player.transform.position);

        // Peach throws its asparagus after an attack.
        Arena.Play("Peach,2,8,0|Apple,6,8,1");
        dummy = Arena.Enemy();
        Arena.Attack(0, 0.5f, dummy.transform.position);
        GameDriver.Mouse(1, 0.1f);
        GameDriver.Run(0.3f);
        Assert.Same(Main.player.SecondaryCombo, Main.player.CurrentAction);
        // The thrown asparagus has not arrived yet; it lands within the next 0.6 s.
        Assert.Equal(4, Arena.Health(dummy));
        GameDriver.Run(0.6f);
        Assert.Equal(3, Arena.Health(dummy));

        // Pear eats its own missile to heal, no higher than its full health, and sweeps when charged.
        Arena.Play("Pear,2,8,0|Apple,6,8,1");
        player = Main.player;
        dummy = Arena.Enemy();
        // One damage takes the pear from 5 to 4 so the heal can be seen.
        player.Damage(1, dummy.PrimaryAction.killMethodInfo, dummy, null, Vector3.zero);
        GameDriver.Run(2f);
        // The missile is aimed at empty ground, away from the dummy, so only the pear can eat it.
        Arena.Attack(1, GameDriver.Frame, new Vector3(2, 0, 14));
        GameDriver.Mouse(0, 0.1f);
        GameDriver.Run(1f);
        Assert.Equal(5, Arena.Health(player));
        player.Heal(1);
        // Healing at full health leaves 5; health is capped at its full amount.
        Assert.Equal(5, Arena.Health(player));
        // A 1.3 s hold charges the sweep.
        Arena.Attack(0, 1.3f, dummy.transform.position);
        Assert.Same(player.PrimaryChargedAction, player.CurrentAction);
        GameDriver.Run(0.6f);
        Assert.Equal(4, Arena.Health(dummy));

        // Pear's missile pushes the unit it reaches without hurting it.
        Arena.Play("Pear,2,8,0|Apple,6,8,1");
        dummy = Arena.Enemy();
        Arena.Attack(1, GameDriver.Frame, dummy.transform.position);
        GameDriver.Run(1f);
        Assert.True(Vector3.Distance(dummy.transform.position, new Vector3(6, 0, 8)) > 1f, "not pushed");
        // The pushed dummy still has its full 5 health.
        Assert.Equal(5, Arena.Health(dummy));
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    // Hits take health and squish; walls stop units.
    [Fact]
    public void CombatDamagesSquishesAndWallsBlock()
    {
        Arena.Play("Pear,2,8,0|Apple,6,8,1|Apple,2,6,1", "Wall,6,4");
        ActionUnit pear = Main.player;

        // D walks along the camera's right (+x, -z) into the wall at (6, 4), which stops the pear at its corner.
        GameDriver.Hold(KeyCode.D, 1f);
        Assert.InRange(pear.transform.position.x, 4f, 5.2f);

        // Sorted by x, the enemy at (2, 6) is index 0 and the one at (6, 8) is index 1.
        ActionUnit dummy = Arena.Enemy(1);
        Arena.Attack(0, 0.7f, dummy.transform.position);
        GameDriver.Run(0.3f);
        // This hit takes 3 of the dummy's 5 health.
        Assert.Equal(2, Arena.Health(dummy));
        Assert.Equal("Squish", Arena.Interrupt(dummy));
        GameDriver.Run(1.5f);
        Assert.Null(Arena.Interrupt(dummy));

        // Overlapping units part by their masses: each moves by the other's share, and they end just touching.
        ActionUnit light = Arena.Enemy(0);
        CollisionAgent heavy = dummy.GetCollisionAgent();
        // mass is private; with the other unit at mass 1, the light one moves 9/10 of the overlap
        // and the heavy one 1/10.
        typeof(CollisionAgent).GetField("mass", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(heavy, 9f);
        light.transform.position = new Vector3(10, 0, 12);
        dummy.transform.position = new Vector3(10.5f, 0, 12);
        GameDriver.Run(GameDriver.Frame);
        // The centres are 0.5 apart, so the overlap is the two radii minus 0.5.
        float overlap = light.GetCollisionAgent().GetColliderRadius() + heavy.GetColliderRadius() - 0.5f;
        Assert.Equal(10 - 0.9f * overlap, light.transform.position.x, 2);
        Assert.Equal(10.5f + 0.1f * overlap, dummy.transform.position.x, 2);

        // A rectangular area over ground and walls still finds the unit at its far end.
        Arena.Play("Strawberry,2,2,0|Apple,9,9,1", "Wall,4,4|Wall,6,6|Wall,4,6|Wall,6,4|Wall,8,6|Wall,6,8");
        Vector3 from = Main.player.Get2DPosition();
        Vector3 toward = (Arena.Enemy().Get2DPosition() - from).normalized;
        // The unit at the far end must still be found even with walls across the line to it.
        Assert.Contains(Arena.Enemy(), new RectangularSearchArea(1f, Strawberry.primaryChargedRange).GetTargets(from, toward, 1f));
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    // Hurting enemies fills the transfer bar; with it full, Space slows time and highlights the enemy nearest
    // the mouse; releasing Space moves control into it and the old body joins the enemies.
    [Fact]
    public void FullTransferBarMovesControlIntoTheEnemyNearestTheMouse()
    {
        Arena.Play("Pear,4,8,0|Apple,8,8,1|Apple,4,12,1");
        ActionUnit pear = Main.player;
        // Sorted by x, (4, 12) is index 0 and (8, 8) is index 1.
        ActionUnit hit = Arena.Enemy(1);
        ActionUnit target = Arena.Enemy(0);
        Arena.Attack(0, 0.7f, hit.transform.position);
        GameDriver.Run(1.2f);
        // One hit does not fill the bar; the second does.
        Assert.False(pear.CanTransfer());
        Arena.Attack(0, 0.7f, hit.transform.position);
        GameDriver.Run(0.5f);
        Assert.True(pear.CanTransfer());

        GameDriver.Aim(target.transform.position);
        Input.SetKey(KeyCode.Space, true);
        GameDriver.Run(1f);
        Assert.True(Main.transferMode);
        Assert.True(Time.timeScale < 0.9f);
        Assert.Same(target, PlayerTransferTarget.instance.currentHighlight);
        Input.SetKey(KeyCode.Space, false);
        // The 3 s let the transfer finish while time is slowed.
        GameDriver.Run(3f);

        Assert.Same(target, Main.player);
        Assert.True(target.isPlayer);
        Assert.Equal(Unit.Team.Player, target.team);
        Assert.False(pear.isPlayer);
        Assert.Contains(pear, Main.allEnemies);
        Assert.False(Main.transferMode);

        // A hit worth more than the charge colours only the filled part of the bar.
        PlayerTransferBar.instance.SetSprite(1, 2, null);
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
