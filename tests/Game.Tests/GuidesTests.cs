using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class GuidesTests
{
    /// <summary>
    /// Lock image of the first building item; tapping it is the target of the "Tap Build" step,
    /// after which the Cave appears as the second building item.
    /// </summary>
    const string c_caveLock = "BuildingWindow/Root/Scroll View/Content/BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";
    /// <summary>
    /// Config keys of the opening guides; with all of them passed, a login lands in play with no
    /// GuideWindow, which the rare-metals test checks before it starts.
    /// </summary>
    static readonly string[] s_firstGuides = { "0", "10", "11", "14", "20" };

    /// <summary>
    /// The server holds a guide record (as the game uploads it) with these guides passed.
    /// </summary>
    static GameServer ServerWithPassedGuides(params string[] passed)
    {
        // The account's name and password are GameHarness.Login's defaults, so these tests can log
        // in with no arguments.
        var server = new GameServer();
        PassGuides(server.AddAccount("player", "secret"), passed);
        return server;
    }

    /// <summary>
    /// Public because LoginTests also stores guide records with it.
    /// </summary>
    public static void PassGuides(Account cat, params string[] passed)
    {
        var record = new NetGuideData();
        record.GuidePassData.AddRange(passed);
        // The record is wrapped under the key "RecordePassGuideKeys" and turned into JSON.
        string file = JsonUtils.ToJson(new Dictionary<string, NetGuideData>() { { "RecordePassGuideKeys", record } });
        // Encoded as LoginTests decodes a save, in reverse: UTF-8 bytes, compressed, base64, then
        // "$" appended.
        cat.saves["GuideRecord"] = Convert.ToBase64String(ZipUtils.CompressBytes(Encoding.UTF8.GetBytes(file))) + "$";
        // Gives the account a save version, as the server-save test in LoginTests does with 5, so
        // that the login check takes this record.
        cat.saveVersion = 1;
    }

    /// <summary>
    /// Logs in as a new player and gives the name the naming window asks for.
    /// </summary>
    static void LoginAndName(GameHarness game)
    {
        // Login returns once MainMenuStatus has started, but a new player still has the naming
        // window open, and the guides wait behind it.
        game.Login();
        game.WaitUntil(() => game.Show().Contains("ChangeNameWindow"));
        game.Type("ChangeNameWindow/Bg/InputField_Name", "Tom");
        game.Click("ChangeNameWindow/Bg/Btn_OK");
    }

    [Fact]
    public void ANewPlayerMeetsTheFirstGuideAndTapsItToItsEnd()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            // A fresh server has no guide record, so this player sees every guide from the first.
            game.Login();
            game.Wait(1);
            // One second after login the naming window is up and the guides have not started; they
            // start only once the name is given.
            Assert.False(GuideSyetem.Instance.IsStart);
            game.Type("ChangeNameWindow/Bg/InputField_Name", "Tom");
            game.Click("ChangeNameWindow/Bg/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("Tips/Text_Tips text=\"Welcome, chief!"));
            Assert.True(GuideSyetem.Instance.IsStart);
            Assert.Contains("TalkArrow", game.Show());
            // the mask takes no tap where the step has no arrow, and nothing off the guide passes
            game.Click("GuideWindow/Mask");
            game.WaitUntil(() => game.Show().Contains("Tap Build to put up your first building"));
            // These two taps miss the step's target: one is on a button off the guide, and one is
            // on the mask of a step without an arrow.
            game.Click("MainWindow/Btn_Develop");
            game.Click("GuideWindow/Mask");
            game.Wait(0.5f);
            Assert.Contains("Tap Build to put up your first building", game.Show());
            Assert.DoesNotContain("DevelopTree2Window", game.Show());

            // Tapping the step's target passes the guide whose start key is "BuildingCreate".
            game.Click(c_caveLock);
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("BuildingCreate"));
            game.WaitUntil(() => game.Show().Contains("BuildingItem[1]/InfoBG/BuildInfoItem/InfoBg/txt_Name text=\"Cave\""));
            // The local save is found under SaveDir/Record/<user ID>/GuideRecord; the record lists
            // only config key "0", so that guide is the one just passed.
            string record = File.ReadAllText(Path.Combine(game.SaveDir, "Record", Player.userData.ID, "GuideRecord"));
            Assert.Contains("\"GuidePassData\":[\"0\"]", record);
            // the next of the first guides follows at once on the same window
            Assert.Contains("the population grow faster", game.Show());
        }
    }

    [Fact]
    public void AGuidePassedBeforeARestartIsNotShownAgain()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides("0")))
        {
            // Guide "0" is already passed, so after naming, the population guide is the first one
            // shown.
            LoginAndName(game);
            game.WaitUntil(() => game.Show().Contains("the population grow faster"));
            Assert.DoesNotContain("Welcome, chief!", game.Show());
            // The guide on screen is not passed until it is tapped through.
            Assert.False(GuideSyetem.Instance.IsPassGuideByStartKey("PopuAddSpeedEvent"));
        }
    }

    [Fact]
    public void SkipEndsAllGuidesAndSendsTheRecord()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            LoginAndName(game);
            game.WaitUntil(() => game.Show().Contains("GuideWindow"));
            // Skip stops the running guide at once; IsStart is already false on the next line,
            // with no frame in between.
            game.Click("GuideWindow/Btn_Skip");
            Assert.False(GuideSyetem.Instance.IsStart);
            // Every config row marked as a start point must now count as passed; the row key is
            // the failure message, so a failure names the row.
            foreach (GuideDataGenerate row in DataGenerateManager<GuideDataGenerate>.GetAllData().Values)
            {
                Assert.True(!row.m_StartPoint || GuideSyetem.Instance.IsPassGuideByConfigKey(row.m_key), row.m_key);
            }
            Account cat = game.Server.Accounts["player"];
            bool uploaded = false;
            // The check runs inside game.Server.Do, and the flag carries its answer out to
            // WaitUntil.
            game.WaitUntil(() => { game.Server.Do(() => uploaded = cat.saves.ContainsKey("GuideRecord")); return uploaded; });
            // Three seconds later the guide window has still not come back.
            game.Wait(3);
            Assert.DoesNotContain("GuideWindow", game.Show());
        }
    }

    [Fact]
    public void ATriggerGuideWaitsUntilItsWindowIsOnTop()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides(s_firstGuides)))
        {
            game.Login();
            game.Wait(1);
            Assert.DoesNotContain("GuideWindow", game.Show());
            // More rare metals queue the "RareMetal" guide, but it does not start while its window
            // is not the top one.
            PlayerInfoManager.Instance.ChangeRareMetals(1);
            game.Wait(1);
            Assert.False(GuideSyetem.Instance.IsStart);
            game.Click("MainWindow/Btn_Develop");
            game.WaitUntil(() => game.Show().Contains("You found rare metals!"));
            // While the guide shows, the develop window heads the dump.
            Assert.StartsWith("DevelopTree2Window", game.Show());
            game.Click("GuideWindow/Mask");
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("RareMetal"));
            Assert.DoesNotContain("GuideWindow", game.Show());
        }
    }

    [Fact]
    public void AnEventGuideLiftsWhatGameplaySendsUntilItIsTapped()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides(s_firstGuides)))
        {
            game.Login();
            // The dump writes paths without the window's name, so dropping the 15 characters of
            // "BuildingWindow/" gives the text to look for.
            game.WaitUntil(() => game.Show().Contains(c_caveLock.Substring(15)));
            game.Click(c_caveLock);
            FlotageItem flyer = null;
            // The flyer is spawned after the unlock, so it is polled for each frame until a
            // FlotageItem with that name is found.
            game.WaitUntil(() => (flyer = Array.Find(UIManager.GetUI("BuildingWindow").GetComponentsInChildren<FlotageItem>(), f => f.name == "FlotageItem_pterosaur")) != null);
            int layer = flyer.gameObject.layer;
            // the flyer reaches the middle of the screen
            flyer.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            game.WaitUntil(() => game.Show().Contains("Something is flying by!"));
            // While the guide runs, the flyer is moved to the Guide3D layer and a guide camera
            // exists for it.
            Assert.Equal(LayerMask.NameToLayer("Guide3D"), flyer.gameObject.layer);
            Assert.NotNull(GameObject.Find("[Guide3DCamera]"));

            // Tapping the flyer's own button, and not the mask, ends this guide; both the layer
            // change and the camera go with it.
            game.Click("BuildingWindow/Root/Scroll View/Content/BuildingItem[1]/SkyItem/FlotageRoot_Sky/FlotageItem_pterosaur/Btn_Click");
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("FlyObject"));
            Assert.Null(GameObject.Find("[Guide3DCamera]"));
            Assert.DoesNotContain("GuideWindow", game.Show());
            // a passed event guide is not queued again
            GlobalEvent.DispatchTypeEvent(new EventGuideData("FlyObject", null, null, new List<GameObject>() { UIManager.GetUI("BuildingWindow").gameObject }));
            game.Wait(0.5f);
            // The event is dropped: nothing is queued and no guide starts.
            Assert.Equal(0, GuideSyetem.Instance.guideQueue.Count);
            Assert.False(GuideSyetem.Instance.IsStart);
        }
    }

    [Fact]
    public void AnEventGuideQueuedBehindAnotherStartsWhenItCloses()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides("0")))
        {
            var finished = new List<string>();
            // OnAGuideFinish passes the config key of each guide that ends.
            GuideSyetem.OnAGuideFinish += key => finished.Add(key);
            LoginAndName(game);
            game.WaitUntil(() => game.Show().Contains("the population grow faster"));
            var flyer = new GameObject("flyer");
            // The population guide (config key "10") is running, so this event guide waits in the
            // queue.
            GlobalEvent.DispatchTypeEvent(new EventGuideData("FlyObject", null, null, new List<GameObject>() { flyer }));
            Assert.Equal(1, GuideSyetem.Instance.guideQueue.Count);
            game.Click("GuideWindow/Mask");
            // the listeners hear of the guide that ended, not of the one that follows it
            Assert.Equal(new[] { "10" }, finished);
            Assert.True(GuideSyetem.Instance.IsStart);
            // The queued guide lifted the object sent with its event as soon as it started.
            Assert.Equal(LayerMask.NameToLayer("Guide3D"), flyer.layer);
        }
    }

    [Fact]
    public void AnEventGuideWithAnUnknownKeyOrAMissingObjectDoesNotStopTheGuides()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides(s_firstGuides)))
        {
            game.Login();
            game.Wait(1);
            var flyer = new GameObject("flyer");
            // A key with no guide config is not queued, and the running game goes on.
            GlobalEvent.DispatchTypeEvent(new EventGuideData("NoSuchGuide", null, null, new List<GameObject>() { flyer }));
            game.Wait(0.5f);
            Assert.Equal(0, GuideSyetem.Instance.guideQueue.Count);
            // one of the objects sent is gone: the guide lifts the other
            GlobalEvent.DispatchTypeEvent(new EventGuideData("FlyObject", null, null, new List<GameObject>() { flyer, null }));
            game.WaitUntil(() => game.Show().Contains("Something is flying by!"));
            Assert.Equal(LayerMask.NameToLayer("Guide3D"), flyer.layer);
            // ForceNextGuide ends the one-step guide just as a tap would.
            GuideSyetem.Instance.ForceNextGuide();
            game.Wait(0.1f);
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("FlyObject"));
            // The flyer is back on layer 0, the layer a new GameObject has, so the guide restores
            // the layer it changed.
            Assert.Equal(0, flyer.layer);
            Assert.Equal(0, GuideSyetem.Instance.guideQueue.Count);
            Assert.Null(GameObject.Find("[Guide3DCamera]"));
        }
    }

    [Fact]
    public void AFriendOpensTheFriendGuideDirectly()
    {
        if (Sandbox.Isolate()) return;
        GameServer server = ServerWithPassedGuides(s_firstGuides);
        // The friend is added to the player's list on the server before boot, so the login already
        // brings the friend.
        Account friend = server.AddAccount("friend", "pw");
        server.Accounts["player"].friends.myFriends.Add(new FriendInfoData() { userData = friend.userData });
        using (var game = GameHarness.Boot(server))
        {
            game.Login();
            game.Wait(1);
            game.Click("MainWindow/Btn_Friend");
            game.WaitUntil(() => game.Show().Contains("Friends help each other"));
            game.Click("GuideWindow/Mask");
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("FriendFunctions"));
        }
    }

    [Fact]
    public void TheCatPawPointsAtTheRecruitButtonUntilTappedOrExpired()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(ServerWithPassedGuides(s_firstGuides)))
        {
            game.Login();
            const string paw = "Root/WeakGuide_CatPaw/Img_Paw";
            game.WaitUntil(() => game.Show().Contains(paw));
            // Tapping the recruit button hides the paw; the paw then comes back and hides again by
            // itself after five seconds.
            game.Click("BuildingWindow/Root/Button_CreateCat");
            game.Wait(0.1f);
            Assert.DoesNotContain(paw, game.Show());
            game.WaitUntil(() => game.Show().Contains(paw));
            game.Wait(5);
            Assert.DoesNotContain(paw, game.Show());
        }
    }

    /// <summary>
    /// Logs each callback, with the name of the object the guide handed to its entity, so the order
    /// of calls can be compared.
    /// </summary>
    class Step : GuideEntityBehaviorBase
    {
        public readonly List<string> log;
        public Step(List<string> log) { this.log = log; }
        public override void OnGuideStart() { log.Add("start " + m_owner.EntityObject.EntityObject); }
        public override void OnGuideStepStart() { log.Add("step " + m_owner.EntityObject.EntityObject); }
        public override void OnGuideFinished() { log.Add("finish"); }
    }

    class Config : GuideConfigControllerInterface
    {
        public List<GuideContentData> guides;
        /// <summary>
        /// Hands the manager the guide list it was given, unchanged.
        /// </summary>
        public List<GuideContentData> LoadConfigData() { return guides; }
    }

    class Archive : GuideArchiveDataControllerInterface
    {
        /// <summary>
        /// Keeps the last saved archive in memory; Load returns it.
        /// </summary>
        public GuideArchiveData saved;
        public GuideArchiveData Load() { return saved; }
        public void Save(GuideArchiveData data) { saved = data; }
    }

    [Fact]
    public void EasyGuideManagerRunsAGuideOverTheObjectsItsCallerHandsIt()
    {
        if (Sandbox.Isolate()) return;
        // This test does not go through GameHarness; the engine is started directly and quit at
        // the end.
        Engine.Init(Path.GetTempPath());
        var log = new List<string>();
        // One guide object with a behavior for step 0 and one for step 1.
        var cat = new GuideObject() { Key = "cat", EntityObjectBehaviors = new Dictionary<int, List<GuideEntityBehaviorBase>>() };
        cat.EntityObjectBehaviors[0] = new List<GuideEntityBehaviorBase>() { new Step(log) };
        cat.EntityObjectBehaviors[1] = new List<GuideEntityBehaviorBase>() { new Step(log) };
        var archive = new Archive();
        EasyGuideManager manager = EasyGuideManager.Instance;
        manager.Init(new Config() { guides = new List<GuideContentData>() { new GuideContentData() { Key = "meet", GuideObjects = new List<GuideObject>() { cat } } } }, archive);

        // The caller binds the guide object "cat" to the prefab "Cat_M"; the guide itself names no
        // scene object.
        manager.AddSequenceGuideStart("meet", new Dictionary<string, GuideEntityObject>() { { "cat", new GuideEntityObject(GuideEntityType.Prefab, "Cat_M") } });
        Engine.Frame();
        Assert.True(manager.IsGuideRunning());
        // Both behaviors get OnGuideStart, then only step 0 gets OnGuideStepStart.
        Assert.Equal(new[] { "start Cat_M", "start Cat_M", "step Cat_M" }, log);
        // NextStepGuide returns the new step index (1), then -1 once the last step is passed and
        // the guide ends.
        Assert.Equal(1, manager.NextStepGuide());
        Assert.Equal(-1, manager.NextStepGuide());
        Assert.False(manager.IsGuideRunning());
        Assert.True(manager.IsPassedGuide("meet"));
        // The pass is also written through to the archive controller.
        Assert.True(archive.saved.IsPassedGuide("meet"));
        // a passed guide is not queued again
        manager.AddSequenceGuideStart("meet", null);
        Engine.Frame();
        Assert.False(manager.IsGuideRunning());
        Engine.Quit();
    }
}
