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
