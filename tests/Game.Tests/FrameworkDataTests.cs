/*
 * Exercises the framework's data side: tab-separated tables read into typed rows, config and
 * language files, JSON round trips, saved records checked against their file hashes, and a network
 * client that speaks one JSON object per line. Tests that need files call InitEngine first, which
 * writes the given texts under a fresh temp root and starts the engine against it. Frame runs one
 * application update. Pump repeats updates until a condition holds, so queued network events are
 * delivered on the test thread. Each test returns at once when Sandbox.Isolate() is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FrameWork.SDKManager;
using UnityEngine;
using Xunit;

/// <summary>
/// Declared order gives None = 0, Small = 1 and Large = 2; the JSON test relies on the number 2
/// reading back as Large.
/// </summary>
public enum FwTestKind { None, Small, Large }

/// <summary>
/// Row type for the FwTestData table; each field is filled from the column of the same name.
/// </summary>
public class FwTestDataGenerate : DataGenerateBase
{
    public string m_key;
    public int m_Count;
    public float m_Rate;
    public bool m_On;
    public FwTestKind m_Kind;
    public int[] m_Costs;
    public string[] m_Tags;

    /// <summary>
    /// Throws when the key is absent, so the two-argument overload can index the table without
    /// checking.
    /// </summary>
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("FwTestData");
        if (!data.ContainsKey(key))
            throw new Exception("FwTestDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        LoadData(data, key);
    }

    /// <summary>
    /// Blank cells come back as defaults: the row "a" in the test yields a count of 0, kind None
    /// and an empty Costs array.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        m_key = key;
        m_Count = single.GetInt("Count");
        m_Rate = single.GetFloat("Rate");
        m_On = single.GetBool("On");
        m_Kind = single.GetEnum<FwTestKind>("Kind");
        m_Costs = single.GetArray<int>("Costs");
        m_Tags = single.GetArray<string>("Tags");
    }
}

/// <summary>
/// A nested record that the JSON and save tests serialize.
/// </summary>
public class FwTestRecord
{
    public string name;
    public List<FwTestRecord> children = new List<FwTestRecord>();
    public Dictionary<string, int> counts = new Dictionary<string, int>();
    public FwTestKind kind;
    public long ticks;
    /// <summary>
    /// Left out of JSON, so a parsed copy keeps the initializer 1f whatever value was saved.
    /// </summary>
    [NotJsonSerialized]
    public float cached = 1f;
}

public class FrameworkDataTests
{
    // A resource root holding the given files, searched before the game's Assets/Resources.
    static void InitEngine(params string[] pathsAndTexts)
    {
        // The "N" format gives 32 hex digits without hyphens; a new root per call keeps tests from
        // seeing each other's files.
        string root = Path.Combine(Path.GetTempPath(), "fwdata-" + Guid.NewGuid().ToString("N"));
        // Arguments alternate relative path, then text; an odd count makes pathsAndTexts[i + 1]
        // throw IndexOutOfRangeException.
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            string path = Path.Combine(root, "Resources", pathsAndTexts[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, pathsAndTexts[i + 1]);
        }
        // Walks up from the working directory to the first folder holding Assets/Resources. At the
        // file-system root GetDirectoryName returns null and Path.Combine then throws, so tests
        // must run below the game folder.
        string game = Directory.GetCurrentDirectory();
        while (!Directory.Exists(Path.Combine(game, "Assets", "Resources")))
        {
            game = Path.GetDirectoryName(game);
        }
        Engine.Init(Path.Combine(root, "persistent"), Path.Combine(root, "Resources"), Path.Combine(game, "Assets", "Resources"));
    }

    static void Frame()
    {
        ApplicationManager.s_OnApplicationUpdate();
    }

    [Fact]
    public void TablesConfigsAndLanguageParse()
    {
        if (Sandbox.Isolate()) return;
        // The table has a header, a full row "b", a row "a" of blank cells and a trailing empty
        // line. In the language file "\\n" is a literal backslash-n, which the lookup below turns
        // into a real newline.
        InitEngine(
            "Data/FwTestData.txt", "key\tCount\tRate\tOn\tKind\tCosts\tTags\r\nb\t3\t1.5\ttrue\tLarge\t10|20|30\tx|y\r\na\t\t\tfalse\t\t\t\r\n\r\n",
            "Config/FwTestConfig.txt", "# comment\nUrl\thttp://127.0.0.1:8182\nEmpty\t\n",
            "Language/English.txt", "# fwdata\nUI/FwTest/Hello\tHello {0}\\nagain\n");

        List<FwTestDataGenerate> rows = DataGenerateManager<FwTestDataGenerate>.GetAllDataList();
        // Rows keep file order (b before a), and the trailing empty line adds no row.
        Assert.Equal(new[] { "b", "a" }, rows.ConvertAll(r => r.m_key).ToArray());
        FwTestDataGenerate b = DataGenerateManager<FwTestDataGenerate>.GetData("b");
        // GetData hands back the same instance held in the list, not a fresh copy.
        Assert.Same(rows[0], b);
        Assert.Equal(3, b.m_Count);
        Assert.Equal(1.5f, b.m_Rate);
        Assert.True(b.m_On);
        Assert.Equal(FwTestKind.Large, b.m_Kind);
        Assert.Equal(new[] { 10, 20, 30 }, b.m_Costs);
        Assert.Equal(new[] { "x", "y" }, b.m_Tags);
        FwTestDataGenerate a = DataGenerateManager<FwTestDataGenerate>.GetData("a");
        Assert.Equal(0, a.m_Count);
        Assert.Equal(FwTestKind.None, a.m_Kind);
        Assert.Empty(a.m_Costs);
        // Only row b has On set to true.
        Assert.Single(DataGenerateManager<FwTestDataGenerate>.GetAllDataListByMatch(r => r.m_On));
        Assert.False(DataGenerateManager<FwTestDataGenerate>.GetExistKey("c"));
        // A missing key throws rather than returning null; GetExistKey is the non-throwing check.
        Assert.Throws<Exception>(() => DataGenerateManager<FwTestDataGenerate>.GetData("c"));

        Assert.Equal("http://127.0.0.1:8182", ConfigManager.GetData("FwTestConfig", "Url").GetString());
        // An empty value reads as "", while a missing key below reads as null.
        Assert.Equal("", ConfigManager.GetData("FwTestConfig")["Empty"].GetString());
        Assert.Null(ConfigManager.GetData("FwTestConfig", "Missing"));
        Assert.False(ConfigManager.GetIsExistConfig("FwNoConfig"));
        // The test wrote no such property, so "3" comes from the game's own resources searched
        // after the temp root.
        Assert.Equal("3", SDKManager.GetProperties("NetworkID", "0"));
        Assert.Equal("fallback", SDKManager.GetProperties("FwNoProperty", "fallback"));

        // "{0}" is filled with "cat" and the escaped \n becomes a newline.
        Assert.Equal("Hello cat\nagain", LanguageManager.GetContentByKey("UI/FwTest/Hello", "cat"));
        Assert.True(LanguageManager.ContainsFullKeyName("UI/FwTest/Hello"));
        // Text that is not a key comes back unchanged.
        Assert.Equal("plain words", LanguageManager.TryGetContent("plain words"));
        Assert.False(LanguageManager.CurrentLanguageIsChinese());
    }

    [Fact]
    public void JsonKeepsNestedListsDictionariesAndEnumsAndSkipsMarkedMembers()
    {
        if (Sandbox.Isolate()) return;
        FwTestRecord record = new FwTestRecord { name = "root", kind = FwTestKind.Small, ticks = 638000000000000000, cached = 9f };
        record.children.Add(new FwTestRecord { name = "child", kind = FwTestKind.Large });
        record.counts["fish"] = 5;

        string json = JsonUtils.ToJson(record);
        Assert.DoesNotContain("cached", json);
        // Enums are written as their names, not numbers.
        Assert.Contains("\"kind\":\"Small\"", json);
        FwTestRecord back = JsonUtils.FromJson<FwTestRecord>(json);
        // Writing the parsed object again gives identical text, so the nested list, the dictionary
        // and the long survive unchanged.
        Assert.Equal(json, JsonUtils.ToJson(back));
        Assert.Equal(FwTestKind.Large, back.children[0].kind);
        Assert.Equal(638000000000000000, back.ticks);
        Assert.Equal(1f, back.cached);
        // Reading also accepts an enum as a number: 2 maps to Large.
        Assert.Equal(FwTestKind.Large, JsonUtils.FromJson<FwTestRecord>("{\"kind\":2}").kind);
    }

    [Fact]
    public void RecordsAreReadBackAfterARestartAndAChangedFileFailsTheCheck()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        // Records for this user are kept under Record/u1/, as the listing below shows.
        MirrorSaveManager.Instance.Init("u1");
        Dictionary<string, string> unMatched;
        // With nothing saved yet, the hash check passes.
        Assert.True(MirrorSaveManager.Instance.CheckSaveFileMD5(out unMatched));
        MirrorSaveManager.Instance.SaveRecord("PlayerInfo", "PlayerInfo", new FwTestRecord { name = "cat" }, true);
        MirrorSaveManager.Instance.SaveRecord("VisonRName", "VisonRName", 4);
        // RecordManager writes under Record/standard/ rather than the user folder.
        RecordManager.SaveRecord("LunchTime", "lunchTime", 2);
        Frame();

        // A new instance instead of Instance reads everything back from disk.
        MirrorSaveManager restarted = new MirrorSaveManager();
        restarted.Init("u1");
        Assert.Equal("cat", restarted.GetRecord<FwTestRecord>("PlayerInfo", "PlayerInfo").name);
        Assert.Equal(4, restarted.GetRecord("VisonRName", "VisonRName", 0));
        Assert.Null(restarted.GetRecord("PlayerInfo", "Missing", typeof(FwTestRecord)));
        Assert.Equal(2, RecordManager.GetIntRecord("LunchTime", "lunchTime", 0));
        Assert.True(File.Exists(Application.persistentDataPath + "/Record/standard/LunchTime"));
        // One file per record name; LunchTime is absent because RecordManager saved it under
        // standard.
        Assert.Equal(new[] { "PlayerInfo", "VisonRName" }, PathUtils.GetDirectoryFilePath(Application.persistentDataPath + "/Record/u1/").ConvertAll(Path.GetFileName).ToArray());
        Assert.True(restarted.CheckSaveFileMD5(out unMatched));

        // Changing a file outside the manager breaks its hash, and unMatched names just that file.
        File.WriteAllText(Application.persistentDataPath + "/Record/u1/VisonRName", "{\"VisonRName\":99}");
        Assert.False(restarted.CheckSaveFileMD5(out unMatched));
        Assert.Equal(new[] { "VisonRName" }, new List<string>(unMatched.Keys).ToArray());

        byte[] fromServer = System.Text.Encoding.UTF8.GetBytes("{\"VisonRName\":7}");
        // Compressing then decompressing returns the same bytes. Once written through
        // OverwriteLocalSave, the check passes again and the value reads 7.
        restarted.OverwriteLocalSave("VisonRName", ZipUtils.DecompressBytes(ZipUtils.CompressBytes(fromServer)));
        Assert.True(restarted.CheckSaveFileMD5(out unMatched));
        Assert.Equal(7, restarted.GetRecord("VisonRName", "VisonRName", 0));

        // The record is gone even after a fresh Init, so the delete reaches disk.
        restarted.DeleteRecord("PlayerInfo", true);
        restarted.Init("u1");
        Assert.Null(restarted.GetRecord<FwTestRecord>("PlayerInfo", "PlayerInfo"));
    }

    [Fact]
    public void NetClientSendsJsonLinesAndDispatchesRepliesAndStateChangesEachFrame()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        List<NetworkState> states = new List<NetworkState>();
        // Connection states arrive in order: Connected, ConnectBreak, FaildToConnect.
        InputManager.AddListener<InputNetworkConnectStatusEvent>(e => states.Add(e.m_status));
        List<int> dispatchThreads = new List<int>();
        GameRewardDataChange2Client rewards = null;
        // Records the dispatch thread so the test can show replies are delivered on the thread
        // that runs Frame.
        GlobalEvent.AddTypeEvent<GameRewardDataChange2Client>((e, args) => { rewards = e; dispatchThreads.Add(Thread.CurrentThread.ManagedThreadId); });
        int awards = 0;
        GlobalEvent.AddTypeEvent<GetFirstBuyAward2Client>((e, args) => awards++);
        List<object> errors = new List<object>();
        // A reply with a non-zero code is also raised as ErrorCodeMessage, with the message object
        // as first argument.
        GlobalEvent.AddEvent("ErrorCodeMessage", args => errors.Add(args[0]));

        // Port 0 lets the OS choose a free port; LocalEndpoint reports the one chosen.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        NetClientManager.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
        TcpClient connection = server.AcceptTcpClient();
        StreamReader reader = new StreamReader(connection.GetStream());
        // AutoFlush sends each WriteLine immediately, so the client sees replies without waiting
        // for a buffer to fill.
        StreamWriter writer = new StreamWriter(connection.GetStream()) { AutoFlush = true };
        // The state change only reaches listeners through an update, hence Pump.
        Pump(() => states.Count == 1);
        Assert.Equal(NetworkState.Connected, states[0]);
        Assert.True(NetClientManager.IsConnect);

        NetClientManager.SendMessage(new GetFirstBuyAward2Server("firstBuyAward"));
        // Wire format is one line per message: "type" holds the class name and "data" holds its
        // fields.
        Assert.Equal("{\"type\":\"GetFirstBuyAward2Server\",\"data\":{\"awardID\":\"firstBuyAward\"}}", reader.ReadLine());

        // Three replies: a reward, an award with code 20001 and an award with code 0. Both awards
        // reach the type listener, but only the 20001 one reaches errors.
        writer.WriteLine("{\"type\":\"GameRewardDataChange2Client\",\"data\":{\"rewardDatas\":[{\"rewardType\":\"GiveDiamond\",\"key\":\"\",\"reason\":\"mail\",\"number\":30}]}}");
        writer.WriteLine("{\"type\":\"GetFirstBuyAward2Client\",\"data\":{\"code\":20001}}");
        writer.WriteLine("{\"type\":\"GetFirstBuyAward2Client\",\"data\":{\"code\":0}}");
        Pump(() => awards == 2);
        Assert.Equal(30, rewards.rewardDatas[0].number);
        Assert.Equal(new[] { Thread.CurrentThread.ManagedThreadId }, dispatchThreads.ToArray());
        Assert.Single(errors);
        Assert.Equal(20001, ((CodeMessageBase)errors[0]).code);

        // Closing the server end shows up as ConnectBreak.
        connection.Close();
        Pump(() => states.Count == 2);
        Assert.Equal(NetworkState.ConnectBreak, states[1]);
        Assert.False(NetClientManager.IsConnect);

        // With the listener stopped, nothing accepts on that port, so the next connect reports
        // FaildToConnect.
        server.Stop();
        NetClientManager.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
        Pump(() => states.Count == 3);
        Assert.Equal(NetworkState.FaildToConnect, states[2]);
    }

    /// <summary>
    /// Polls for up to ten seconds, sleeping 10 ms then running one update each round. The final
    /// assert fails the test on timeout instead of letting it hang.
    /// </summary>
    static void Pump(Func<bool> done)
    {
        DateTime until = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < until)
        {
            Thread.Sleep(10);
            Frame();
        }
        Assert.True(done());
    }
}
