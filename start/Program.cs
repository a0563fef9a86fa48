// The console player: boots the game and feeds it taps, keys and waits from standard input, one
// command a line, printing what the screen would show on "look".
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Boot();
        string line;
        // Runs until standard input ends or the engine's quit flag is set, and the flag is checked
        // again before each new line is read.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Splitting into at most two words keeps the rest of the line whole, so "tap Play
            // Button" hands "Play Button" to Engine.Tap.
            string[] words = line.Trim().Split(' ', 2);
            if (words[0].Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            KeyCode key;
            float seconds;
            switch (words[0])
            {
                case "tap":
                    Engine.Tap(words.Length > 1 ? words[1] : "");
                    break;
                case "key":
                    // Enum.TryParse matches names case-sensitively and also accepts numbers, so a
                    // key name must match a KeyCode member exactly or the list is printed.
                    if (words.Length > 1 && Enum.TryParse(words[1], out key))
                    {
                        Engine.Key(key);
                    }
                    else
                    {
                        Console.WriteLine("keys: " + string.Join(" ", Enum.GetNames(typeof(KeyCode))));
                    }
                    break;
                case "wait":
                    // Invariant culture reads "0.5" the same in every locale; a missing or
                    // unreadable number makes the command do nothing.
                    if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Engine.Run(seconds);
                    }
                    break;
                case "look":
                    Console.Write(Engine.Look());
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: tap NAME, key KEYCODE, wait SECONDS, look, quit");
                    break;
            }
        }
        // Prefs are saved only here, once the loop ends on quit or end of input.
        PlayerPrefs.Save();
    }
}
