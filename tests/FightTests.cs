/*
 * Drives PVP and solo fights with the same taps and waits a player would use, then checks damage,
 * healing, item effects, pools and cooldowns against numbers worked out from the stats each test
 * sets. PVP and Solo each start a fresh game, enter a mode and cache Player components in p1 and
 * p2, so a test must call one of them before using those fields. Solo sets only p1 and leaves p2
 * as it was. Q1 refills player 2 and measures the HP plus shield lost to one Q from player 1.
 * Tests wait a second between Q1 calls so Q can fire again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>
    /// Valid only after PVP or Solo has run in the current test.
    /// </summary>
    Player p1, p2;

    void PVP(params string[] saved)
    {
        // The saved values become the PlayerPrefs file before boot, so a test can begin with skins
        // already owned.
        Start(saved);
        EnterPVP();
        // Players are looked up only after EnterPVP because they exist only once both sides have
        // readied.
        p1 = GameEngine.Player_1.GetComponent<Player>();
        p2 = GameEngine.Player_2.GetComponent<Player>();
    }

    /// <summary>Player 1's Q, and the HP player 2 lost to it.</summary>
    int Q1()
    {
        // Refilling to HPMax makes every call start from the same full bar, so an earlier hit
        // cannot clip the result.
        p2.CurrentHP = p2.HPMax;
        // Shield counts toward the total, so damage a shield absorbs is part of the returned loss.
        // For example, 100 HP and 0 shield before, 80 and 0 after, returns 20.
        int before = p2.CurrentHP + p2.shield;
        Tap("Player_1_Q_Skill");
        // The hit lands during this wait, not at the tap.
        Wait(0.3f);
        return before - p2.CurrentHP - p2.shield;
    }

    void Solo()
    {
        Start();
        EnterSolo();
        p1 = GameEngine.Player_1.GetComponent<Player>();
    }

    [Fact]
    public void PlayerOneHitsPlayerTwoAndTheLabelShowsIt()
    {
        PVP();
        p2.Defence = 50;
        Tap("Player_1_Q_Skill");
        Assert.Equal(1, GameEngine.QStack);
        Wait(0.3f);
        // Defence 50 keeps 1 - 50/150 of the base 30, about two thirds. The cast truncates the
        // float product toward zero.
        int damage = (int)(30 * (1 - 50f / 150f));
        Assert.Equal(100 - damage, p2.CurrentHP);
        // The HP label reads current/max.
        Assert.Equal((100 - damage) + "/100", p2.HPLabel.text);
        // The damage number has to show on an active pooled label.
        Assert.Contains(GameEngine.Labels, l => l.gameObject.activeSelf && l.GetComponent<UILabel>().text == damage.ToString());
        Assert.Contains(GameEngine.HitEffects, e => e.activeSelf);

        // Player 2 shoots down at player 1, and E blinks sideways on the board.
        Tap("Player_2_Q_Skill");
        Wait(0.3f);
        // Player 1 starts at 100, so 70 means it took the full 30.
        Assert.Equal(70, p1.CurrentHP);
        Tap("Player_2_E_Skill");
        // E moves player 2 to x = 2, compared to three decimal places.
        Assert.Equal(2f, GameEngine.Player_2.transform.position.x, 3);
    }

    [Fact]
    public void TheEnemyShootsAtPlayerOne()
    {
        Solo();
        var enemy = GameEngine.Enemy.GetComponent<Enemy>();
        // Enemy stats for the first solo stage: attack 23, defence 2, max HP 100.
        Assert.Equal((23, 2, 100), (enemy.Attack, enemy.Defence, enemy.HPMax));
        // With player 1 at x 1, the test expects the enemy to line up at x 1 within 1.3 seconds
        // and land one hit of 23.
        GameEngine.Player_1.transform.position = new Vector3(1, -6.5f, 0);
        Wait(1.3f);
        Assert.Equal(1f, GameEngine.Enemy.transform.position.x, 3);
        Assert.Equal(77, p1.CurrentHP);
        Tap("Player_1_Q_Skill");
        Wait(0.3f);
        // The enemy's defence 2 keeps 1 - 2/102 of 30, about 29.41, which truncates to 29.
        Assert.Equal(100 - (int)(30 * (1 - 2f / 102f)), enemy.CurrentHP);
    }

    [Fact]
    public void DefenceWithPierceAndDamageReduceIsCappedAt90Percent()
    {
        PVP();
        (p2.Defence, p2.DamageReduce, p1.Pierce) = (100, 0.1f, 0.2f);
        // Pierce 0.2 scales only the top of the fraction. Defence 100 counts as 80 over the
        // unchanged 100 + 100, and with 0.1 damage reduce the total reduction is 0.5, so 15 of 30
        // gets through.
        Assert.Equal((int)(30 * (1 - (80f / 200f + 0.1f))), Q1());
        Wait(1);
        (p2.Defence, p2.DamageReduce) = (1000, 0.5f);
        // Defence 1000 pierced to 800 over 1100, plus 0.5 reduce, comes to more than 1. The total
        // is held at 0.9, so 30 * 0.1 leaves 3.
        Assert.Equal((int)(30 * (1 - 0.9f)), Q1());
    }

    [Fact]
    public void CritsDoubleAndItem35CutsThem()
    {
        PVP();
        p1.Crit = 100;
        // Crit 100 makes every Q crit, and a crit doubles 30 to 60.
        Assert.Equal(60, Q1());
        Wait(1);
        p2.OwnedSpecialItem[35] = true;
        // Item 35 on the target cuts the crit to 70 percent, so 60 becomes 42.
        Assert.Equal((int)(60 * 0.7f), Q1());
    }

    [Fact]
    public void StaticProcGrowsWithTheStageAndRecharges()
    {
        PVP();
        // The static proc depends on the stage. At stage 4 it adds 20 on top of 30.
        GameEngine.StageLevel = 4;
        p1.OwnedSpecialItem[Player.StaticItem] = true;
        p1.bChargingStatic = true;
        Assert.Equal(30 + 20, Q1());
        // The proc spends the charge.
        Assert.False(p1.bChargingStatic);
        Assert.True(p2.StattikHit_Effect.activeSelf);
        // The sound request shows up only in the captured console output.
        Assert.Contains("sound: Stattik", printed.ToString());
        Wait(3);
        // After 3 seconds the charge and its effect are back.
        Assert.True(p1.bChargingStatic && p1.StaticEffect.activeSelf);

        p1.Crit = 100;
        p2.OwnedSpecialItem[35] = true;
        // The expected total is 42 from the reduced crit plus a recharged proc, taken as 30 * 0.8
        // = 24.
        Assert.Equal((int)(60 * 0.7f) + (int)(30 * 0.8f), Q1());

        p2.bChargingStatic = true;
        // Charging is called directly on player 2, who does not own the static item. A charge
        // already set stays set after 4 seconds.
        p2.Charging();
        Wait(4);
        Assert.True(p2.bChargingStatic);
        p2.bChargingStatic = false;
        p2.OwnedSpecialItem[Player.StaticItem] = false;
        // Without the item and without a charge, 4 seconds of Charging leaves player 2 uncharged.
        p2.Charging();
        Wait(4);
        Assert.False(p2.bChargingStatic);
    }

    [Fact]
    public void LifestealWithItem36AndTheItem27ShieldCap()
    {
        PVP();
        (p1.LifeSteal, p1.CurrentHP) = (0.5f, 50);
        p1.OwnedSpecialItem[36] = true;
        Q1();
        // Half lifesteal on 30 damage heals 15. Item 36 raises that by 30 percent to 19.5, which
        // truncates to 19, so HP goes from 50 to 69.
        Assert.Equal(50 + (int)(30 * 0.5f * 1.3f), p1.CurrentHP);

        Wait(1);
        (p1.LifeSteal, p1.CurrentHP) = (1f, 95);
        p1.OwnedSpecialItem[27] = true;
        Q1();
        // Full lifesteal from 95 heals 30. Only 5 fits in HP, and with item 27 the assertion
        // expects the overflow as shield, held at a cap of 10.
        Assert.Equal((100, 10, 10), (p1.CurrentHP, p1.shield, p1.ShieldMax));
    }

    [Fact]
    public void Item23AddsAPartOfCurrentHPWithAFloorOf15()
    {
        PVP();
        p1.OwnedSpecialItem[23] = true;
        // On a 100 HP target, 8 percent of the 70 HP left after the base hit is 5.6, below the
        // floor, so item 23 adds 15.
        Assert.Equal(30 + 15, Q1());
        Wait(1);
        (p2.HPMax, p2.CurrentHP) = (1000, 1000);
        // The 8 percent is taken from HP after the base 30 lands. 1000 - 30 = 970, and 970 * 0.08
        // = 77.6 truncates to 77, which is above the floor.
        Assert.Equal(30 + (int)(970 * 0.08f), Q1());
    }

    [Fact]
    public void ThornsReflect10PercentInPVPAnd20AgainstTheEnemy()
    {
        PVP();
        p1.Attack = 50;
        p2.bThornsDamage = true;
        Q1();
        // Thorns on player 2 send back 10 percent of player 1's 50, so player 1 loses 5.
        Assert.Equal(95, p1.CurrentHP);

        Solo();
        p1.bThornsDamage = true;
        var enemy = GameEngine.Enemy.GetComponent<Enemy>();
        Wait(1.3f);
        // In solo, the enemy's 23 hits player 1 and 20 percent comes back: 4.6 truncates to 4.
        Assert.Equal(100 - (int)(23 * 0.2f), enemy.CurrentHP);
    }

    [Fact]
    public void EmpoweredShotsByItem()
    {
        PVP();
        // Each pair is an item and the expected Q loss from an empowered shot with only that item
        // owned: 22 doubles 30 to 60, 21 and 5 give 45, and 7 gives a plain 30.
        foreach (var (item, damage) in new[] { (22, 60), (21, 45), (5, 45), (7, 30) })
        {
            // A fresh array clears the previous round's item. Its 37 entries cover indexes 0 to
            // 36.
            p1.OwnedSpecialItem = new bool[37];
            p1.OwnedSpecialItem[item] = true;
            p1.bAddDamage = true;
            Assert.Equal(damage, Q1());
            // The shot spends the empowered state and hides its effect.
            Assert.False(p1.bAddDamage || p1.SheenEffect_L.activeSelf);
            Wait(1);
        }
    }

    [Fact]
    public void DominicAddsAFifthAgainstMoreHP()
    {
        PVP();
        p1.bDominic = true;
        // Equal max HP gives no bonus. A 200 HP target makes the shot 36, a fifth more.
        Assert.Equal(30, Q1());
        Wait(1);
        p2.HPMax = 200;
        p2.CurrentHP = 200;
        Assert.Equal(36, Q1());

        Solo();
        p1.bDominic = true;
        p1.HPMax = 50;
        var enemy = GameEngine.Enemy.GetComponent<Enemy>();
        Tap("Player_1_Q_Skill");
        Wait(0.3f);
        // Player 1 at 50 max HP against the enemy's 100 gets the same 36, then defence 2 cuts it
        // to 35, leaving 65.
        Assert.Equal(100 - (int)(36 * (1 - 2f / 102f)), enemy.CurrentHP);
    }

    [Fact]
    public void ABulletIsSwitchedOffAfterTwoSecondsNotByAnEarlierTimer()
    {
        PVP();
        Q1();
        Wait(0.7f);
        // Moving player 2 to x 3 keeps the second bullet from hitting, so only a timer can switch
        // it off.
        GameEngine.Player_2.transform.position = new Vector3(3, 6.5f, 0);
        Tap("Player_1_Q_Skill");
        Assert.True(GameEngine.Bullets[0].activeSelf);
        Wait(1.5f);
        // The first shot's two-second timer has already ended by now, yet the reused Bullets[0] is
        // still on. Only the second shot's own timer turns it off.
        Assert.True(GameEngine.Bullets[0].activeSelf);
        Wait(0.6f);
        Assert.False(GameEngine.Bullets[0].activeSelf);
    }

    [Fact]
    public void BulletGraphicsFollowTheSkin()
    {
        PVP("Skin10=1", "Skin11=1");
        p1.skinName = "Ezreal_11(Clone)";
        Tap("Player_1_Q_Skill");
        // image is read once and checked after both shots, which relies on the same pooled bullet
        // being reused.
        var image = GameEngine.Bullets[0].GetComponent<Bullet>().BulletImage.GetComponent<SpriteRenderer>();
        Assert.Equal("Star_Bullets", image.sprite.name);
        Wait(1);
        p1.skinName = "Ezreal_13(Clone)";
        Tap("Player_1_Q_Skill");
        // Skin 13 keeps the default Q sprite but tints it red.
        Assert.Equal(("Ezreal_Q_Bullet", new Color(1, 0, 0)), (image.sprite.name, image.color));

        Solo();
        // Forcing enemy number 9 changes the sprite of the next enemy bullet.
        GameEngine.engine.enemyNum = 9;
        Wait(1.05f);
        Assert.Equal("PulseBullets", GameEngine.Bullets.First(b => b.activeSelf).GetComponent<Bullet>().BulletImage.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheCreatureTakesHitsAndLeaves()
    {
        PVP();
        GameEngine.Creature.SetActive(true);
        GameEngine.Creature.transform.position = new Vector3(0, 0, 0);
        Tap("Player_1_Q_Skill");
        Wait(0.2f);
        // A hit on the creature shows 4 on its label and leaves player 2 untouched.
        Assert.Equal("4", GameEngine.Creature.GetComponent<Creatures>().HitLabel.text);
        Assert.Equal(100, p2.CurrentHP);
        p1.bChargingStatic = true;
        // With the static charge set, up to three more hits are tried, placing the creature back
        // each time. The loop stops early once the creature is gone.
        for (int i = 0; i < 3 && GameEngine.Creature.activeSelf; i++)
        {
            // 0.7 seconds lets Q fire again.
            Wait(0.7f);
            GameEngine.Creature.transform.position = new Vector3(0, 0, 0);
            Tap("Player_1_Q_Skill");
            Wait(0.2f);
        }
        Assert.False(GameEngine.Creature.activeSelf);
    }

    [Fact]
    public void PoolsReuseAnInactiveObjectAndGrowByOne()
    {
        PVP();
        for (int i = 0; i < 5; i++) GameEngine.engine.HitEffectPool(new Vector3(0, 0, 0));
        // With no free entries, each call adds one object, so five calls make five.
        Assert.Equal(5, GameEngine.HitEffects.Count);
        for (int i = 0; i < 5; i++) GameEngine.engine.LabelPool(false, false, true, false, 7, new Vector3(0, 0, 0), 0);
        Assert.Equal(5, GameEngine.Labels.Count);
        // With these flags and value 7, the label reads +7.
        Assert.Equal("+7", GameEngine.Labels[4].GetComponent<UILabel>().text);
        Wait(1);
        Assert.DoesNotContain(GameEngine.HitEffects, e => e.activeSelf);
        GameEngine.engine.HitEffectPool(new Vector3(0, 0, 0));
        GameEngine.engine.LabelPool(true, false, false, false, 9, new Vector3(0, 0, 0), 0);
        // Once all entries are inactive, the next calls reuse them, so neither count grows and
        // entry 0 is taken.
        Assert.Equal((5, 5), (GameEngine.HitEffects.Count, GameEngine.Labels.Count));
        Assert.True(GameEngine.HitEffects[0].activeSelf && GameEngine.Labels[0].gameObject.activeSelf);
    }

    [Fact]
    public void SkillsWaitForTheirCooldowns()
    {
        PVP();
        Tap("Player_1_Q_Skill");
        Tap("Player_1_Q_Skill");
        // A second tap at once is ignored, so the stack stays at 1.
        Assert.Equal(1, GameEngine.QStack);
        Wait(0.1f / 0.15f);
        Tap("Player_1_Q_Skill");
        // After 0.1 / 0.15 seconds, about 0.67, Q fires again.
        Assert.Equal(2, GameEngine.QStack);

        Tap("Player_1_E_Skill");
        Tap("Player_1_E_Skill");
        // Two quick E taps move player 1 only once, to x 2. After 3 seconds E works again and
        // brings it back to x 0.
        Assert.Equal(2f, GameEngine.Player_1.transform.position.x, 3);
        Wait(3);
        Tap("Player_1_E_Skill");
        Assert.Equal(0f, GameEngine.Player_1.transform.position.x, 3);
    }

    [Fact]
    public void TheShieldIsTakenBeforeHP()
    {
        PVP();
        (p2.shield, p2.bShield) = (10, true);
        Q1();
        // Shield 10 takes the first 10 of 30 and the other 20 come off HP. The emptied shield also
        // clears bShield.
        Assert.Equal((80, 0, false), (p2.CurrentHP, p2.shield, p2.bShield));
    }
}
