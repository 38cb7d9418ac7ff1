/*
 * Runs the game scene from one MonoBehaviour. Start resets the shared static state, rebuilds the
 * damage-label and hit-effect pools, refreshes the rank, skip and quest UI, and then replays a
 * pending restart. ModeSelect leads to SoloGameStart or PVPGameStart, which set up the players,
 * open a buy panel and swap the mode panel out of UIManager.loadedObjects. A solo run moves on
 * through StageClear and NextStage, or through GameOver followed by ContinueGame, RestartGame or
 * ExitGame, and these credit gold and tear stacks to PlayerData and PlayerPrefs. A restart sets
 * the static bRestart flag and reloads "GameScene", and the next Start reads the static Mode to
 * begin the same mode again. Update counts PlayTime during play and turns bPause into
 * Time.timeScale.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

public class GameEngine : MonoBehaviour
{
    public enum GameMode { Solo, PVP };
    /// <summary>
    /// Assigned in Start, so it refers to this scene's instance only from that point on.
    /// </summary>
    public static GameEngine engine;

    /// <summary>
    /// Static, so it keeps its value across SceneManager.LoadScene; RestartScene reads it to start
    /// the same mode again after a restart.
    /// </summary>
    public static GameMode Mode;
    public static bool bGameStart = false;
    public static bool bGameOver = false;
    /// <summary>
    /// Update turns this into Time.timeScale every frame (0 when true, 1 when false), so a
    /// timeScale set directly elsewhere is overwritten on the next frame.
    /// </summary>
    public static bool bPause = false;
    /// <summary>
    /// StageClear clears player 1's flag. SoloGameStart sets player 2's flag at once because solo
    /// has no second player.
    /// </summary>
    public static bool bReadyPlayer_1=false;
    public static bool bReadyPlayer_2 = false;
    public static bool bReservAD = false;

    public static bool AimTestMode = false;

    /// <summary>
    /// These static pools outlive scene reloads, so Start clears them; otherwise they would keep
    /// entries whose objects were destroyed with the old scene.
    /// </summary>
    public static List<GameObject> Bullets = new List<GameObject>();
    public static List<DamageLabel> Labels = new List<DamageLabel>();
    public static List<GameObject> HitEffects = new List<GameObject>();

    public static AudioSource audio;

    public GameObject Background;

    public static GameObject Player_1;
    public static GameObject Player_2;
	public static GameObject Creature;

    public static GameObject Enemy;
    public static Enemy Enemy_Script;

    public GameObject CoinParticle;

    public GameObject Arrow_1;
    public GameObject Arrow_2;

    public GameObject Player_1_UI;
    public GameObject Player_2_UI;

    public GameObject Player_1_BuyUI;
    public GameObject Player_2_BuyUI;

    public GameObject SelectModePanel;
    public GameObject BuyPanel;
    public GameObject BuyPanel_Solo;

    public GameObject Solo_PauseButton;
    public GameObject PVP_PauseButton;

    public GameObject BannerAD_Line;

    /// <summary>
    /// Current stage of the run. The rewards, the skip start stage and the enemy pick all scale
    /// with it; Start resets it to 1.
    /// </summary>
    public static int StageLevel=1;
    /// <summary>
    /// Seconds of play in the current stage, counted by Update only while bGameStart is set; half
    /// of it, truncated, goes into PlayerData.Gold.
    /// </summary>
    public static float PlayTime = 0.0f;
    /// <summary>
    /// Gold for the current solo run, separate from the saved PlayerData.Gold; Start does not reset
    /// it, and SoloGameStart sets it.
    /// </summary>
    public static int Gold=0;
    /// <summary>
    /// Tear stacks earned this stage; StageClear, RestartGame and ExitGame add them to
    /// PlayerData.TearStack, capped at 2000.
    /// </summary>
    public static int QStack = 0;
    public int PVP_Gold=0;

    /// <summary>
    /// Static so it survives the reload done by RestartGame. While it is still set during Start,
    /// CheckBattleScore skips the tier promotion, and then RestartScene clears it and starts Mode
    /// again.
    /// </summary>
    public static bool bRestart = false;
    public bool bAvailableGoldAD=true;
    public static bool bContinue = false;
    public static bool bPreventEnemyItemSetting=false;

    /// <summary>
    /// Contents come from the inspector. SoloGameStart indexes this by PlayerData.selectedSkin.
    /// enemyNum indexes Enemy_Ezreal and ReadyPanel_EnemyEzreals with the same value, so the
    /// portrait array must be at least as long as the enemy array.
    /// </summary>
    public GameObject[] Player_Ezreal = new GameObject[30];
    public GameObject[] Enemy_Ezreal = new GameObject[30];
    public GameObject[] ReadyPanel_EnemyEzreals = new GameObject[30];

    public UILabel BattleScore;

    public UISprite TierIcon;

    public GameObject TierUp_Panel;
    public UISprite TierUp_Tier;
    public UILabel TierUp_Promote;

    public GameObject Skip;
    public UILabel SkipText;
    public GameObject SkipCheck;

    /// <summary>
    /// Index of the current enemy prefab and of its portrait in the ready panel, set by the random
    /// pick in SoloGameStart and NextStage.
    /// </summary>
    public int enemyNum=0;
    void Start()
    {
        // Set first so the quest code below can reach instance fields through engine.
        engine = this;

        audio = GetComponent<AudioSource>();

        // Statics survive scene reloads, so the values that belong to one run are reset here
        // before a pending restart replays the mode.
        StageLevel = 1;
        QStack = 0;
        PlayTime = 0.0f;
        bGameStart = false;
        bGameOver = false;
        bPause = false;
        bReadyPlayer_1 = false;
        bReadyPlayer_2 = false;
        bContinue = false;

        SoloModeShop.bElixer = false;
        SoloModeShop.ElixerStat = 1.0f;
        SoloModeShop.bBanshee = false;

        // Emptied before the pools are rebuilt so they hold only this scene's objects.
        Bullets.Clear();
        Labels.Clear();
        HitEffects.Clear();

        CreateLabels();
        CreateHitEffects();
        // Runs while bRestart may still be set by RestartGame, which is what skips the tier
        // promotion after a restart; RestartScene below clears the flag.
        CheckBattleScore();
        Global.AD.ShowBanner();

        // Music plays when Sound is 0; the lobby clip starts here and again in NextStage.
        if(PlayerData.Sound==0)
        {
            audio.clip = Global.LobbySound;
            audio.Play();
        }

        SetSkipText();
        RestartScene();

        // A finished quest's entry is hidden and the grid is enabled again to lay out the entries
        // that are left.
        if (PlayerData.Quest_1 == 1)
        {
            engine.Quest_1.SetActive(false);
            engine.QuestGrid.enabled = true;
        }

        if(PlayerData.Quest_2>=3)
        {
            engine.Quest_2.SetActive(false);
            engine.QuestGrid.enabled = true;
        }

        Quest_1_Text.text = Global.Strings[3][102] + Global.Strings[3][104];
        // Shows progress as ShowRewardAD out of 20, e.g. "(7/20)"; the entry is hidden above once
        // Quest_2 reaches 3.
        Quest_2_Text.text = Global.Strings[3][103] + "(" + PlayerData.ShowRewardAD + "/" + 20 + ")" + Global.Strings[3][104];
    }

    public UIGrid QuestGrid;
    public GameObject Quest_1;
    public UILabel Quest_1_Text;
    public GameObject Quest_2;
    public UILabel Quest_2_Text;

    /// <summary>
    /// Writes fixed profile values into PlayerData in memory only, with no PlayerPrefs calls; the
    /// skin loop starts at 1, so skin index 0 is left unchanged.
    /// </summary>
    void TempForScreenshot()
    {
        PlayerData.Gold = 3247;
        for (int c = 1; c < PlayerData.Skin.Length; c++)
        {
            PlayerData.Skin[c] = 1;
        }

        PlayerData.TotalDead=92;
        PlayerData.TotalKill=1344;
        PlayerData.HighScore=25;
        PlayerData.TearStack=1763;
    }

    /// <summary>
    /// Tier 0 hides the skip option. Tiers 1–7 offer a start at stage 2×Tier+1 (Tier 4 → 9), the
    /// same stage SoloGameStart jumps to. Language 0 puts the number before the localized text and
    /// other languages put it after. Any other Tier leaves Skip and SkipText as they were.
    /// </summary>
    void SetSkipText()
    {
        if (PlayerData.bCheckSkip == 1)
            SkipCheck.SetActive(true);
        else
            SkipCheck.SetActive(false);

        switch (PlayerData.Tier)
        {
            case 0:
                Skip.SetActive(false);
                break;
            case 1:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 3 + Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 3; }
                break;
            case 2:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text=5+Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 5; }
                break;
            case 3:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 7+Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 7; }
                break;
            case 4:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 9 + Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 9; }
                break;
            case 5:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 11 + Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 11; }
                break;
            case 6:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 13 + Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 13; }
                break;
            case 7:
                Skip.SetActive(true);

                if (PlayerData.Language == 0) { SkipText.text = 15 + Global.Strings[3][96]; }
                else { SkipText.text = Global.Strings[3][96] + 15; }
                break;
        }

        engine.QuestGrid.enabled = true;
    }
    public void CheckSkip()
    {
        // Works as a toggle only for stored values 0 and 1: 1 − value maps 0 to 1 and 1 to 0. The
        // result is then saved and the check mark and text are redrawn.
        PlayerData.bCheckSkip = 1 - PlayerData.bCheckSkip;
        PlayerPrefs.SetInt("bCheckSkip", PlayerData.bCheckSkip);
        SetSkipText();
    }

    public void CheckBattleScore()
    {
        // Kill/death ratio as a float, e.g. 1344 / 92 ≈ 14.6. With no deaths the division gives
        // infinity (or NaN for 0/0), so the check below replaces it with the kill count.
        float score=(float)PlayerData.TotalKill / PlayerData.TotalDead;

        if (PlayerData.TotalDead == 0)
            score = PlayerData.TotalKill;

        BattleScore.text = PlayerData.TotalKill + Global.Strings[3][11] + PlayerData.TotalDead + Global.Strings[3][12] + PlayerData.HighScore+Global.Strings[3][13]+"\n"+ Global.Strings[3][106]+ score;

        // Ranks are checked from highest down and only the first match applies; each needs both a
        // kill total and a best stage. For example, 900 kills with HighScore 20 misses master (23)
        // and lands on diamond. The promotion panel opens only when the match is above the stored
        // Tier, but Tier is set to the matched rank either way; when nothing matches, Tier and the
        // icon are left as they are.
        if (!bRestart)
        {
            if (PlayerData.TotalKill >= 1500 && PlayerData.HighScore >= 30)
            {
                if (PlayerData.Tier < 7)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_challenger";
                    TierUp_Promote.text = Global.Strings[3][69];
                }
                PlayerData.Tier = 7;
                TierIcon.spriteName = "tier_challenger";
            }

            else if (PlayerData.TotalKill >= 800 && PlayerData.HighScore >= 23)
            {
                if (PlayerData.Tier < 6)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_master";
                    TierUp_Promote.text = Global.Strings[3][70];
                }
                PlayerData.Tier = 6;
                TierIcon.spriteName = "tier_master";
            }

            else if (PlayerData.TotalKill >= 400 && PlayerData.HighScore >= 17)
            {
                if (PlayerData.Tier < 5)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_diamond";
                    TierUp_Promote.text = Global.Strings[3][71];
                }
                PlayerData.Tier = 5;
                TierIcon.spriteName = "tier_diamond";
            }

            else if (PlayerData.TotalKill >= 200 && PlayerData.HighScore >= 12)
            {
                if (PlayerData.Tier < 4)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_platinum";
                    TierUp_Promote.text = Global.Strings[3][72];
                }
                PlayerData.Tier = 4;
                TierIcon.spriteName = "tier_platinum";
            }

            else if (PlayerData.TotalKill >= 100 && PlayerData.HighScore >= 8)
            {
                if (PlayerData.Tier < 3)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_gold";
                    TierUp_Promote.text = Global.Strings[3][73];
                }
                PlayerData.Tier = 3;
                TierIcon.spriteName = "tier_gold";
            }

            else if (PlayerData.TotalKill >= 50 && PlayerData.HighScore >= 5)
            {
                if (PlayerData.Tier < 2)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_silver";
                    TierUp_Promote.text = Global.Strings[3][74];
                }
                PlayerData.Tier = 2;
                TierIcon.spriteName = "tier_silver";
            }

            else if (PlayerData.TotalKill >= 20 && PlayerData.HighScore >= 3)
            {
                if (PlayerData.Tier < 1)
                {
                    TierUp_Panel.SetActive(true);
                    UIManager.loadedObjects.Add(TierUp_Panel);
                    TierUp_Tier.spriteName = "tier_bronze";
                    TierUp_Promote.text = Global.Strings[3][75];
                }
                PlayerData.Tier = 1;
                TierIcon.spriteName = "tier_bronze";
            }

            // Saved whenever this block runs, even if Tier did not change.
            PlayerPrefs.SetInt("Tier", PlayerData.Tier);
        }

        // Leaderboards 0, 1 and 2 receive the best stage, total kills and total deaths; these are
        // sent on a restart too.
        Global.GPS.SendLeaderBoardScore(PlayerData.HighScore, 0);
        Global.GPS.SendLeaderBoardScore(PlayerData.TotalKill, 1);
        Global.GPS.SendLeaderBoardScore(PlayerData.TotalDead, 2);
        
        Achivement();
    }

    /// <summary>
    /// Unlike the tier ladder, each threshold is checked on its own, so meeting the master rank
    /// also reports diamond and every lower rank, each with 100.
    /// </summary>
    void Achivement()
    {
        if (PlayerData.TotalKill >= 1500 && PlayerData.HighScore >= 30)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_CHALLENGER", 100);
        }

        if (PlayerData.TotalKill >= 800 && PlayerData.HighScore >= 23)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_MASTER", 100);
        }

        if (PlayerData.TotalKill >= 400 && PlayerData.HighScore >= 17)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_DIAMOND", 100);
        }

        if (PlayerData.TotalKill >= 200 && PlayerData.HighScore >= 12)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_PLATINUM", 100);
        }

        if (PlayerData.TotalKill >= 100 && PlayerData.HighScore >= 8)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_GOLD", 100);
        }

        if (PlayerData.TotalKill >= 50 && PlayerData.HighScore >= 5)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_SILVER", 100);
        }

        if (PlayerData.TotalKill >= 20 && PlayerData.HighScore >= 3)
        {
            Global.GPS.SendAchievementScore("YOUR_ACHIEVEMENT_ID_BRONZE", 100);
        }
    }


    /// <summary>
    /// Pre-makes four inactive damage labels under the object named Camera; LabelPool adds more
    /// when all of them are in use.
    /// </summary>
    public void CreateLabels()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject clone = (GameObject)Instantiate(Resources.Load("Prefabs/DamageLabel"));
            clone.transform.parent = GameObject.Find("Camera").transform;
            Labels.Add(clone.GetComponent<DamageLabel>());

            clone.SetActive(false);
        }
    }
    /// <summary>
    /// Pre-makes four inactive hit effects at the scene root; HitEffectPool grows the list when all
    /// of them are in use.
    /// </summary>
    public void CreateHitEffects()
    {
        for (int i = 0; i < 4; i++)
        {
            GameObject clone = (GameObject)Instantiate(Resources.Load("Prefabs/HitEffect"));
            HitEffects.Add(clone);

            clone.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the first inactive effect. If the loop finds none, every entry is active, including
    /// the last one, so the list grows by one new effect placed at pos. An empty list shows
    /// nothing, so CreateHitEffects must run first.
    /// </summary>
    public void HitEffectPool(Vector3 pos)
    {
        if (HitEffects.Count > 0)
        {
            for (int i = 0; i < HitEffects.Count; i++)
            {
                if (!HitEffects[i].activeInHierarchy)
                {
                    HitEffects[i].SetActive(true);
                    HitEffects[i].transform.position = pos;
                    return;
                }
            }

            if (HitEffects[HitEffects.Count - 1].gameObject.activeInHierarchy)
            {
                GameObject clone = (GameObject)Instantiate(Resources.Load("Prefabs/HitEffect"));
                HitEffects.Add(clone);

                HitEffects[HitEffects.Count - 1].SetActive(true);
                HitEffects[HitEffects.Count - 1].transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Same reuse-or-grow scheme as HitEffectPool. Every field for this use is written before
    /// Setting() is called, and a new clone is parented under Camera like the pre-made labels. An
    /// empty list shows nothing.
    /// </summary>
    public void LabelPool(bool bCrit,bool bHeal, bool bGold,bool bMagicDamage,float status, Vector3 pos, int type)
    {
        if (Labels.Count > 0)
        {
            for (int i = 0; i < Labels.Count; i++)
            {
                if (!Labels[i].gameObject.activeInHierarchy)
                {
                    Labels[i].gameObject.SetActive(true);
                    Labels[i].transform.position = pos;
                    Labels[i].Status = status;
                    Labels[i].bCritical = bCrit;
                    Labels[i].bHeal = bHeal;
                    Labels[i].bGold = bGold;
                    Labels[i].bMagicDamage = bMagicDamage;
                    Labels[i].Type = type;
                    Labels[i].Setting();
                    return;
                }
            }

            if (Labels[Labels.Count - 1].gameObject.activeInHierarchy)
            {
                GameObject clone = (GameObject)Instantiate(Resources.Load("Prefabs/DamageLabel"));
                clone.transform.parent = GameObject.Find("Camera").transform;
                Labels.Add(clone.GetComponent<DamageLabel>());

                Labels[Labels.Count - 1].gameObject.SetActive(true);
                Labels[Labels.Count - 1].transform.position = pos;
                Labels[Labels.Count - 1].Status = status;
                Labels[Labels.Count - 1].bCritical = bCrit;
                Labels[Labels.Count - 1].bHeal = bHeal;
                Labels[Labels.Count - 1].bGold = bGold;
                Labels[Labels.Count - 1].bMagicDamage = bMagicDamage;
                Labels[Labels.Count - 1].Type = type;
                Labels[Labels.Count - 1].Setting();
            }
        }
    }

    void Update()
    {
        if (bGameStart)
        {
            PlayTime += Time.deltaTime;
        }

        if (bPause)
            Time.timeScale = 0.0f;
        else
            Time.timeScale = 1.0f;
    }

    public void SoloGameStart()
    {
        Background.SetActive(true);

        Mode = GameMode.Solo;

        // With skip on, Tier picks the starting stage S = 2×Tier+1 and the gold a run would have
        // by then: (500 + 300×(S−1) + 50×(S−1)) × (1 + GoldRune_LV × GoldRune_Increase),
        // truncated. Tier 3 → S = 7 → 500 + 1800 + 300 = 2600 before the rune factor. Tier 0
        // matches no case, so StageLevel and Gold keep their current values.
        if (PlayerData.bCheckSkip == 1)
        {
            switch (PlayerData.Tier)
            {
                case 1:
                    StageLevel = 3;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 2:
                    StageLevel = 5;
                    Gold = (int)((500 + ((300 * (StageLevel - 1) + ((StageLevel - 1) * 50)))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 3:
                    StageLevel = 7;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 4:
                    StageLevel = 9;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 5:
                    StageLevel = 11;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 6:
                    StageLevel = 13;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
                case 7:
                    StageLevel = 15;
                    Gold = (int)((500 + (300 * (StageLevel - 1) + ((StageLevel - 1) * 50))) * (1 + PlayerData.GoldRune_LV * Global.GoldRune_Increase));
                    break;
            }
        }

        else
        {
            StageLevel = 1;
            Gold = 500;
        }

        Solo_PauseButton.SetActive(true);
        PVP_PauseButton.SetActive(false);

        Player_1 = (GameObject)Instantiate(Player_Ezreal[PlayerData.selectedSkin]);
        Player_1.layer = 8;
        Player_1.transform.position = new Vector3(0, -6.5f, 0);
        Player_1.transform.localScale=new Vector3(Player_1.transform.localScale.x,Player_1.transform.localScale.y, Player_1.transform.localScale.z);

        // Random.Range with ints excludes the upper bound, so stage 1 can only pick enemy 0 and
        // stage 3 picks from 0–2. From the array length on, any enemy can be picked.
        if (!bRestart)
        {
            if (StageLevel >= Enemy_Ezreal.Length)
                enemyNum = UnityEngine.Random.Range(0, Enemy_Ezreal.Length);
            else
                enemyNum = UnityEngine.Random.Range(0, StageLevel);
        }

        Enemy = (GameObject)Instantiate(Enemy_Ezreal[enemyNum]);
        Enemy.transform.position = new Vector3(0, 6.5f, 0);
        Enemy.GetComponent<Enemy>().StartSetting();

        // Hides every portrait, then shows only the chosen enemy's.
        for (int i = 0; i < ReadyPanel_EnemyEzreals.Length; i++)
        {
            ReadyPanel_EnemyEzreals[i].SetActive(false);
        }

        ReadyPanel_EnemyEzreals[enemyNum].SetActive(true);

        Player_1_UI.SetActive(true);
        Player_2_UI.SetActive(false);
        Player_2_BuyUI.SetActive(false);
        // Bullets[i] counts from 0, which lines up with the new entries because Start has just
        // emptied the list.
        for (int i = 0; i < 2; i++)
        {
            Bullets.Add((GameObject)Instantiate(Resources.Load("Prefabs/Bullet")));
            Bullets[i].SetActive(false);
        }

        bReadyPlayer_2 = true;

        SelectModePanel.SetActive(false);
        // Drops the newest entry of UIManager.loadedObjects before the shop panel is added; this
        // throws if that list is empty.
        UIManager.loadedObjects.RemoveAt(UIManager.loadedObjects.Count - 1);

        BuyPanel_Solo.SetActive(true);
        UIManager.loadedObjects.Add(BuyPanel_Solo);

        bRestart=false;
    }

    /// <summary>
    /// PVP starts with 1000 PVP gold, both player panels and no banner ad; no players or enemy are
    /// spawned here.
    /// </summary>
    public void PVPGameStart()
    {
        Background.SetActive(true);
        BannerAD_Line.SetActive(false);
        Global.AD.HideBanner();

        Solo_PauseButton.SetActive(false);
        PVP_PauseButton.SetActive(true);

        Mode = GameMode.PVP;
        PVP_Gold = 1000;

        Player_1_UI.SetActive(true);
        Player_2_UI.SetActive(true);
        for (int i = 0; i < 2; i++)
        {
            Bullets.Add((GameObject)Instantiate(Resources.Load("Prefabs/Bullet")));
            Bullets[i].SetActive(false);
        }
        SelectModePanel.SetActive(false);
        UIManager.loadedObjects.RemoveAt(UIManager.loadedObjects.Count - 1);

        BuyPanel.SetActive(true);
        UIManager.loadedObjects.Add(BuyPanel);
    }

    /// <summary>
    /// Routes by the pressed object's name; any other name does nothing.
    /// </summary>
    public void ModeSelect(GameObject press)
    {
        if (press.gameObject.name == "btn_Solo")
        {
            SoloGameStart();
        }

        else if (press.gameObject.name == "btn_PVP")
        {
            PVPGameStart();
        }
    }

    /// <summary>
    /// Ends a stage by stopping the clock and crediting rewards. The run gold gain is (300 +
    /// 50×(S−1)) × the rune factor, e.g. stage 5 with no rune → 500.
    /// </summary>
    public void StageClear()
    {
        PVP_PauseButton.SetActive(false);
        Solo_PauseButton.SetActive(false);
        bGameStart = false;
        bGameOver = false;
        bReadyPlayer_1 = false;
        
        Gold += (int)((300 + (StageLevel - 1) * 50)*(1+ PlayerData.GoldRune_LV * Global.GoldRune_Increase));

        // Adds this stage's stacks and then clamps the total to 2000; once the total is at 2000,
        // nothing is added or saved.
        if (PlayerData.TearStack < 2000)
        {
            PlayerData.TearStack += QStack;
            if (PlayerData.TearStack >= 2000)
                PlayerData.TearStack = 2000;
            PlayerPrefs.SetInt("TearStack", PlayerData.TearStack);
        }

        // Saved gold is 10 + 3×stage + half the play seconds, truncated: stage 4 in 37 s → 10 + 12
        // + 18 = 40.
        PlayerData.Gold += 10 + (StageLevel * 3) + (int)(PlayTime * 0.5f);
        PlayerPrefs.SetInt("Gold", PlayerData.Gold);
    }

    /// <summary>
    /// Moves a solo run to the next stage. It rewinds the victory panel tweens so they replay next
    /// time, re-enables the shop's ad button, spawns a new enemy and reopens the shop.
    /// </summary>
    public void NextStage()
    {
        Destroy(Enemy);

        UIManager.uiManager.Victory_Panel.SetActive(false);
        UIManager.uiManager.Victory_Panel.GetComponent<UIPanel>().alpha = 0.0f;
        UIManager.uiManager.Victory_Panel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Victory_Panel.GetComponent<TweenAlpha>().enabled = true;
        UIManager.uiManager.Victory_Panel.transform.localPosition=new Vector3(0,-50,0);
        UIManager.uiManager.Victory_Panel.GetComponent<TweenPosition>().ResetToBeginning();
        UIManager.uiManager.Victory_Panel.GetComponent<TweenPosition>().enabled = true;

        UIManager.uiManager.Victory_ButtonPanel.GetComponent<UIPanel>().alpha = 0f;
        UIManager.uiManager.Victory_ButtonPanel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Victory_ButtonPanel.GetComponent<TweenAlpha>().enabled = true;

        UIManager.uiManager.Victory_Reward.GetComponent<TweenScale>().ResetToBeginning();
        UIManager.uiManager.Victory_Reward.transform.localScale = new Vector3(1,0,1);
        UIManager.uiManager.Victory_Reward.GetComponent<TweenScale>().enabled = true;

        BuyPanel_Solo.GetComponent<SoloModeShop>().Btn_AD.enabled = true;
        BuyPanel_Solo.GetComponent<SoloModeShop>().Btn_AD.GetComponent<UISprite>().alpha = 1f;

        // Uses StageLevel before the increment below, e.g. 800 at stage 3.
        UIManager.uiManager.SoloModeShopLabels[2].text = (StageLevel * 100 + 500)+" "+Global.Strings[3][57];

        Player_1_UI.GetComponent<UIPanel>().alpha = 1f;
        Solo_PauseButton.SetActive(true);

        Destroy(Creature);

        // StageClear has already credited PlayTime and QStack, so both restart at zero here.
        StageLevel++;
        PlayTime = 0;
        QStack = 0;
        Player_1.transform.position = new Vector3(0, -6.5f, 0);
        Player_1.transform.localScale=new Vector3(2,2,2);

        // Same bounded random pick as in SoloGameStart, now with the raised StageLevel.
        if (StageLevel >= Enemy_Ezreal.Length)
            enemyNum = UnityEngine.Random.Range(0, Enemy_Ezreal.Length);
        else
            enemyNum = UnityEngine.Random.Range(0, StageLevel);

        Enemy = (GameObject)Instantiate(Enemy_Ezreal[enemyNum]);
        Enemy.transform.position = new Vector3(0, 6.5f, 0);
        Enemy.GetComponent<Enemy>().StartSetting();

        for (int i = 0; i < ReadyPanel_EnemyEzreals.Length; i++)
        {
            ReadyPanel_EnemyEzreals[i].SetActive(false);
        }

        ReadyPanel_EnemyEzreals[enemyNum].SetActive(true);

        BuyPanel_Solo.SetActive(true);

        BannerAD_Line.SetActive(true);
        Global.AD.ShowBanner();

        if (PlayerData.Sound == 0)
        {
            audio.clip = Global.LobbySound;
            audio.Play();
        }
    }

    /// <summary>
    /// Only sets the flags; RestartGame or ExitGame credits the rewards later.
    /// </summary>
    public void GameOver()
    {
        bGameOver = true;
        bGameStart = false;
    }

    public void RestartGame()
    {
        // This flag survives the scene load below; the next Start sees it, and RestartScene starts
        // Mode again.
        bRestart = true;

        // Only solo credits tear stacks and saved gold on a restart.
        if (Mode == GameMode.Solo)
        {
            if (PlayerData.TearStack < 2000)
            {
                PlayerData.TearStack += QStack;

                if (PlayerData.TearStack >= 2000)
                    PlayerData.TearStack = 2000;

                PlayerPrefs.SetInt("TearStack", PlayerData.TearStack);
            }

            // A restart pays out gold for the lost run. It runs before the reload, because Start
            // resets StageLevel, QStack and PlayTime.
            PlayerData.Gold += 10 + (StageLevel * 3) + (int)(PlayTime * 0.5f);
            PlayerPrefs.SetInt("Gold", PlayerData.Gold);
        }

        // The interstitial is requested before the load replaces this scene.
        Global.AD.InterstitialShow();
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Called from Start. Because the flag is cleared first, SoloGameStart sees bRestart as false
    /// and picks a fresh random enemy; Mode decides which start runs.
    /// </summary>
    public void RestartScene()
    {
        if (bRestart)
        {
            bRestart = false;

            if (Mode == GameMode.Solo)
            {
                SoloGameStart();
            }

            else if (Mode == GameMode.PVP)
            {
                PVPGameStart();
            }
        }
    }

    /// <summary>
    /// Revives a solo run on the same stage. It unpauses, resets the enemy's charge state and
    /// setup, hides the defeat panel with its tweens rewound, returns both fighters to their spawn
    /// points hidden, and reopens the shop. StageLevel, PlayTime and QStack are kept.
    /// </summary>
    public void ContinueGame()
    {
        bContinue = true;
        bPreventEnemyItemSetting = true;
        // Update sets Time.timeScale back to 1 on the next frame.
        bPause = false;

        Enemy.GetComponent<Enemy>().bChargingStatic = false;
        Enemy.GetComponent<Enemy>().StaticEffect.SetActive(Enemy.GetComponent<Enemy>().bChargingStatic);
        Enemy.GetComponent<Enemy>().Charging();

        UIManager.uiManager.Defeat_Panel.SetActive(false);

        UIManager.uiManager.Defeat_Panel.transform.localPosition = new Vector3(0, -50, 0);
        UIManager.uiManager.Defeat_Panel.GetComponent<UIPanel>().alpha = 0.0f;
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenPosition>().ResetToBeginning();
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenPosition>().enabled = true;
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenAlpha>().ResetToBeginning();
        UIManager.uiManager.Defeat_Panel.GetComponent<TweenAlpha>().enabled = true;

        Enemy.SetActive(false);
        Enemy.GetComponent<Enemy>().StartSetting();
        Enemy.transform.position = new Vector3(0, 6.5f, 0);

        Player_1.SetActive(false);
        Player_1.transform.position = new Vector3(0, -6.5f, 0);

        BuyPanel_Solo.SetActive(true);

        BannerAD_Line.SetActive(true);
        Global.AD.ShowBanner();

        Player_1_UI.GetComponent<UIPanel>().alpha = 1f;
        Solo_PauseButton.SetActive(true);
    }

    /// <summary>
    /// Credits tear stacks like StageClear, then records the best cleared stage as StageLevel − 1:
    /// losing on stage 6 with HighScore 4 saves 5.
    /// </summary>
    public void ExitGame()
    {
        if (PlayerData.TearStack < 2000)
        {
            PlayerData.TearStack += QStack;

            if (PlayerData.TearStack >= 2000)
                PlayerData.TearStack = 2000;

            PlayerPrefs.SetInt("TearStack", PlayerData.TearStack);
        }

        if (StageLevel > PlayerData.HighScore)
        {
            PlayerData.HighScore = StageLevel - 1;
            PlayerPrefs.SetInt("HighScore", PlayerData.HighScore);
        }

        Global.AD.InterstitialShow();
        SceneManager.LoadScene("GameScene");
    }
}
