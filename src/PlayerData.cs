/*
 * Holds the player's profile as static fields, so every scene reads and writes one shared copy
 * that survives scene reloads. GameEngine updates Gold, TearStack, Tier, HighScore and the kill
 * and death totals, and saves several of them with PlayerPrefs; this class has no methods and
 * neither loads nor saves. Several int fields act as 0/1 flags, such as bCheckSkip, which
 * CheckSkip flips with 1 − value.
 */
using UnityEngine;

using System.Xml.Serialization;

using UnityEngine.SceneManagement;


public class PlayerData
{
    public static int RP;
    public static int Gold;
    public static int RaidPoint;

    public static int TearStack;
    public static int TearTier;

    public static int DragonFireStack;
    public static int DragonEarthStack;
    public static int DragonWaterStack;
    public static int DragonWindStack;

    public static bool isBaronBuff;
    public static bool isRedBuff;
    public static bool isBlueBuff;

    public static int[] Skin;
    public static int selectedSkin;

    public static int AttackRune_LV;
    public static int DefenceRune_LV;
    public static int CritRune_LV;
    public static int CritDMGRune_LV;
    public static int SpeedRune_LV;
    public static int HPRune_LV;
    public static int GoldRune_LV;

    public static int bGetStellarFox;
    public static int bGetColorDash;
    public static int bGetGrab;
    public static int bGetSyndra;
    public static int bGetKarthus;

    public static int TotalKill;
    public static int TotalDead;
    public static int HighScore;
    public static int Tier;

    public static int Language;
    public static int Sound;
    public static int bCheckSkip;
    public static int JoystickLock;

    public static int BuyItemCapacity;
    public static int ShowRewardAD;

    public static int Quest_1;
    public static int Quest_2;
}
