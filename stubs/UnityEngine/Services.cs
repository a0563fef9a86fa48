// Stand-in for the Unity engine: saved prefs, application, input, time, log, waits and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Kept in a plain text file, one "key<TAB>kind<TAB>value" a line, so a second launch remembers.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static bool dirty;

        internal static string path
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; }
        }

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] parts = line.Split('\t', 2);
                        if (parts.Length == 2)
                        {
                            values[parts[0]] = parts[1];
                        }
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key)
        {
            string value;
            return Values().TryGetValue(key, out value) && value.StartsWith("i\t") ? int.Parse(value.Substring(2)) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = "i\t" + value;
            dirty = true;
        }

        public static void SetString(string key, string value)
        {
            // Newlines become spaces here so each entry stays on one line of the file. Unity's
            // PlayerPrefs keeps the string as given.
            Values()[key] = "s\t" + value.Replace("\n", " ");
            dirty = true;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static void Save()
        {
            if (!dirty)
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values())
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(path, lines);
            dirty = false;
        }

        internal static void Forget()
        {
            values = null;
            dirty = false;
            File.Delete(path);
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static int loadedLevel
        {
            get { return Engine.loadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return Engine.SceneName(Engine.loadedLevel); }
        }

        public static void LoadLevel(int index)
        {
            Engine.pendingLoad = index;
        }

        public static void LoadLevel(string name)
        {
            Engine.pendingLoad = Engine.SceneIndex(name);
        }

        // Saves the prefs, as the player does on quitting.
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Print("quit");
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, whereas Unity's OpenURL hands it to the system to open.
            Engine.Print("open " + url);
        }
    }

    /// <summary>
    /// Holds just these keys, numbered from 0 in order. Unity's KeyCode has many more keys and
    /// gives them other values, with Escape at 27.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        R,
        P,
        Keypad1,
        Keypad2,
        Keypad3,
        KeypadPlus,
        KeypadEnter,
    }

    public static class Input
    {
        internal static KeyCode pressed;

        public static bool GetKeyDown(KeyCode key)
        {
            return key == pressed;
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return Engine.frameStep; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log: " + message);
        }

        public static void LogWarning(object message)
        {
            Engine.Print("warning: " + message);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
