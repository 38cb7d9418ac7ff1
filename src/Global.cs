using UnityEngine;

/// <summary>
/// Created by the loading scene and kept across scene loads. Loads the saved PlayerData, the string
/// table for PlayerData.Language and the shared sounds, and holds the ad and game services.
/// </summary>
public class Global : MonoBehaviour
{
    /// <summary>
    /// Strings[3][n] is the interface text; it is the only sheet the game reads.
    /// </summary>
    public static string[][] Strings = new string[4][];

    public static int[] SkinPrice = { 0, 500, 700, 900, 1100, 1300, 1500, 1800, 2100, 2400, 2700, 3000, 3500 };
    public static float GoldRune_Increase = 0.05f;

    public static AudioSource soundAudio;
    public static AudioClip StattikSound;
    public static AudioClip GetCoinSound;
    public static AudioClip StageSound;
    public static AudioClip LobbySound;

    public static AdService AD = new AdService();
    public static GameService GPS = new GameService();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        soundAudio = GetComponent<AudioSource>();

        LoadPlayerData();
        LoadStrings();

        StattikSound = Resources.Load("Sounds/Stattik", typeof(AudioClip)) as AudioClip;
        GetCoinSound = Resources.Load("Sounds/GetCoin", typeof(AudioClip)) as AudioClip;
        StageSound = Resources.Load("Sounds/Stage", typeof(AudioClip)) as AudioClip;
        LobbySound = Resources.Load("Sounds/Lobby", typeof(AudioClip)) as AudioClip;
    }

    void LoadPlayerData()
    {
        PlayerData.Gold = PlayerPrefs.GetInt("Gold", 0);
        PlayerData.selectedSkin = PlayerPrefs.GetInt("SelectedSkin", 0);

        // Skin 0 is owned from the start.
        PlayerData.Skin = new int[SkinPrice.Length];
        for (int i = 0; i < PlayerData.Skin.Length; i++)
        {
            PlayerData.Skin[i] = PlayerPrefs.GetInt("Skin" + i, i == 0 ? 1 : 0);
        }

        PlayerData.Tier = PlayerPrefs.GetInt("Tier", 0);
        PlayerData.TearStack = PlayerPrefs.GetInt("TearStack", 0);
        PlayerData.HighScore = PlayerPrefs.GetInt("HighScore", 0);
        PlayerData.TotalKill = PlayerPrefs.GetInt("TotalKill", 0);
        PlayerData.TotalDead = PlayerPrefs.GetInt("TotalDead", 0);
        PlayerData.Language = PlayerPrefs.GetInt("Language", 0);
        PlayerData.Sound = PlayerPrefs.GetInt("Sound", 0);
        PlayerData.bCheckSkip = PlayerPrefs.GetInt("bCheckSkip", 0);
        PlayerData.Quest_1 = PlayerPrefs.GetInt("Quest_1", 0);
        PlayerData.Quest_2 = PlayerPrefs.GetInt("Quest_2", 0);
        PlayerData.ShowRewardAD = PlayerPrefs.GetInt("ShowRewardAD", 0);
        PlayerData.GoldRune_LV = PlayerPrefs.GetInt("GoldRune_LV", 0);
    }

    /// <summary>
    /// Each line of Resources/Strings is "index, Korean, English", separated by tabs. Language 0
    /// takes the Korean column and 1 the English one.
    /// </summary>
    void LoadStrings()
    {
        string[] lines = (Resources.Load("Strings", typeof(TextAsset)) as TextAsset).text.Split('\n');

        Strings[3] = new string[200];
        for (int i = 0; i < lines.Length; i++)
        {
            string[] cells = lines[i].TrimEnd('\r').Split('\t');
            if (cells.Length < 3)
                continue;

            Strings[3][int.Parse(cells[0])] = cells[1 + PlayerData.Language].Replace("\\n", "\n");
        }
    }
}
