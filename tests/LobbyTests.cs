/*
 * Checks what the loading screen and lobby derive from saved values: texts, the score line,
 * leaderboard and ad requests, tier promotion, skip text, quests, camera size and button sounds.
 * Each test writes its saved values, starts a game, and reads labels, found objects and captured
 * console lines.
 */
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    [Fact]
    public void LoadingScreenShowsItsTextsThenGameScene()
    {
        // Boot stops at the loading screen, so its texts and one of the three house ads are read
        // before the 3-second wait moves on to the lobby.
        Boot();
        Assert.Equal(Global.Strings[3][1], Text("text_1"));
        Assert.Equal(Global.Strings[3][2], Text("text_2"));
        Assert.NotNull(Find("HouseAd_1") ?? Find("HouseAd_2") ?? Find("HouseAd_3"));

        Wait(3);
        Assert.Null(Find("PreLoad"));
        Assert.NotNull(Find("Lobby"));
        Assert.NotNull(Find("Global"));
    }

    [Fact]
    public void LobbyShowsBattleScoreAndPostsScores()
    {
        Start("TotalKill=30", "TotalDead=4", "HighScore=6", "Language=1", "Tier=1");
        // Score is kills over deaths, 30 / 4 = 7.5. Language 1 gives this English line.
        Assert.Equal("30 kills / 4 deaths / best stage 6\nScore: 7.5", Text("BattleScore"));
        string said = printed.ToString();
        Assert.Contains("GPS: leaderboard 0 score 6", said);
        Assert.Contains("GPS: leaderboard 1 score 30", said);
        Assert.Contains("GPS: leaderboard 2 score 4", said);
        Assert.Contains("GPS: achievement YOUR_ACHIEVEMENT_ID_BRONZE 100%", said);
        Assert.Contains("AD: show banner", said);
        Assert.Contains("sound: play Lobby", said);
        // Tier 1 shows the bronze icon.
        Assert.Equal("tier_bronze", Find("TierIcon").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void PanelsOpenAndClose()
    {
        Start("TotalKill=20", "HighScore=3");
        Assert.True(Find("TierUp_Panel").activeSelf);
        Tap("TierUp_Panel/btn_Close");
        Assert.Null(Find("TierUp_Panel"));

        Tap("btn_Play");
        Assert.NotNull(Find("btn_Solo"));
        // The open panel is last in loadedObjects, and closing it leaves the list empty.
        Assert.Equal(Find("SelectModePanel"), UIManager.loadedObjects[^1]);
        Tap("SelectModePanel/btn_Close");
        Assert.Null(Find("SelectModePanel"));
        Assert.Empty(UIManager.loadedObjects);
    }

    [Theory]
    [InlineData(0, 0, 0, false, 0)]
    [InlineData(50, 5, 0, true, 2)]
    [InlineData(50, 5, 2, false, 2)]
    [InlineData(1500, 29, 6, false, 6)]
    public void TierThresholds(int kills, int best, int storedTier, bool promoted, int tier)
    {
        // Rows: no kills leaves tier 0; 50 kills with best stage 5 promote from 0 to 2; the same
        // stats with stored tier 2 stay at 2 without the panel; stored tier 6 with these stats
        // stays 6.
        Start("TotalKill=" + kills, "HighScore=" + best, "Tier=" + storedTier);
        Assert.Equal(promoted, Find("TierUp_Panel") != null);
        Assert.Equal(tier, PlayerData.Tier);
        // The resulting tier is also written back to the saved file.
        Assert.Equal(tier, Saved("Tier"));
    }

    [Fact]
    public void ScoreWithoutDeathsIsTheKillCount()
    {
        Start("TotalKill=12", "Language=1");
        // With no deaths the score is the kill count itself.
        Assert.EndsWith("Score: 12", Text("BattleScore"));
    }

    [Fact]
    public void SkipTextFollowsLanguageAndTier()
    {
        Start("Tier=2", "Language=0", "bCheckSkip=1");
        // Tier 2 skips to stage 5. SkipCheck appears only when bCheckSkip is set.
        Assert.Equal("5" + Global.Strings[3][96], Text("SkipText"));
        Assert.NotNull(Find("SkipCheck"));

        Start("Tier=3", "Language=1");
        Assert.Equal("Start from stage 7", Text("SkipText"));
        Assert.Null(Find("SkipCheck"));

        Start("Tier=0");
        // Tier 0 offers no skip at all.
        Assert.Null(Find("Skip"));
    }

    [Fact]
    public void FinishedQuestsAreHidden()
    {
        Start("Quest_1=1", "Quest_2=3");
        // Quest 1 is hidden at value 1 and quest 2 at value 3.
        Assert.Null(Find("Quest_1"));
        Assert.Null(Find("Quest_2"));

        Start("Quest_2=2", "ShowRewardAD=7", "Language=1");
        Assert.NotNull(Find("Quest_1"));
        // Quest 2 at value 2 stays shown, counting rewarded ads out of 20.
        Assert.Equal("Watch reward ads (7/20) - reward: gold", Text("Quest_2_Text"));
    }

    [Fact]
    public void CameraKeepsTheDesignWidthOnA4To3Screen()
    {
        Start(1024, 768);
        // On 4:3 the base size 5 is scaled by (16/9) / (4/3), giving about 6.67, so the 1280-wide
        // layout still fits.
        Assert.Equal(5f / (4f / 3f) * (1280f / 720f), Find("Camera").GetComponent<Camera>().orthographicSize, 3);
    }

    [Fact]
    public void ButtonSoundIsSilentWhenSoundIsOffOrTheButtonDisabled()
    {
        Start("Sound=1");
        // The tap's returned screen text and the captured output are both searched.
        Assert.DoesNotContain("sound: Button", Tap("btn_Play") + printed);

        Start();
        Tap("btn_Play");
        Assert.Contains("sound: Button", printed.ToString());
        // Output is cleared so only the disabled button's tap is checked.
        printed.GetStringBuilder().Clear();
        Find("btn_Solo").GetComponent<UIButton>().enabled = false;
        Tap("btn_Solo");
        Assert.DoesNotContain("sound: Button", printed.ToString());
    }
}
