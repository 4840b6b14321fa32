using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the player's actions rest on, played with Apple's primary (cooldown 0.75, channel 0.3, hold 1,
// ready 0.25, attack 0.2) and secondary (roll 0.2, cooldown 5.5).
public class ActionRulesTests
{
    // An action runs Ready -> its stages -> cooldown -> Ready. Released in the channel it is cancelled to its
    // cooldown; held past the hold, it fails and the unit panics.
    [Fact]
    public void StageCycleChannelCancelAndFail()
    {
        Arena.Play("Apple,2,8,0|Apple,14,14,1");
        ActionUnit apple = Main.player;
        Action primary = apple.PrimaryAction;
        Assert.True(primary.Ready());
        GameDriver.Aim(new Vector3(8, 0, 8));

        Input.SetMouseButton(0, true);
        // 0.1 s in, still inside the 0.3 s channel.
        GameDriver.Run(0.1f);
        Assert.Same(primary, apple.CurrentAction);
        Assert.True(primary.CheckStageType(ActionStage.Type.Channel));
        // At 0.4 s the 0.3 s channel is over and the action holds until release.
        GameDriver.Run(0.3f);
        Assert.True(primary.CheckStageType(ActionStage.Type.Hold));
        Input.SetMouseButton(0, false);
        GameDriver.Run(GameDriver.Frame);
        Assert.True(primary.CheckStage(ActionStage.Type.Execute, 0));
        // 0.3 s passes the 0.25 s ready stage into the 0.2 s attack stage.
        GameDriver.Run(0.3f);
        Assert.True(primary.CheckStage(ActionStage.Type.Execute, 1));
        GameDriver.Run(0.2f);
        Assert.True(primary.CheckStageType(ActionStage.Type.Cooldown));
        Assert.Null(apple.CurrentAction);
        // 0.8 s outlasts the 0.75 s cooldown.
        GameDriver.Run(0.8f);
        Assert.True(primary.Ready());

        // Released after 0.15 s, inside the 0.3 s channel, so the action is cancelled to its
        // cooldown.
        GameDriver.Mouse(0, 0.15f);
        Assert.True(primary.CheckStageType(ActionStage.Type.Cooldown));
        Assert.True(primary.WasCanceled());
        Assert.Null(apple.CurrentAction);
        GameDriver.Run(0.8f);

        // 1.4 s is past the channel plus hold (0.3 + 1 = 1.3 s), so the action fails.
        GameDriver.Mouse(0, 1.4f);
        Assert.Null(apple.CurrentAction);
        Assert.Equal("Panic", Arena.Interrupt(apple));
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    // A timely primary parries an attack: the attacker is thrown back into GetParried with its primary on the parry
    // cooldown, and the parrier is not hurt. Pressed too early, the parry window is over when the hit lands.
    [Fact]
    public void TimelyPrimaryParriesAndEarlyOneDoesNot()
    {
        Arena.Play("Apple,4,8,0|Apple,7,8,3");
        ActionUnit apple = Main.player;
        ActionUnit enemy = Arena.Enemy();

        bool parried = false;
        // Tries for at most 600 frames (10 s). The button is down only while the enemy's attack
        // stage runs.
        for (int f = 0; f < 600 && !parried; f++)
        {
            GameDriver.Aim(enemy.transform.position);
            Input.SetMouseButton(0, enemy.CurrentAction == enemy.PrimaryAction && enemy.PrimaryAction.CheckStage(ActionStage.Type.Execute, 1));
            GameDriver.Run(GameDriver.Frame);
            parried = Arena.Interrupt(enemy) == "GetParried";
        }
        Input.SetMouseButton(0, false);
        Assert.True(parried, "no parry");
        Assert.Equal(5, Arena.Health(apple));
        Assert.Equal("Parry", Arena.Interrupt(apple));
        // Longer than the 0.75 s normal cooldown, so the parry cooldown was applied.
        Assert.True(enemy.PrimaryAction.GetTime(ActionStage.Type.Cooldown) > 1f);
        GameDriver.Run(0.6f);

        bool hurt = false;
        for (int f = 0; f < 600 && !hurt; f++)
        {
            GameDriver.Aim(enemy.transform.position);
            // Pressed while the enemy is still channelling, so the parry window has closed before
            // the hit lands.
            Input.SetMouseButton(0, enemy.CurrentAction == enemy.PrimaryAction && enemy.PrimaryAction.CheckStage(ActionStage.Type.Channel, 0));
            GameDriver.Run(GameDriver.Frame);
            hurt = Arena.Health(apple) < 5;
            Assert.NotEqual("GetParried", Arena.Interrupt(enemy));
        }
        Assert.True(hurt);
        Assert.Equal("", GameDriver.Errors.ToString());
    }

    // A hit takes health (the health bar shows it), pushes, cancels the action in use and stuns, and a stunned
    // unit takes no input; invulnerability turns hits away; Blueberry's potato buff takes a whole hit and is
    // spent; Peach's counter buff turns a hit into its counter flip; a unit at no health dies and leaves the
    // enemies after its death time.
    [Fact]
    public void DamageInterruptsInvulnerabilityBuffsAndDeath()
    {
        Arena.Play("Blueberry,2,8,0|Apple,6,8,1|Apple,12,12,1");
        Blueberry blueberry = (Blueberry)Main.player;
        ActionUnit enemy = Arena.Enemy(0);

        // Starts the primary so the hit below has an action in use to cancel.
        Input.SetMouseButton(0, true);
        GameDriver.Run(0.1f);
        // True means the hit landed. The push direction (0,0,10) moves the Blueberry toward higher
        // z.
        Assert.True(blueberry.Damage(1, new LoseScreen.TextInfo(), enemy, null, new Vector3(0, 0, 10)));
        Assert.Null(blueberry.CurrentAction);
        Assert.True(blueberry.Stunned());
        Assert.Equal(4, Arena.Health(blueberry));
        HPBar bar = (HPBar)typeof(Unit).GetField("hpBar", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(blueberry);
        Assert.Equal(4, bar.GetComponentsInChildren<Image>().Count(i => i.sprite == bar.fullSprite));
        GameDriver.Run(0.3f);
        Assert.Null(blueberry.CurrentAction);
        Assert.True(blueberry.transform.position.z > 8.5f, "pushed to " + blueberry.transform.position);
        Input.SetMouseButton(0, false);
        // Runs until the stun is over, so the next checks start uninterrupted.
        GameDriver.Run(0.6f);
        Assert.False(blueberry.Interrupted());

        // The 0.5 s of invulnerability covers the hit right after it. The 0.6 s run below outlasts
        // it.
        blueberry.AddInvulnerability(0.5f);
        blueberry.Damage(1, new LoseScreen.TextInfo(), enemy, null, Vector3.zero);
        Assert.Equal(4, Arena.Health(blueberry));
        Assert.False(blueberry.Interrupted());
        GameDriver.Run(0.6f);

        GameDriver.Mouse(1, GameDriver.Frame);
        GameDriver.Run(1.7f);
        // A 2-damage hit leaves health at 4: the potato buff takes the whole hit and is spent.
        blueberry.Damage(2, new LoseScreen.TextInfo(), enemy, null, Vector3.zero);
        Assert.Equal(4, Arena.Health(blueberry));
        Assert.False(blueberry.HasBuff(new PotatoBuff()));
        Assert.Equal(1f, blueberry.CDR, 3);
        Assert.Empty(blueberry.potatoes);

        enemy.Damage(5, new LoseScreen.TextInfo(), blueberry, blueberry, Vector3.zero);
        Assert.True(enemy.dead);
        // A dead unit stays among the enemies until its death time has passed. The 3.1 s run below
        // is longer than that.
        Assert.Contains(enemy, Main.allEnemies);
        GameDriver.Run(3.1f);
        Assert.DoesNotContain(enemy, Main.allEnemies);
        Assert.Equal("", GameDriver.Errors.ToString());

        // Peach's counter flip: a hit taken in the flip's first stage is turned away, and its caster is slammed.
        Arena.Play("Peach,4,8,0|Apple,7,8,1");
        ActionUnit peach = Main.player;
        enemy = Arena.Enemy();
        Arena.Attack(1, GameDriver.Frame, enemy.transform.position);
        GameDriver.Mouse(0, GameDriver.Frame);
        GameDriver.Run(0.1f);
        Assert.Same(peach.PrimaryCombo, peach.CurrentAction);
        // False means the hit was turned away by the counter flip.
        Assert.False(peach.Damage(1, new LoseScreen.TextInfo(), enemy, enemy, Vector3.zero));
        Assert.Equal(5, Arena.Health(peach));
        GameDriver.Run(0.5f);
        Assert.Equal(3, Arena.Health(enemy));
        Assert.Equal("", GameDriver.Errors.ToString());
    }
}
