/*
 * Covers buying and selecting skins in the lobby shop, and the PVP ready panels where each player
 * buys items before a match starts. Tests act through taps, then read prices, gold and stats from
 * labels, saved values and the spawned Player components. OpenPVPShop calls ModeSelect directly,
 * sets the PVP gold, and waits 0.1 seconds before any taps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void BuyAndSelectASkin()
    {
        Start("Gold=1000");
        Tap("btn_Shop");
        Assert.Equal(Global.Strings[3][30], Text("Skin_3/txt_Name"));
        // Entry 3 costs 700.
        Assert.Equal("700", Text("Skin_3/txt_Price"));

        Tap("Skin_3/btn_Buy");
        Assert.Equal("300", Text("txt_PlayerGold"));
        Assert.Equal(300, Saved("Gold"));
        // Entry Skin_3 is saved as Skin2, and selecting it saves 2, so saved indexes are one below
        // entry numbers.
        Assert.Equal(1, Saved("Skin2"));

        Tap("Skin_3/btn_Select");
        Assert.Equal(2, Saved("SelectedSkin"));
        Assert.NotNull(Find("Skin_3/Selected"));
        // Once entry 3 is selected, entry 1 goes back to showing Select.
        Assert.NotNull(Find("Skin_1/btn_Select"));
    }

    [Fact]
    public void BuyingIsRefusedWhileGoldIsShortAndEachEntryShowsOneButton()
    {
        // 600 gold is short of 700. Skin 4 is owned and selected, so entry 5 shows Selected.
        Start("Gold=600", "Skin4=1", "SelectedSkin=4");
        Tap("btn_Shop");
        var buy = Find("Skin_3/btn_Buy");
        Assert.False(buy.GetComponent<UIButton>().enabled);
        Assert.Equal(0.5f, buy.GetComponent<UISprite>().alpha);
        Assert.Equal(new Color(1, 0, 0), Find("Skin_3/txt_Price").GetComponent<UILabel>().color);
        Tap("Skin_3/btn_Buy");
        // The refused tap changes neither gold nor ownership.
        Assert.Equal(600, PlayerData.Gold);
        Assert.Equal(0, PlayerData.Skin[2]);

        // Entry 2 stays buyable at 600.
        Assert.True(Find("Skin_2/btn_Buy").GetComponent<UIButton>().enabled);
        for (int n = 1; n <= 13; n++)
        {
            string[] shown = new[] { "btn_Buy", "btn_Select", "Selected" }.Where(b => Find("Skin_" + n + "/" + b) != null).ToArray();
            // Every entry shows exactly one control: entry 1 Select without any saved value, entry
            // 5 Selected, and all others Buy.
            Assert.Equal(new[] { n == 1 ? "btn_Select" : n == 5 ? "Selected" : "btn_Buy" }, shown);
        }
    }

    void OpenPVPShop(int gold = 1000)
    {
        Tap("btn_Play");
        GameEngine.engine.ModeSelect(Find("btn_PVP"));
        GameEngine.engine.PVP_Gold = gold;
        Wait(0.1f);
    }

    [Fact]
    public void PVPShopRoundSpawnsBothPlayersWithTheirItems()
    {
        Start("Skin4=1");
        OpenPVPShop();
        Assert.Null(Find("BannerAD_Line"));
        Assert.Contains("AD: hide banner", printed.ToString());

        Tap("Player_1_Panel/Sword");
        Tap("Player_1_Panel/btn_Buy");
        Tap("Player_1_Panel/Armor");
        Tap("Player_1_Panel/btn_Buy");
        Tap("Player_1_Panel/Slot_2");
        // Sword and Armor bought, then Slot_2 tapped, leaves 650 shown.
        Assert.Equal("650", Text("Player_1_Panel/txt_Gold"));
        Tap("Player_1_Panel/Gloves");
        Tap("Player_1_Panel/btn_Buy");
        Tap("Player_1_Panel/btn_Ready_Player_1");
        // NextArrow moves to the only other owned skin, entry 5, which the spawned player then
        // wears.
        Tap("Player_1_Panel/NextArrow");
        Tap("Player_1_Panel/btn_Ready_Player_1");

        Tap("Player_2_Panel/Crystal");
        Tap("Player_2_Panel/btn_Buy");
        Tap("Player_2_Panel/Dagger");
        Tap("Player_2_Panel/btn_Buy");
        // The panel shows speed times 1000, so 0.15 becomes 150 and Dagger's 1.2 makes it 180.
        Assert.Equal(180, float.Parse(Text("Player_2_Panel/txt_Speed")), 2);
        Tap("Player_2_Panel/btn_Ready_Player_2");
        // Nothing spawns until player 2's second ready tap.
        Assert.Null(GameEngine.Player_1);
        Tap("Player_2_Panel/btn_Ready_Player_2");

        Player p1 = GameEngine.Player_1.GetComponent<Player>(), p2 = GameEngine.Player_2.GetComponent<Player>();
        Assert.Equal("Ezreal_5(Clone)", p1.skinName);
        Assert.Equal((45, 0, 100, 10), (p1.Attack, p1.Defence, p1.HPMax, p1.Crit));
        Assert.Equal(0.15f, p1.Speed, 4);
        // Crystal gives player 2 250 max HP.
        Assert.Equal((30, 0, 250, 0), (p2.Attack, p2.Defence, p2.HPMax, p2.Crit));
        Assert.Equal(0.15f * 1.2f, p2.Speed, 4);
        Assert.True(GameEngine.bGameStart);
        Assert.NotNull(GameEngine.Creature);
        Assert.Null(Find("BuyPanel"));
    }

    [Fact]
    public void ReadyPanelRules()
    {
        Start("Skin2=1", "Skin5=1");
        OpenPVPShop(5000);
        foreach (var item in new[] { "Sword", "Armor", "Crystal", "Dagger", "Gloves", "Sword", "Dagger", "Armor" })
        {
            Tap("Player_1_Panel/" + item);
            Tap("Player_1_Panel/btn_Buy");
        }
        // Eight purchases are tried, but only seven slots exist.
        Assert.Equal(7, Enumerable.Range(1, 7).Count(k => Find("Player_1_Panel/Slot_" + k) != null));
        Assert.Equal("2600", Text("Player_1_Panel/txt_Gold"));
        Assert.Equal("60", Text("Player_1_Panel/txt_Attack"));
        Assert.Equal("20", Text("Player_1_Panel/txt_Defence"));
        Assert.Equal("250", Text("Player_1_Panel/txt_HP"));
        Assert.Equal(210, float.Parse(Text("Player_1_Panel/txt_Speed")), 2);
        Assert.Equal("10%", Text("Player_1_Panel/txt_Crit"));

        // Ready, then back: the match cannot start.
        Tap("Player_1_Panel/btn_Ready_Player_1");
        // A second ready tap confirms the ready, and Back then cancels it.
        Tap("Player_1_Panel/btn_Ready_Player_1");
        Tap("Player_1_Panel/btn_Back");
        Assert.False(GameEngine.bReadyPlayer_1);
        Tap("Player_2_Panel/btn_Ready_Player_2");
        Tap("Player_2_Panel/btn_Ready_Player_2");
        // Player 2 readying alone starts nothing.
        Assert.Null(GameEngine.Player_1);

        // Only owned skins: 1, 3 and 6.
        Assert.Null(Find("Player_1_Panel/PrevArrow"));
        Tap("Player_1_Panel/NextArrow");
        Assert.NotNull(Find("Player_1_Panel/Ezreal_3"));
        Tap("Player_1_Panel/NextArrow");
        Assert.NotNull(Find("Player_1_Panel/Ezreal_6"));
        // The last owned skin shows no NextArrow, just as the first shows no PrevArrow.
        Assert.Null(Find("Player_1_Panel/NextArrow"));
        Tap("Player_1_Panel/PrevArrow");
        Assert.NotNull(Find("Player_1_Panel/Ezreal_3"));
        Assert.Null(Find("Player_1_Panel/Ezreal_6"));
    }
}
