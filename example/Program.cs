// The start: does Unity's part for this game and no more. It builds the loading scene and
// GameScene and the prefabs as the scene and prefab files would hold them (objects, components,
// editor values, button wiring), runs the frame loop, and turns typed lines into touches:
// "tap NAME" (NAME may be a path such as Skin_3/btn_Buy) and "wait SECONDS". After each line it
// prints what changed on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Game
{
    static Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();
    static Dictionary<UILabel, string> texts = new Dictionary<UILabel, string>();

    public static void Main(string[] args)
    {
        int w = 1280, h = 720;
        if (args.Length > 0 && args[0].Split('x') is var wh && wh.Length == 2)
        {
            w = int.Parse(wh[0]);
            h = int.Parse(wh[1]);
        }
        Console.Write(Boot(w, h));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    /// <summary>Starts the game at the loading scene, as Unity does with the first scene of the build.</summary>
    public static string Boot(int width = 1280, int height = 720)
    {
        Screen.width = width;
        Screen.height = height;
        Host.BuildScene = Scenes.Build;
        Host.prefabs.Clear();
        foreach (var go in Host.objects.ToList()) UnityEngine.Object.Destroy(go);
        shown.Clear();
        texts.Clear();
        Time.timeScale = 1;
        Host.LoadScene("LoadingScene");
        Host.Step();
        return Changes();
    }

    /// <summary>One typed line: "tap NAME" or "wait SECONDS". Returns what changed on the screen.</summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        if (words[0] == "tap" && words.Length == 2)
        {
            GameObject target = Find(words[1]);
            if (target == null) return "no " + words[1] + " on the screen\n";
            Tap(target);
        }
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s))
        {
            Host.Run(s);
        }
        else return "type: tap NAME | wait SECONDS\n";
        return Changes();
    }

    /// <summary>A touch: OnPress(true), OnPress(false) and OnClick on the object, then one frame.</summary>
    public static void Tap(GameObject target)
    {
        target.SendMessage("OnPress", true);
        target.SendMessage("OnPress", false);
        target.SendMessage("OnClick");
        Host.Step();
    }

    /// <summary>The first active object with that name whose ancestors hold the path's earlier names, in order.</summary>
    public static GameObject Find(string path) => Host.objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o, path));

    static bool Matches(GameObject go, string path)
    {
        string[] names = path.Split('/');
        if (go.name != names[^1]) return false;
        int i = names.Length - 2;
        for (Transform t = go.transform.parent; t is not null && i >= 0; t = t.parent)
            if (t.name == names[i]) i--;
        return i < 0;
    }

    /// <summary>The label's name, behind as many ancestors' names as it takes to tell it from the other shown labels.</summary>
    static string PathOf(GameObject go, Dictionary<GameObject, bool> now)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t is not null; t = t.parent)
        {
            if (!now.Keys.Any(o => now[o] && o != go && o.GetComponent<UILabel>() != null && Matches(o, path))) break;
            path = t.name + "/" + path;
        }
        return path;
    }

    static string Changes()
    {
        var output = new System.Text.StringBuilder();
        var now = Host.objects.ToDictionary(o => o, o => o.activeInHierarchy);
        bool Changed(GameObject go) => (shown.TryGetValue(go, out bool was) && was) != (now.TryGetValue(go, out bool isOn) && isOn);
        foreach (var go in shown.Keys.Union(now.Keys).ToList())
        {
            Transform parent = go.transform.parent;
            if (Changed(go) && !(parent is not null && Changed(parent.gameObject)))
                output.AppendLine((now.TryGetValue(go, out bool isOn) && isOn ? "shown: " : "hidden: ") + go.name);
        }
        shown = now;
        foreach (var label in now.Keys.Where(o => now[o]).Select(o => o.GetComponent<UILabel>()).Where(l => l != null))
        {
            if (texts.TryGetValue(label, out string old) ? old == label.text : label.text == "") continue;
            texts[label] = label.text;
            output.AppendLine(PathOf(label.gameObject, now) + ": " + label.text);
        }
        foreach (var gone in texts.Keys.Where(l => l == null).ToList()) texts.Remove(gone);
        return output.ToString();
    }
}
