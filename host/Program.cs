// Example host: does Unity's part for the game. It creates the boot object as the scene would, then reads
// commands from standard input, one a line: wait S, show, click PATH, type PATH TEXT, key K, focus off|on, quit.
// Saves go to GAME_SAVE_DIR, else to host/save/; GAME_USE_ASSETS_BUNDLE=1 builds with asset bundles (hot update on).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string save = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(AppContext.BaseDirectory, "../../../save");
        Engine.Init(save);

        // inspector values are in place before Awake, as when the scene loads
        var boot = new GameObject("ApplicationManager");
        boot.SetActive(false);
        var app = boot.AddComponent<ApplicationManager>();
        app.m_AppMode = AppMode.Release;
        app.UseAssetsBundle = Environment.GetEnvironmentVariable("GAME_USE_ASSETS_BUNDLE") == "1";
        app.m_moduleSettings = new List<string> { "ApplicationStatusModuleAdapter.m_Status=LogoStatus" };
        boot.SetActive(true);
        Engine.Frame();
        UnityRemoteConsole.RemoteConsole.Listen(URLManager.GetURL("RemoteConsole"));

        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            var parts = line.Trim().Split(' ', 3);
            try
            {
                switch (parts[0])
                {
                    case "": break;
                    case "wait": Engine.Wait(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(Engine.Show()); break;
                    case "click": Engine.Click(line.Trim().Substring(6)); break;
                    case "type": Engine.Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                    case "key": Engine.Key(parts[1]); break;
                    case "focus": Engine.Focus(parts[1] == "on"); break;
                    case "quit": Engine.Quit(); break;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Engine.Quit();
    }
}
