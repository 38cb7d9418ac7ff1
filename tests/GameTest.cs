using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh run of the game from the start command's scenes, with its own saved
/// PlayerPrefs file; what the stand-ins print is captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter printed = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string prefs = Path.GetTempFileName();

    protected GameTest()
    {
        PlayerPrefs.FilePath = prefs;
        Console.SetOut(printed);
        // A new program run starts with fresh statics.
        GameEngine.bRestart = false;
        GameEngine.Creature = GameEngine.Player_1 = GameEngine.Player_2 = GameEngine.Enemy = null;
        UIManager.loadedObjects.Clear();
        UnityEngine.Random.rng = new System.Random(1);
    }

    /// <summary>Starts the game with these saved values ("Key=1"), and waits for the lobby.</summary>
    protected void Start(int width = 1280, int height = 720, params string[] saved)
    {
        Boot(width, height, saved);
        Game.Command("wait 3");
    }

    /// <summary>Starts the game at the loading screen.</summary>
    protected void Boot(int width = 1280, int height = 720, params string[] saved)
    {
        File.WriteAllLines(prefs, saved);
        Game.Boot(width, height);
    }

    protected void Start(params string[] saved) => Start(1280, 720, saved);

    /// <summary>From the lobby to a Solo fight, started from the solo shop.</summary>
    protected static void EnterSolo()
    {
        Tap("btn_Play");
        Tap("btn_Solo");
        Tap("btn_Start");
    }

    /// <summary>From the lobby to a PVP match, both sides ready with no items; the creature is sent off the board.</summary>
    protected static void EnterPVP()
    {
        Tap("btn_Play");
        Tap("btn_PVP");
        for (int i = 0; i < 2; i++)
        {
            Tap("Player_1_Panel/btn_Ready_Player_1");
            Tap("Player_2_Panel/btn_Ready_Player_2");
        }
        GameEngine.Creature.SetActive(false);
    }

    protected static string Tap(string path)
    {
        string screen = Game.Command("tap " + path);
        Assert.False(screen.StartsWith("no "), screen);
        return screen;
    }

    protected static string Wait(float seconds) => Game.Command("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

    protected static GameObject Find(string path) => Game.Find(path);

    protected static string Text(string path) => Find(path).GetComponent<UILabel>().text;

    protected int Saved(string key) => PlayerPrefs.GetInt(key, -1);

    /// <summary>Fails the test if a script threw: the engine stand-in prints the exception as one line and goes on.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
        Assert.DoesNotMatch(@"(?m)^\w+Exception: .* \(\w+\.\w+\)$", printed.ToString());
    }
}
