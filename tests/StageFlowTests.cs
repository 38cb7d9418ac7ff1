/*
 * Plays solo runs through victory, next stage, defeat, continue, restart and exit, and checks
 * gold, saved counters, tier skip, enemy rolls, pause and upgrade prices. SoloFight caches p1 and
 * enemy, and tests fetch them again wherever a step spawns new objects. KillEnemy and LoseFight
 * drop one side to 1 HP and let a Q, or the enemy's shots, finish it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageFlowTests : GameTest
{
    Player p1;
    Enemy enemy;

    void SoloFight(params string[] saved)
    {
        Start(saved);
        EnterSolo();
        p1 = GameEngine.Player_1.GetComponent<Player>();
        enemy = GameEngine.Enemy.GetComponent<Enemy>();
    }

    void KillEnemy()
    {
        // At 1 HP any hit finishes the enemy.
        enemy.CurrentHP = 1;
        Tap("Player_1_Q_Skill");
        Wait(0.3f);
    }

    void LoseFight()
    {
        p1.CurrentHP = 1;
        // The enemy's shots land within 1.5 seconds.
        Wait(1.5f);
    }

    [Fact]
    public void SoloRunWinsAStageGoesOnAndLoses()
    {
        SoloFight("Gold=100", "TearStack=10", "GoldRune_LV=2");
        Wait(1.5f);
        KillEnemy();
        Assert.False(GameEngine.bGameStart);
        Assert.NotNull(Find("Victory_Panel"));
        Assert.Equal(UIManager.uiManager.Victory_Panel, UIManager.loadedObjects[^1]);
        // A stage clear gives 500 plus a 300 reward raised 10 percent by GoldRune level 2: 500 +
        // 330 = 830.
        Assert.Equal(500 + (int)(300 * 1.1f), GameEngine.Gold);
        Assert.Equal(100 + 10 + 3 + (int)(GameEngine.PlayTime * 0.5f), Saved("Gold"));
        // TearStack and TotalKill each rise by one for the kill.
        Assert.Equal((10 + 1, 1), (Saved("TearStack"), Saved("TotalKill")));
        Wait(1);
        // After one second the victory panel is fully faded in.
        Assert.Equal(1f, UIManager.uiManager.Victory_Panel.GetComponent<UIPanel>().alpha);

        Tap("btn_Next");
        Assert.Equal(2, GameEngine.StageLevel);
        // At stage 2 the ad reward reads 600.
        Assert.Equal("600 " + Global.Strings[3][57], Text("txt_ADReward"));
        Assert.NotNull(Find("BuyPanel_Solo"));
        Tap("btn_Start");
        enemy = GameEngine.Enemy.GetComponent<Enemy>();
        Assert.True(GameEngine.bGameStart && enemy.gameObject.activeSelf);

        LoseFight();
        Assert.True(GameEngine.bGameOver);
        // The loss counts one death and offers Continue.
        Assert.Equal(1, Saved("TotalDead"));
        Assert.NotNull(Find("Defeat_Panel/btn_Continue"));
    }

    [Fact]
    public void ContinueRestartAndExitAfterADefeat()
    {
        SoloFight();
        enemy.CurrentHP = 50;
        LoseFight();
        Tap("btn_Continue");
        Assert.Null(Find("Defeat_Panel"));
        // Continue hides both fighters. Start brings the same objects back at full HP.
        Assert.False(enemy.gameObject.activeSelf || p1.gameObject.activeSelf);
        Tap("btn_Start");
        Assert.Equal((100, 100), (enemy.CurrentHP, p1.CurrentHP));
        Assert.True(enemy.gameObject.activeSelf && p1.gameObject.activeSelf && GameEngine.bGameStart);

        Tap("Player_1_Q_Skill");
        LoseFight();
        GameEngine.StageLevel = 3;
        // The expected gold is computed before Restart, while StageLevel is 3 and PlayTime holds
        // this run's time.
        int lostRunGold = 10 + 9 + (int)(GameEngine.PlayTime * 0.5f);
        Tap("Defeat_Panel/btn_Restart");
        Wait(0.1f);
        Assert.Contains("AD: show interstitial", printed.ToString());
        Assert.NotNull(Find("BuyPanel_Solo"));
        Assert.Equal(GameEngine.GameMode.Solo, GameEngine.Mode);
        // Restart leaves TearStack back at 1.
        Assert.Equal((lostRunGold, 1), (PlayerData.Gold, Saved("TearStack")));

        Tap("btn_Start");
        p1 = GameEngine.Player_1.GetComponent<Player>();
        LoseFight();
        GameEngine.StageLevel = 4;
        Tap("Defeat_Panel/btn_Exit");
        Wait(0.1f);
        // Exit at stage 4 saves 3 as the last cleared stage.
        Assert.Equal(3, Saved("HighScore"));
        Assert.NotNull(Find("btn_Play"));
        Assert.StartsWith("0킬 / 3데스", Text("BattleScore"));
    }

    [Theory]
    [InlineData(2, 0, 5, 1900)]
    [InlineData(7, 2, 15, (int)((500 + 300 * 14 + 14 * 50) * 1.1f))]
    public void SkipStartsAtTheTiersStageWithItsGold(int tier, int rune, int stage, int gold)
    {
        // Skip gold is 500 plus 350 for each skipped stage, times 1.1 at rune 2. Tier 2 skips 4
        // stages to stage 5: 500 + 1400 = 1900.
        Start("Tier=" + tier, "GoldRune_LV=" + rune);
        Tap("Skip");
        Assert.Equal(1, Saved("bCheckSkip"));
        Assert.NotNull(Find("SkipCheck"));
        Tap("btn_Play");
        Tap("btn_Solo");
        Assert.Equal((stage, gold), (GameEngine.StageLevel, GameEngine.Gold));

        Start("Tier=1", "bCheckSkip=1");
        Tap("Skip");
        // Tapping Skip while bCheckSkip is 1 turns it off, so the run starts at stage 1 with 500.
        Assert.Equal(0, Saved("bCheckSkip"));
        Tap("btn_Play");
        Tap("btn_Solo");
        Assert.Equal((1, 500), (GameEngine.StageLevel, GameEngine.Gold));
    }

    [Fact]
    public void TearStackStopsAt2000()
    {
        SoloFight("TearStack=1999");
        // From 1999, the kill with QStack 5 ends at 2000, and the next kill leaves it there.
        GameEngine.QStack = 5;
        KillEnemy();
        Assert.Equal(2000, Saved("TearStack"));
        Tap("btn_Next");
        Tap("btn_Start");
        GameEngine.QStack = 5;
        KillEnemy();
        Assert.Equal(2000, PlayerData.TearStack);
    }

    [Fact]
    public void HighScoreIsTheLastClearedStage()
    {
        SoloFight("HighScore=5");
        GameEngine.StageLevel = 5;
        LoseFight();
        Tap("Defeat_Panel/btn_Exit");
        // Exit at stage 5 would save 4, so the stored 5 is kept.
        Assert.Equal(5, Saved("HighScore"));

        SoloFight("HighScore=5");
        GameEngine.StageLevel = 7;
        LoseFight();
        Tap("Defeat_Panel/btn_Exit");
        // At stage 7 the new value 6 replaces 5.
        Assert.Equal(6, Saved("HighScore"));
    }

    [Fact]
    public void TheEnemyRollGrowsWithTheStage()
    {
        SoloFight();
        var seen = new System.Collections.Generic.HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            // The stage is reset to 3 before each kill, so every new fight rolls at the same
            // stage. Over 40 rolls the test expects enemies 0 to 3 and no others.
            GameEngine.StageLevel = 3;
            KillEnemy();
            Tap("btn_Next");
            Tap("btn_Start");
            seen.Add(GameEngine.engine.enemyNum);
            enemy = GameEngine.Enemy.GetComponent<Enemy>();
            Assert.Equal(GameEngine.engine.Enemy_Ezreal[GameEngine.engine.enemyNum].name + "(Clone)", GameEngine.Enemy.name);
        }
        Assert.Equal(new[] { 0, 1, 2, 3 }, seen.OrderBy(n => n));
        // Only the rolled enemy's picture is active on the ready panel.
        Assert.Equal(new[] { GameEngine.engine.enemyNum }, Enumerable.Range(0, 13).Where(n => GameEngine.engine.ReadyPanel_EnemyEzreals[n].activeSelf));
    }

    [Fact]
    public void PauseStopsBulletsAndTimersAndResumeStartsThem()
    {
        SoloFight();
        // Waiting 1.05 seconds lets the enemy's first bullet appear.
        Wait(1.05f);
        Tap("Solo_PauseButton");
        var bullet = GameEngine.Bullets.First(b => b.activeSelf);
        Vector3 at = bullet.transform.position;
        Wait(3);
        Assert.Equal(at, bullet.transform.position);
        // While paused, the bullet stays where it was and player 1 takes no damage.
        Assert.Equal(100, p1.CurrentHP);
        Tap("btn_Resume");
        Assert.False(GameEngine.bPause);
        Assert.Null(Find("Pause_Panel"));
        Wait(0.5f);
        // After resuming, the enemy's hit of 23 lands.
        Assert.Equal(77, p1.CurrentHP);

        Tap("Solo_PauseButton");
        Tap("Pause_Panel/btn_Restart");
        Wait(0.1f);
        Assert.False(GameEngine.bPause);
        // Restarting from pause clears the pause and sets time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void UpgradePriceGrowsByLevelAndNeedsTheGold()
    {
        SoloFight();
        LoseFight();
        Tap("btn_Continue");
        SoloModeShop.soloShop.BonusDefenceLv = 2;
        GameEngine.Gold = 4000;
        Wait(0.1f);
        // At defence level 2 the next upgrade costs 5000, above the 4000 gold. That button is
        // disabled and red, while attack at its own level stays affordable.
        Assert.Equal("5000", Text("btn_DefenceUpgrade/txt_price"));
        Assert.False(Find("btn_DefenceUpgrade").GetComponent<UIButton>().enabled);
        Assert.Equal(new Color(1, 0, 0), Find("btn_DefenceUpgrade/txt_price").GetComponent<UILabel>().color);
        Assert.True(Find("btn_AttackUpgrade").GetComponent<UIButton>().enabled);
    }

    [Fact]
    public void APVPDeathEndsTheMatchAndRestartComesBackInPVP()
    {
        Start("TotalKill=20", "HighScore=3");
        // These saved values promote the tier, so the promotion panel is closed before PVP.
        Tap("TierUp_Panel/btn_Close");
        EnterPVP();
        GameEngine.Player_2.GetComponent<Player>().CurrentHP = 1;
        Tap("Player_1_Q_Skill");
        Wait(0.3f);
        Assert.True(GameEngine.bGameOver && !GameEngine.bGameStart);
        // A PVP death adds nothing to TotalDead.
        Assert.Equal(0, PlayerData.TotalDead);

        // A restart shows no promotion, even below the tier reached.
        PlayerData.Tier = 0;
        Tap("GameOver_Panel/btn_Restart");
        Wait(0.1f);
        Assert.Equal(GameEngine.GameMode.PVP, GameEngine.Mode);
        Assert.NotNull(Find("Player_1_Panel"));
        Assert.Null(Find("TierUp_Panel"));
        // BuyPanel is the only non-null object left in loadedObjects.
        Assert.Equal(new[] { Find("BuyPanel") }, UIManager.loadedObjects.Where(o => o != null));
    }
}
