// Boots the game the way the host does (boot object with its inspector values, saves in a temp folder per test)
// and drives it through the engine stand-in: frames, taps, typing, the screen dump. With a stand-in server it
// starts that server in the test process on free ports and points the game at it through an overlay resource
// root (URLConfig, SelectNetworkData), and Login logs in as a player does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public sealed class GameHarness : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    /// <summary>Resource root searched before Assets/Resources (files a test adds there replace the game's).</summary>
    public string OverlayDir { get { return Path.Combine(SaveDir, "overlay"); } }
    public GameServer Server;

    /// <summary>
    /// Starts the game; with server, starts it first on free ports. overlay may add or change files in
    /// OverlayDir before the game starts; useAssetsBundle is the boot object's inspector value.
    /// </summary>
    public static GameHarness Boot(GameServer server = null, Action<string> overlay = null, bool useAssetsBundle = false)
    {
        var game = new GameHarness();
        string resources = FindResources();
        Directory.CreateDirectory(Path.Combine(game.OverlayDir, "Config"));
        Directory.CreateDirectory(Path.Combine(game.OverlayDir, "Data"));
        if (server != null)
        {
            game.Server = server;
            server.TcpPort = 0;
            server.HttpPort = 0;
            server.Start();
            // the game's own settings, with the stand-in server's ports for the defaults 8182 (HTTP) and 8183 (TCP)
            File.WriteAllText(Path.Combine(game.OverlayDir, "Config", "URLConfig.txt"),
                File.ReadAllText(Path.Combine(resources, "Config", "URLConfig.txt")).Replace(":8182", ":" + server.HttpPort));
            File.WriteAllText(Path.Combine(game.OverlayDir, "Data", "SelectNetworkData.txt"),
                File.ReadAllText(Path.Combine(resources, "Data", "SelectNetworkData.txt")).Replace("\t8183\t", "\t" + server.TcpPort + "\t"));
        }
        if (overlay != null) overlay(game.OverlayDir);
        Engine.Init(game.SaveDir, game.OverlayDir, resources);
        var boot = new GameObject("ApplicationManager");
        boot.SetActive(false);
        var app = boot.AddComponent<ApplicationManager>();
        app.m_AppMode = AppMode.Release;
        app.UseAssetsBundle = useAssetsBundle;
        app.m_moduleSettings = new List<string> { "ApplicationStatusModuleAdapter.m_Status=LogoStatus" };
        boot.SetActive(true);
        Engine.Frame();
        return game;
    }

    static string FindResources()
    {
        var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, "Assets", "Resources");
    }

    public void Wait(float seconds) { Engine.Wait(seconds); }
    public void Click(string path) { Engine.Click(path); }
    public void Type(string path, string text) { Engine.Type(path, text); }
    public string Show() { return Engine.Show(); }

    /// <summary>
    /// Runs frames until done is true (network replies come in between frames); fails after seconds of real time.
    /// </summary>
    public void WaitUntil(Func<bool> done, float seconds = 30f)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("still waiting after " + seconds + " s; the screen:\n" + Show());
            Engine.Frame();
        }
    }

    /// <summary>
    /// Logs in as a player does: the account login item, key and password, the login button; returns once
    /// the main screen's status has started.
    /// </summary>
    public void Login(string account = "player", string password = "secret")
    {
        WaitUntil(() => Show().Contains("Buttons/LoginItem/Btn "));
        Click("LoginWindow/Buttons/LoginItem/Btn");
        Type("LoginWindow/AccountPanel/InputField_Key", account);
        Type("LoginWindow/AccountPanel/InputField_Password", password);
        Click("LoginWindow/AccountPanel/Btn_Login");
        WaitUntil(() => ApplicationStatusManager.s_currentAppStatus is MainMenuStatus);
    }

    public void Dispose()
    {
        Engine.Quit();
        if (Server != null) Server.Stop();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
