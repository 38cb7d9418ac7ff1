// The loading scene, GameScene and the prefabs, as Unity's scene and prefab files would hold them:
// objects, components, the values and references set in the editor, and which method each button
// calls.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game.Boot hands Build to Host.BuildScene, so each Host.LoadScene call passes a scene name here
/// and the whole scene is made from scratch, with every component field and button handler wired
/// before the first frame.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Button copies this clip into each new ButtonSound, so it has to be loaded before any Button
    /// call of a build.
    /// </summary>
    static AudioClip click;

    public static void Build(string scene)
    {
        // It is loaded again at every Build, before either scene builder runs, so each scene's
        // buttons get the clip loaded for that scene.
        click = Resources.Load("Sounds/Button", typeof(AudioClip)) as AudioClip;
        // Any other name builds nothing and leaves the scene empty.
        if (scene == "LoadingScene") Loading();
        else if (scene == "GameScene") GameScene();
    }

    /// <summary>
    /// The parent is set before SetActive, so a child made active under a hidden panel counts as
    /// shown (activeInHierarchy, which Game.Find and Game.Changes read) only once that panel is
    /// shown.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Game.Changes prints a shown label whenever its text differs from what it last printed, and
    /// skips a label it has never printed while its text is still empty.
    /// </summary>
    static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object's name is also its sprite name and the name a "tap" command looks up. The handler
    /// goes to UIButton.onClick, which Game.Tap reaches through SendMessage("OnClick").
    /// </summary>
    static GameObject Button(string name, GameObject parent, Action onClick, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<UISprite>().spriteName = name;
        go.AddComponent<UIButton>().onClick.Add(onClick);
        go.AddComponent<ButtonSound>().sound = click;
        return go;
    }

    /// <summary>
    /// The UIPanel is added before the tweener, and the tweener is returned so the caller can set
    /// its duration.
    /// </summary>
    static T Panel<T>(GameObject go) where T : UITweener
    {
        go.AddComponent<UIPanel>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Global's Awake calls DontDestroyOnLoad, so this is the only scene that creates it. PreLoad
    /// gets its two labels, its fade object and the ad container as children.
    /// </summary>
    static void Loading()
    {
        var global = Obj("Global");
        global.AddComponent<AudioSource>();
        global.AddComponent<Global>();

        var root = Obj("PreLoad");
        var pre = root.AddComponent<PreLoad>();
        pre.text_1 = Label("text_1", root);
        pre.text_2 = Label("text_2", root);
        pre.fade = Obj("fade", root);
        // The fade sprite starts fully transparent.
        pre.fade.AddComponent<UISprite>().alpha = 0;

        var ads = Obj("RandomAds", root);
        // RandomAds gets all three house ads, and they are children of its own object.
        ads.AddComponent<RandomAds>().Ads = new[] { Obj("HouseAd_1", ads), Obj("HouseAd_2", ads), Obj("HouseAd_3", ads) };
    }

    static void GameScene()
    {
        // Project settings: bullets pass through each other.
        foreach (int a in new[] { 9, 11, 13 })
            foreach (int b in new[] { 9, 11, 13 })
                Physics2D.IgnoreLayerCollision(a, b);

        var camera = Obj("Camera");
        camera.AddComponent<Camera>();
        // 1280 by 720 is the same size that Game.Boot uses when no size is given.
        var scaler = camera.AddComponent<ScalableCamera>();
        scaler.baseWidth = 1280;
        scaler.baseHeight = 720;
        scaler.UI_Camera = true;

        var ui = Obj("UIManager").AddComponent<UIManager>();
        var engineObject = Obj("GameEngine");
        engineObject.AddComponent<AudioSource>();
        var ge = engineObject.AddComponent<GameEngine>();

        // All 13 player prefabs share the same stats on layer 0. Enemy n grows with n: for n = 5
        // it has attack 35, defence 10, HP 180 and speed 0.125, so Enemy.Update fires every 0.1 /
        // 0.125 = 0.8 s at stage 1.
        ge.Player_Ezreal = Enumerable.Range(1, 13).Select(n => Fighter<Player>("Ezreal_" + n, 0, 30, 0, 100, 0.15f)).ToArray();
        ge.Enemy_Ezreal = Enumerable.Range(1, 13).Select(n => Fighter<Enemy>("Enemy_" + n, 12, 20 + 3 * n, 2 * n, 80 + 20 * n, 0.1f + 0.005f * n)).ToArray();
        // The bullet, label, effect and crab prefabs are registered under "Prefabs/" paths, the
        // same path form that Player.Fire passes to Resources.Load.
        Prefabs();

        // These root objects start hidden, but BannerAD_Line starts shown.
        ge.Background = Obj("Background", null, false);
        ge.CoinParticle = Obj("CoinParticle", null, false);
        ge.Arrow_1 = Obj("Arrow_1", null, false);
        ge.Arrow_2 = Obj("Arrow_2", null, false);
        ge.BannerAD_Line = Obj("BannerAD_Line");

        // The lobby.
        var lobby = Obj("Lobby");
        ge.BattleScore = Label("BattleScore", lobby);
        ge.TierIcon = Obj("TierIcon", lobby).AddComponent<UISprite>();
        ge.Skip = Button("Skip", lobby, ge.CheckSkip);
        // SkipText and SkipCheck are children of the Skip button, so they hide and show with it.
        ge.SkipText = Label("SkipText", ge.Skip);
        ge.SkipCheck = Obj("SkipCheck", ge.Skip);
        var quests = Obj("QuestGrid", lobby);
        ge.QuestGrid = quests.AddComponent<UIGrid>();
        ge.Quest_1 = Obj("Quest_1", quests);
        ge.Quest_1_Text = Label("Quest_1_Text", ge.Quest_1);
        ge.Quest_2 = Obj("Quest_2", quests);
        ge.Quest_2_Text = Label("Quest_2_Text", ge.Quest_2);

        ge.TierUp_Panel = Obj("TierUp_Panel", null, false);
        ge.TierUp_Tier = Obj("TierUp_Tier", ge.TierUp_Panel).AddComponent<UISprite>();
        ge.TierUp_Promote = Label("TierUp_Promote", ge.TierUp_Panel);
        Button("btn_Close", ge.TierUp_Panel, ui.ClosePanel);

        ge.SelectModePanel = Obj("SelectModePanel", null, false);
        // Both variables are declared before the lambdas, so each handler reads its own button at
        // click time rather than the null it held when the lambda was made. The same pattern is
        // used for the item buttons, the slots and the ready button below.
        GameObject solo = null, pvp = null;
        solo = Button("btn_Solo", ge.SelectModePanel, () => ge.ModeSelect(solo));
        pvp = Button("btn_PVP", ge.SelectModePanel, () => ge.ModeSelect(pvp));
        // Several objects are named btn_Close. Game.Find returns the first active match, so a path
        // such as SelectModePanel/btn_Close picks one when more than one is shown.
        Button("btn_Close", ge.SelectModePanel, ui.ClosePanel);
        Button("btn_Play", lobby, () => ui.OpenPanel(ge.SelectModePanel));

        // The skin shop.
        ui.txt_Gold = Label("txt_PlayerGold", lobby);
        var skinShop = Obj("SkinShopPanel", null, false);
        Button("btn_Shop", lobby, () => ui.OpenPanel(skinShop));
        Button("btn_Close", skinShop, ui.ClosePanel);
        // skinNum is zero-based. For example, Skin_3 is skin 2, with price Global.SkinPrice[2] =
        // 700, and Skin_1 is skin 0, which Global marks as owned from the start.
        for (int n = 1; n <= 13; n++)
        {
            var entry = Obj("Skin_" + n, skinShop);
            var sm = entry.AddComponent<ShopManager>();
            sm.skinNum = n - 1;
            sm.txt_Name = Label("txt_Name", entry);
            sm.txt_Price = Label("txt_Price", entry);
            // The description starts non-empty, so Game.Changes prints it as soon as the shop is
            // shown.
            sm.txt_Description = Label("txt_Description", entry, "Skin " + n);
            sm.buyButton = Button("btn_Buy", entry, sm.Buy).GetComponent<UIButton>();
            sm.selectButton = Button("btn_Select", entry, sm.SelectSkin).GetComponent<UIButton>();
            sm.selectedeButton = Obj("Selected", entry);
        }

        // The fight's interface.
        ge.Player_1_UI = SkillUI(1);
        ge.Player_2_UI = SkillUI(2);
        // Both pause buttons are hidden root objects that call the same ui.Pause.
        ge.Solo_PauseButton = Button("Solo_PauseButton", null, ui.Pause, false);
        ge.PVP_PauseButton = Button("PVP_PauseButton", null, ui.Pause, false);
        ui.Pause_Panel = Obj("Pause_Panel", null, false);
        Button("btn_Resume", ui.Pause_Panel, ui.Resume);
        ui.GameOver_Panel = Obj("GameOver_Panel", null, false);
        // Both panels get their own btn_Restart and btn_Exit with the same handlers, and
        // Defeat_Panel gets a third pair. A tap on one of them needs a path such as
        // Pause_Panel/btn_Restart whenever more than one of these panels is shown.
        foreach (var panel in new[] { ui.Pause_Panel, ui.GameOver_Panel })
        {
            Button("btn_Restart", panel, ge.RestartGame);
            Button("btn_Exit", panel, ge.ExitGame);
        }

        // The PVP shop.
        ge.BuyPanel = Obj("BuyPanel", null, false);
        ge.Player_1_BuyUI = ReadyPanelFor(1, ge.BuyPanel);
        ge.Player_2_BuyUI = ReadyPanelFor(2, ge.BuyPanel);

        // The Solo shop.
        ge.BuyPanel_Solo = Obj("BuyPanel_Solo", null, false);
        var shop = ge.BuyPanel_Solo.AddComponent<SoloModeShop>();
        Button("btn_Start", ge.BuyPanel_Solo, shop.StartGame);
        shop.Btn_AD = Button("Btn_AD", ge.BuyPanel_Solo, () => { }).GetComponent<UIButton>();
        foreach (string upgrade in new[] { "btn_AttackUpgrade", "btn_DefenceUpgrade", "btn_HPUpgrade" })
        {
            var button = Button(upgrade, ge.BuyPanel_Solo, () => { });
            // Each upgrade button holds its own txt_price label, which is handed to
            // CheckBonusUpgrade.
            button.AddComponent<CheckBonusUpgrade>().txt_price = Label("txt_price", button);
        }
        var enemies = Obj("EnemyList", ge.BuyPanel_Solo);
        ge.ReadyPanel_EnemyEzreals = Enumerable.Range(1, 13).Select(n => Obj("Enemy_" + n, enemies, false)).ToArray();
        // UIManager receives these labels in this order: stage, gold, then ad reward.
        ui.SoloModeShopLabels = new[] { Label("txt_Stage", ge.BuyPanel_Solo), Label("txt_Gold", ge.BuyPanel_Solo), Label("txt_ADReward", ge.BuyPanel_Solo) };

        // The result panels.
        ui.Victory_Panel = ResultPanel("Victory_Panel");
        ui.Victory_ButtonPanel = Obj("Victory_ButtonPanel", ui.Victory_Panel);
        // The button row has its own panel and fade, apart from the fade of Victory_Panel.
        Panel<TweenAlpha>(ui.Victory_ButtonPanel).duration = 0.5f;
        Button("btn_Next", ui.Victory_ButtonPanel, ge.NextStage);
        ui.Victory_Reward = Obj("Victory_Reward", ui.Victory_Panel);
        // The reward tween starts from a zero y scale.
        ui.Victory_Reward.AddComponent<TweenScale>().from = new Vector3(1, 0, 1);
        ui.Defeat_Panel = ResultPanel("Defeat_Panel");
        Button("btn_Continue", ui.Defeat_Panel, ge.ContinueGame);
        Button("btn_Restart", ui.Defeat_Panel, ge.RestartGame);
        Button("btn_Exit", ui.Defeat_Panel, ge.ExitGame);
    }

    /// <summary>A panel that fades in and rises into place when shown.</summary>
    static GameObject ResultPanel(string name)
    {
        var panel = Obj(name, null, false);
        Panel<TweenAlpha>(panel).duration = 0.5f;
        // The panel starts 50 units below its place and rises over the same 0.5 s as its fade.
        var rise = panel.AddComponent<TweenPosition>();
        (rise.from, rise.duration) = (new Vector3(0, -50, 0), 0.5f);
        return panel;
    }

    /// <summary>
    /// The skill buttons are made with Obj, not Button, so they have no UIButton or ButtonSound,
    /// only a sprite and SkillButtons. They are named Player_n_Q_Skill and Player_n_E_Skill.
    /// </summary>
    static GameObject SkillUI(int n)
    {
        var panel = Obj("Player_" + n + "_UI", null, false);
        panel.AddComponent<UIPanel>();
        foreach (string skill in new[] { "_Q_Skill", "_E_Skill" })
        {
            var button = Obj("Player_" + n + skill, panel);
            button.AddComponent<UISprite>();
            button.AddComponent<SkillButtons>();
        }
        return panel;
    }

    /// <summary>
    /// Each row is name, price, attack, defence, speed, HP and crit. Only Dagger changes speed, by
    /// 0.2.
    /// </summary>
    static readonly (string name, int price, int attack, int defence, float speed, int hp, int crit)[] ItemTable =
    {
        ("Sword", 350, 15, 0, 0, 0, 0), ("Armor", 300, 0, 20, 0, 0, 0), ("Crystal", 400, 0, 0, 0, 150, 0),
        ("Dagger", 300, 0, 0, 0.2f, 0, 0), ("Gloves", 400, 0, 0, 0, 0, 10), ("GreatSword", 1100, 45, 0, 0, 0, 0),
    };

    static GameObject ReadyPanelFor(int n, GameObject buyPanel)
    {
        var panel = Obj("Player_" + n + "_Panel", buyPanel);
        var rp = panel.AddComponent<ReadyPanel>();
        rp.type = n;

        var list = Obj("ItemListGrid", panel);
        rp.ItemListGrid = list.AddComponent<UIGrid>();
        // There are six rows, so each player's panel gets six item buttons. Each button is named
        // after its item, which makes Player_2_Panel/Sword a tap path.
        rp.Items = ItemTable.Select(d =>
        {
            GameObject button = null;
            button = Button(d.name, list, () => rp.ItemSelect(button.transform));
            var info = button.AddComponent<ItemInfo>();
            info.itemName = d.name;
            info.Description = d.name + ": " + d.price;
            (info.Price, info.Attack, info.Defence, info.Speed, info.HP, info.Crit, info.ImageName) = (d.price, d.attack, d.defence, d.speed, d.hp, d.crit, "item_" + d.name);
            return info;
        }).ToArray();

        rp.txt_ItemName = Label("txt_ItemName", panel);
        rp.txt_DescriptItem = Label("txt_DescriptItem", panel);
        // txt_Price is a child of the buy button and so shows and hides with it.
        var buy = Button("btn_Buy", panel, rp.BuyItem);
        rp.txt_Price = Label("txt_Price", buy);
        rp.txt_Gold = Label("txt_Gold", panel);
        rp.txt_Attack = Label("txt_Attack", panel);
        rp.txt_Defence = Label("txt_Defence", panel);
        rp.txt_HP = Label("txt_HP", panel);
        rp.txt_Speed = Label("txt_Speed", panel);
        rp.txt_Crit = Label("txt_Crit", panel);

        var bought = Obj("BuyListGrid", panel);
        rp.BuyListGrid = bought.AddComponent<UIGrid>();
        // The seven bought-item slots start hidden. Each one sells its own ItemInfo when clicked.
        rp.buyList = Enumerable.Range(1, 7).Select(k =>
        {
            ItemInfo info = null;
            info = Button("Slot_" + k, bought, () => rp.SellingItem(info), false).AddComponent<ItemInfo>();
            return info;
        }).ToArray();

        rp.ItemSelectEffect = Obj("ItemSelectEffect", panel);
        rp.Ready = Obj("Ready", panel, false);
        GameObject ready = null;
        // The player number in the name tells the two players' ready buttons apart.
        ready = Button("btn_Ready_Player_" + n, panel, () => rp.GameReady(ready));
        Button("btn_Back", panel, rp.Back);
        // ReadyPanel receives these labels in this order: item list, buy, stats, then ready text.
        rp.Strings = new[] { Label("txt_Items", panel), Label("txt_BuyText", buy), Label("txt_Stats", panel), Label("txt_ReadyText", ready) };

        rp.SelectSkin = Obj("SelectSkin", panel, false);
        var skins = Obj("SkinList", rp.SelectSkin);
        rp.SkinList = Enumerable.Range(1, 13).Select(k => Obj("Ezreal_" + k, skins, false)).ToArray();
        // PrevArrow starts hidden and NextArrow starts shown.
        rp.PrevArrow = Button("PrevArrow", rp.SelectSkin, rp.SkinPrev, false);
        rp.NextArrow = Button("NextArrow", rp.SelectSkin, rp.SkinNext);
        return panel;
    }

    /// <summary>A player or enemy prefab: the fighter with its collider, HP label and item effects.</summary>
    static GameObject Fighter<T>(string name, int layer, float attack, float defence, float hp, float speed) where T : Player
    {
        var go = Obj(name);
        go.layer = layer;
        go.transform.localScale = new Vector3(2, 2, 2);
        // The collider is 1.5 units square before the scale of 2 is applied.
        go.AddComponent<Collider2D>().size = new Vector2(1.5f, 1.5f);
        var p = go.AddComponent<T>();
        (p.baseAttack, p.baseDefence, p.baseHP, p.baseSpeed) = (attack, defence, hp, speed);
        p.HPLabel = Label("HPLabel", go);
        p.StattikHit_Effect = Obj("StattikHit_Effect", go, false);
        p.StattikHit_Effect.AddComponent<HitEffect>();
        p.StaticEffect = Obj("StaticEffect", go, false);
        p.SheenEffect_L = Obj("SheenEffect_L", go, false);
        p.SheenEffect_R = Obj("SheenEffect_R", go, false);
        p.BansheeEffect = Obj("BansheeEffect", go, false);
        // The object returned by Host.Prefab is what fills GameEngine's player and enemy arrays.
        return Host.Prefab("Prefabs/" + name, go);
    }

    static void Prefabs()
    {
        var bullet = Obj("Bullet");
        // The bullet's collider is narrower than a fighter's: 0.4 wide by 0.8 tall.
        bullet.AddComponent<Collider2D>().size = new Vector2(0.4f, 0.8f);
        var b = bullet.AddComponent<Bullet>();
        b.BulletImage = Obj("BulletImage", bullet);
        b.BulletImage.AddComponent<SpriteRenderer>();
        Host.Prefab("Prefabs/Bullet", bullet);

        var label = Obj("DamageLabel");
        label.AddComponent<UILabel>();
        label.AddComponent<DamageLabel>();
        Host.Prefab("Prefabs/DamageLabel", label);

        var effect = Obj("HitEffect");
        effect.AddComponent<SpriteRenderer>();
        effect.AddComponent<HitEffect>();
        Host.Prefab("Prefabs/HitEffect", effect);

        var crab = Obj("RockCrab");
        // Layer 14 is outside the three bullet layers that ignore each other, so bullets on those
        // layers can still collide with the crab.
        crab.layer = 14;
        crab.AddComponent<Collider2D>().size = new Vector2(1.5f, 1);
        // Creatures.OnEnable writes its remaining hits into HitLabel, so the label must be set
        // before the crab is first enabled.
        crab.AddComponent<Creatures>().HitLabel = Label("HitLabel", crab);
        Host.Prefab("Prefabs/RockCrab", crab);
    }
}
