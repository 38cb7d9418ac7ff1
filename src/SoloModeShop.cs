/*
 * Ends the shop between Solo stages and starts the fight. StartGame hides the shop panel and drops
 * the top of UIManager's panel stack. It then hides the banner ads, activates both fighters and
 * runs the player's StartSetting. Finally it flags the game as started and, when PlayerData.Sound
 * is 0, plays the stage music.
 */
using UnityEngine;

/// <summary>
/// The shop between Solo stages, on BuyPanel_Solo. Its start button begins the fight, as
/// ReadyPanel.StartGame does for PVP.
/// </summary>
public class SoloModeShop : MonoBehaviour
{
    public static SoloModeShop soloShop;

    public static bool bElixer = false;
    public static float ElixerStat = 1.0f;
    public static bool bBanshee = false;

    public int BonusAttackLv;
    public int BonusDefenceLv;
    public int BonusHealthLv;

    public UIButton Btn_AD;

    void Awake()
    {
        soloShop = this;
    }

    public void StartGame()                                 //전투 시작
    {
        gameObject.SetActive(false);
        // Pops the top entry without checking it, so the shop must be the last panel opened; an
        // empty stack makes RemoveAt throw.
        UIManager.loadedObjects.RemoveAt(UIManager.loadedObjects.Count - 1);

        GameEngine.engine.BannerAD_Line.SetActive(false);
        Global.AD.HideBanner();

        GameEngine.Player_1.SetActive(true);
        GameEngine.Enemy.SetActive(true);
        GameEngine.Player_1.GetComponent<Player>().StartSetting();

        GameEngine.bGameStart = true;
        GameEngine.bContinue = false;

        if (PlayerData.Sound == 0)
        {
            GameEngine.audio.clip = Global.StageSound;
            GameEngine.audio.Play();
        }
    }
}
