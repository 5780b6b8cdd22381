/*
 * Tests that boot the game through GameHarness, usually against a local GameServer, and check its
 * tools: a remote console reached over TCP, event reports reaching the SDK log and the server,
 * real time taken from an HTTP Date header with a local-clock fallback, table text conversion, and
 * ScienceNum arithmetic. Every test first calls Sandbox.Isolate() and ends at once when it returns
 * true. The console tests pick a free port, rewrite the config in the harness's overlay directory
 * to use it, then talk to the game through Remote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityRemoteConsole;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void RemoteConsoleCommandsChangeTheGame()
    {
        if (Sandbox.Isolate()) return;
        // The port is chosen before Boot so the boot callback can write it into URLConfig.txt,
        // replacing the default 8184.
        int port = FreePort();
        using (var game = GameHarness.Boot(new GameServer(), dir => SetRemoteConsolePort(dir, port)))
        {
            RemoteConsole.Listen(URLManager.GetURL("RemoteConsole"));
            game.Login();
            // An accepted command answers exactly "ok". Its effect then shows in the rendered UI
            // text, and TimeScale 2 sets Unity's Time.timeScale.
            Assert.Equal("ok", Remote(game, port, "改变文明值 25"));
            Assert.Contains("txt_Civilization text=\"25\"", game.Show());
            Assert.Equal("ok", Remote(game, port, "TimeScale 2"));
            Assert.Equal(2f, Time.timeScale);
        }
    }

    [Fact]
    public void UnknownCommandOrBadParameterIsRefusedAndChangesNothing()
    {
        if (Sandbox.Isolate()) return;
        int port = FreePort();
        using (var game = GameHarness.Boot(new GameServer(), dir => SetRemoteConsolePort(dir, port)))
        {
            RemoteConsole.Listen(URLManager.GetURL("RemoteConsole"));
            game.Login();
            // An unknown command is refused with its name echoed back. A non-numeric argument and
            // a missing argument each only need an "error: " prefix. The civilization text still
            // reading 0 shows that none of the three changed anything.
            Assert.Equal("error: unknown command: 添加文明值", Remote(game, port, "添加文明值 25"));
            Assert.StartsWith("error: ", Remote(game, port, "改变文明值 many"));
            Assert.StartsWith("error: ", Remote(game, port, "改变文明值"));
            Assert.Contains("txt_Civilization text=\"0\"", game.Show());
        }
    }

    [Fact]
    public void ResearchReportIsShownAndKeptAndEventsReachTheSdkLogAndTheServer()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            // After 1.5 s with no research done there is no new-report image. Levelling one
            // science item makes it appear.
            game.Wait(1.5f);
            Assert.DoesNotContain("Img_newReport", game.Show());
            // The dictionary's values are copied into a list so that the first group and its first
            // item can be picked by index.
            var tree = new List<List<DevelopTreeItemLevelUpData2>>(DevelopTreeManager2.GetDevelopTreeItemByType(DevelopTreeType.Science).Values);
            DevelopTreeManager2.LevelUp(tree[0][0], false);
            game.Wait(1.5f);
            Assert.Contains("Img_newReport", game.Show());

            // the player state is reported every 20 s: to the SDK log, and to the server, which confirms it
            game.Wait(25f);
            Assert.Contains(PlatformSDK.s_loggedEvents, e => e.StartsWith("Game_PlayerData {"));
            game.Server.Do(() => Assert.Contains(game.Server.Reports, r => r.eventName == "Game_PlayerData" && r.paramDatas["era"] == "Ancient"));

            // After Quit, the first stored develop report carries the researched item's key, so
            // the report is kept in the player's info and not only shown.
            Engine.Quit();
            Assert.Equal(tree[0][0].Key, PlayerInfoManager.Instance.PlayerInfo.developReportInfos[0].Key);
        }
    }

    [Fact]
    public void EventsReportedBeforeTheConnectionReachTheServerOnceConnected()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            // The event is reported before Login. The test passes only if it is held and sent once
            // the connection exists.
            ReportController.ReportEvent("Offline", new Dictionary<string, string> { { "k", "v" } });
            game.Login();
            // The server's report list is only read inside Server.Do. The poll repeats, running
            // frames, until an "Offline" report is there.
            game.WaitUntil(() => { bool sent = false; game.Server.Do(() => sent = game.Server.Reports.Exists(r => r.eventName == "Offline")); return sent; });
            // The SDK log line is the event name, a space, then the parameters as JSON.
            Assert.Contains(PlatformSDK.s_loggedEvents, e => e == "Offline {\"k\":\"v\"}");
        }
    }

    [Fact]
    public void RealTimeComesFromTheServersDateHeaderAndFastTimeIsReported()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            DateTime utc;
            // Frames run until a real UTC time has been taken from the server. The test then
            // expects GetNowRealTime to be within 10 s of UTC plus 8 hours.
            game.WaitUntil(() => Player.timeManager.TryGetRealUTCTime(out utc));
            Assert.InRange((Player.GetNowRealTime() - DateTime.UtcNow.AddHours(8)).TotalSeconds, -10, 10);

            // game time runs far ahead of the server's clock here, as under a speed cheat
            game.Wait(70f);
            // After 70 s of game time, the server must hold an AntiCheat_TimeScaleChange report
            // whose DifferenceTime parses above 10.
            game.Server.Do(() => Assert.Contains(game.Server.Reports, r => r.eventName == FrameworkReportEvent.AntiCheat_TimeScaleChange
                && double.Parse(r.paramDatas["DifferenceTime"]) > 10));
        }
    }

    [Fact]
    public void WithoutADateHeaderTheLocalClockIsUsed()
    {
        if (Sandbox.Isolate()) return;
        // Port 0 lets the OS pick a free loopback port. This raw TCP listener answers as an HTTP
        // server whose replies have no Date header.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int answered = 0;
        new Thread(() =>
        {
            try
            {
                // Connections are handled one at a time. Up to 4096 request bytes are read without
                // parsing, then an empty 200 reply is written. Stopping the listener makes
                // AcceptTcpClient throw a SocketException, which ends the loop. The thread is a
                // background thread, so it cannot keep the process alive.
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[4096], 0, 4096);
                        byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(reply, 0, reply.Length);
                    }
                    Interlocked.Increment(ref answered);
                }
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
        using (var game = GameHarness.Boot())
        {
            // The time manager is replaced with one whose only parser points at the local
            // listener.
            Player.timeManager = RealTimeManager.Create(5, new RealTimeParseBase[] { new RealTimeHttpHeadParser("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/") });
            // Waiting for at least two answers means more than one request got a reply without a
            // date. Only then is the fallback checked: no real UTC time, and GetNowRealTime within
            // 5 s of the local clock.
            game.WaitUntil(() => answered >= 2);
            DateTime utc;
            Assert.False(Player.timeManager.TryGetRealUTCTime(out utc));
            Assert.InRange((Player.GetNowRealTime() - DateTime.Now).TotalSeconds, -5, 5);
        }
        listener.Stop();
    }

    [Fact]
    public void TableTypesConvertTableTextToValuesAndBack()
    {
        if (Sandbox.Isolate()) return;
        var types = TableTypeSupportController.Instance;
        // Vector2 text is read with parentheses and Vector3 text without them. Arrays split on
        // '|', and enums read by name. Empty text gives 0 for int and an empty array for string[].
        Assert.Equal(true, types.TableStringData2Value(typeof(bool), "true"));
        Assert.Equal(42, types.TableStringData2Value(typeof(int), "42"));
        Assert.Equal(1.5f, types.TableStringData2Value(typeof(float), "1.5"));
        Assert.Equal("cat", types.TableStringData2Value(typeof(string), "cat"));
        Assert.Equal(new Vector2(1.5f, 2f), types.TableStringData2Value(typeof(Vector2), "(1.5,2)"));
        Assert.Equal(new Vector3(1f, 2.5f, 0f), types.TableStringData2Value(typeof(Vector3), "1,2.5,0"));
        Assert.Equal(new[] { 1, 2, 3 }, types.TableStringData2Value(typeof(int[]), "1|2|3"));
        Assert.Equal(Era.Renaissance, types.TableStringData2Value(typeof(Era), "Renaissance"));
        Assert.Equal(0, types.TableStringData2Value(typeof(int), ""));
        Assert.Equal(new string[0], types.TableStringData2Value(typeof(string[]), ""));

        // The reverse direction writes bool as "True" and Vector3 in Unity's "(x, y, z)" form with
        // one decimal. That form parses back to the same vector.
        Assert.Equal("True", types.ObjectValue2TableString(true));
        Assert.Equal("1.5", types.ObjectValue2TableString(1.5f));
        Assert.Equal("(1.5, 2.0, 0.0)", types.ObjectValue2TableString(new Vector3(1.5f, 2f, 0f)));
        Assert.Equal(new Vector3(1.5f, 2f, 0f), types.TableStringData2Value(typeof(Vector3), "(1.5, 2.0, 0.0)"));
        Assert.Equal("a|b", types.ObjectValue2TableString(new[] { "a", "b" }));
        Assert.Equal("Renaissance", types.ObjectValue2TableString(Era.Renaissance));

        // A type is looked up by its name together with its category: none, "Array" or "enum".
        // GetTypeData writes the category for int[] as "array".
        Assert.Equal(typeof(Vector2), types.GetTableType(new TableTypeData("Vector2", null, "")));
        Assert.Equal(typeof(float[]), types.GetTableType(new TableTypeData("float[]", "Array", "")));
        Assert.Equal(typeof(Era), types.GetTableType(new TableTypeData("Era", "enum", "")));
        TableTypeData arrayType = types.GetTypeData(typeof(int[]), "levels");
        Assert.Equal("int[] array levels", arrayType.dataType + " " + arrayType.typeCategory + " " + arrayType.tag);
    }

    [Fact]
    public void UnsupportedTableTypesGiveNothing()
    {
        if (Sandbox.Isolate()) return;
        var types = TableTypeSupportController.Instance;
        // Unsupported names and mismatched categories give null. An unsupported type's value is
        // also null, but bad text for a supported type throws FormatException.
        Assert.Null(types.GetTableType(new TableTypeData("double", null, "")));
        Assert.Null(types.GetTableType(new TableTypeData("int", "enum", "")));
        Assert.False(types.IsSupportType(typeof(double)));
        Assert.Null(types.TableStringData2Value(typeof(long), "5"));
        Assert.Throws<FormatException>(() => types.TableStringData2Value(typeof(int), "five"));
    }

    [Fact]
    public void ScienceNumCarriesBorrowsAndKeepsTheSign()
    {
        if (Sandbox.Isolate()) return;
        // Results print as plain digits up to 99999; 100000 prints as 1.000E5, with four
        // significant digits. 999 × 999 prints as 9.980E5 yet equals 998001, so the display rounds
        // while comparison keeps the full value.
        Assert.Equal("1000", (new ScienceNum(999) + new ScienceNum(1)).ToString());
        Assert.Equal("1.000E5", (new ScienceNum(99999) + new ScienceNum(1)).ToString());
        Assert.Equal("99", (new ScienceNum(100) - new ScienceNum(1)).ToString());
        Assert.Equal("-2", (new ScienceNum(3) - new ScienceNum(5)).ToString());
        Assert.Equal("7", (new ScienceNum(-5) + new ScienceNum(12)).ToString());
        Assert.Equal("-17", (new ScienceNum(-5) - new ScienceNum(12)).ToString());
        Assert.Equal("9.980E5", (new ScienceNum(999) * new ScienceNum(999)).ToString());
        Assert.True(new ScienceNum(999) * new ScienceNum(999) == new ScienceNum(998001));
        // Ordering holds across signs: -10 < -9 and -1 < 1.
        Assert.True(new ScienceNum(-10) < new ScienceNum(-9));
        Assert.True(new ScienceNum(-1) < new ScienceNum(1));
        Assert.True(new ScienceNum("-1.5E6") == new ScienceNum(-1500000));
        // A float factor can flip the sign: 120 × -2 gives -240. Dividing 900 by 3f is expected to
        // print 299.
        Assert.Equal("60", (new ScienceNum(120) * 0.5f).ToString());
        Assert.Equal("-240", (new ScienceNum(120) * -2f).ToString());
        Assert.Equal("299", (new ScienceNum(900) / 3f).ToString());
        Assert.Equal(49.2f, new ScienceNum(12345) / new ScienceNum(250), 3);
    }

    [Fact]
    public void ScienceNumTakesDefaultAndZeroValuesAsZeroAndEqualValuesAlike()
    {
        if (Sandbox.Isolate()) return;
        // a default value (null list) is zero: a sum takes the operand's sign and keeps its own digits
        ScienceNum sum = default;
        ScienceNum five = new ScienceNum(5);
        sum.Add(five);
        // Changing five after the Add leaves sum at "5", so sum did not take five's digits by
        // reference.
        five.Add(new ScienceNum(1));
        Assert.Equal("5", sum.ToString());
        // A default value orders above -3, equals 0, and stays zero when multiplied.
        Assert.True(default(ScienceNum) > new ScienceNum(-3));
        Assert.True(default(ScienceNum) == new ScienceNum(0));
        ScienceNum product = default;
        product.Multiply(2f);
        Assert.True(product == new ScienceNum(0));

        // zero from a negative value is still zero; a mantissa below one or zero keeps no high zeros
        Assert.True(new ScienceNum(-5) * 0f == new ScienceNum(0));
        Assert.True(new ScienceNum("0.5E3") < new ScienceNum(999));
        Assert.True(new ScienceNum("0.0E6") == new ScienceNum(0));

        // equal values built apart hash alike
        Assert.Contains(new ScienceNum("1.5E6"), new HashSet<ScienceNum> { new ScienceNum(1500000) });

        // the class's own text reads the same where the culture's decimal mark is a comma
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.True(new ScienceNum("1.234E5") == new ScienceNum(123400));
        }
        finally
        {
            // The culture is restored in finally, so a failed assertion does not leave later code
            // running under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }

    static int FreePort()
    {
        // Stopping the probe releases the OS-chosen port so that the game's console can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void SetRemoteConsolePort(string overlay, int port)
    {
        // Every ":8184" in the overlay's URL config is replaced, not only the first.
        string config = Path.Combine(overlay, "Config", "URLConfig.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace(":8184", ":" + port));
    }

    // sends one line to the remote console and runs frames until it answers
    static string Remote(GameHarness game, int port, string line)
    {
        using (var client = new TcpClient("127.0.0.1", port))
        {
            // AutoFlush sends the line as soon as WriteLine runs. The reply is read
            // asynchronously, so frames keep running while waiting, and Result no longer blocks
            // once it has completed.
            new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLine(line);
            var reply = new StreamReader(client.GetStream()).ReadLineAsync();
            game.WaitUntil(() => reply.IsCompleted);
            return reply.Result;
        }
    }
}
