using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the console player does: boot scene 0, then taps, keys and waits.
static class Play
{
    // A launch with the given saved prefs; returns what the game prints from then on.
    public static StringWriter Boot(params object[] prefs)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
        Engine.Reset();
        for (int i = 0; i < prefs.Length; i += 2)
        {
            PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
        }
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Scenes.Register();
        Engine.Boot();
        return output;
    }

    // Straight to the map (Never saved, first visit over), then into level n.
    public static StringWriter Level(int n, params object[] prefs)
    {
        object[] all = new object[prefs.Length + 4];
        new object[] { "Never", 1, "FIRST_MAP", 1 }.CopyTo(all, 0);
        prefs.CopyTo(all, 4);
        StringWriter output = Boot(all);
        Engine.Run(0.5f);
        Engine.Tap("Play");
        Engine.Run(0.5f);
        Engine.Tap("Level_" + n);
        Engine.Run(1);
        return output;
    }

    // Level n started with its controls shown, the tutorials passed.
    public static StringWriter Started(int n, params object[] prefs)
    {
        object[] all = new object[prefs.Length + 4];
        new object[] { "Main", 1, "TwoColors", 1 }.CopyTo(all, 0);
        prefs.CopyTo(all, 4);
        StringWriter output = Level(n, all);
        Engine.Tap("StartLevel");
        Engine.Run(2.5f);
        return output;
    }

    // Level n (one part) matched exactly and confirmed, the result counted up.
    public static StringWriter Won(int n, params object[] prefs)
    {
        StringWriter output = Started(n, prefs);
        Engine.Key(KeyCode.P);
        Engine.Key(KeyCode.KeypadEnter);
        Engine.Run(10);
        return output;
    }

    // Saved prefs with three stars on each of the levels first to last, then the others given.
    public static object[] Stars(int first, int last, params object[] more)
    {
        object[] prefs = new object[2 * (last - first + 1) + more.Length];
        for (int level = first; level <= last; level++)
        {
            prefs[2 * (level - first)] = "Stars" + level;
            prefs[2 * (level - first) + 1] = 3;
        }
        more.CopyTo(prefs, prefs.Length - more.Length);
        return prefs;
    }

    public static void Taps(params string[] names)
    {
        foreach (string name in names)
        {
            Engine.Tap(name);
        }
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
