// Boots the game the way the host does (boot object with its inspector values, saves in a temp folder per test)
// and drives it through the engine stand-in: frames, taps, typing, the screen dump.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class GameHarness : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    public static GameHarness Boot()
    {
        var game = new GameHarness();
        Engine.Init(game.SaveDir);
        var boot = new GameObject("ApplicationManager");
        boot.SetActive(false);
        var app = boot.AddComponent<ApplicationManager>();
        app.m_AppMode = AppMode.Release;
        app.UseAssetsBundle = false;
        app.m_moduleSettings = new List<string> { "ApplicationStatusModuleAdapter.m_Status=LogoStatus" };
        boot.SetActive(true);
        Engine.Frame();
        return game;
    }

    public void Wait(float seconds) { Engine.Wait(seconds); }
    public void Click(string path) { Engine.Click(path); }
    public void Type(string path, string text) { Engine.Type(path, text); }
    public string Show() { return Engine.Show(); }

    public void Dispose()
    {
        Engine.Quit();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
