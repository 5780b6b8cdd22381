using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void StartShowsTheLogoThenTheHealthNoticeThenTheLoginWindow()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            Assert.StartsWith("LogoWindow", game.Show());
            // The health notice follows the logo after about three seconds, and the login window
            // follows it about three seconds later.
            game.Wait(3.2f);
            Assert.StartsWith("HealthyWindow", game.Show());
            Assert.Contains("Play in moderation", game.Show());
            game.Wait(3f);
            Assert.StartsWith("LoginWindow", game.Show());
            Assert.Contains("Version text=\"Version 1.0.0\"", game.Show());
        }
    }

    [Fact]
    public void HeldNoticesShowOneAfterAnotherBeforeTheLogin()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        server.Notices.Add(new NotificationInfo() { title = "Welcome", content = "Hello cats" });
        server.Notices.Add(new NotificationInfo() { title = "Event", content = "Fish week" });
        using (var game = GameHarness.Boot(server))
        {
            game.WaitUntil(() => game.Show().Contains("Text_Title text=\"Welcome\""));
            // The login is held back while a notice is open; closing one notice shows the next,
            // and closing the last leaves the login window.
            Assert.False(LoginStatus.canLogin);
            game.Click("AnnouncementWindow/Btn_Close");
            game.WaitUntil(() => game.Show().Contains("Text_Content text=\"Fish week\""));
            game.Click("AnnouncementWindow/Btn_Close");
            game.Wait(0.5f);
            Assert.DoesNotContain("AnnouncementWindow", game.Show());
            game.Login();
        }
    }

    [Fact]
    public void SeveralServersOpenTheSelectionWindowAndThePickedOneConnects()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        // With a second server name, the game opens a selection window and connects only after a
        // pick.
        server.ServerNames.Add("Second");
        using (var game = GameHarness.Boot(server))
        {
            game.WaitUntil(() => game.Show().Contains("SelectNetworkItem[1]/Btn/Text text=\"Second\""));
            Assert.False(NetClientManager.IsConnect);
            game.Click("SelectNetworkWindow/Content/SelectNetworkItem[1]/Btn");
            game.Login();
            Assert.DoesNotContain("SelectNetworkWindow", game.Show());
            // The server records the address of the choose-server request, which here comes from
            // loopback.
            Assert.Equal("127.0.0.1", server.ChooseServerRequest.clientIp);
        }
    }

    [Fact]
    public void ChooseServerFailureFallsBackToTheNetworkIdRowAndTheConfiguredHotUpdatePath()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer(), dir =>
        {
            string urls = Path.Combine(dir, "Config", "URLConfig.txt");
            // The SelectServer entry points at port 1 on loopback, which nothing in the test
            // serves, so the choose-server request fails.
            File.WriteAllText(urls, Regex.Replace(File.ReadAllText(urls), @"SelectServer\t\S+", "SelectServer\thttp://127.0.0.1:1"));
        }))
        {
            game.Login();
            Assert.True(LoginStatus.networkIDFromData);
            Assert.Equal("http://127.0.0.1:8182/HotUpdate", LoginStatus.hotUpdateOSSURL);
            Assert.Equal(game.Server.TcpPort, LoginStatus.serverInfo[0].port);
        }
    }

    [Fact]
    public void AChooseServerPageThatIsNotJsonFallsBackLikeAFailedRequest()
    {
        if (Sandbox.Isolate()) return;
        // answers every request with 200 and an error page instead of the server list
        var page = new TcpListener(IPAddress.Loopback, 0);
        page.Start();
        new Thread(() =>
        {
            // The Content-Length of 24 is the length of the body: "<html>" (6), "Bad Gateway" (11)
            // and "</html>" (7).
            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: 24\r\nConnection: close\r\n\r\n<html>Bad Gateway</html>");
            // Each connection gets one read of its request and then the fixed reply. The loop ends
            // when page.Stop() makes AcceptTcpClient throw, which the catch swallows.
            try { while (true) using (TcpClient client = page.AcceptTcpClient()) { client.GetStream().Read(new byte[4096], 0, 4096); client.GetStream().Write(reply, 0, reply.Length); } }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
        try
        {
            using (var game = GameHarness.Boot(new GameServer(), dir =>
            {
                string urls = Path.Combine(dir, "Config", "URLConfig.txt");
                File.WriteAllText(urls, Regex.Replace(File.ReadAllText(urls), @"SelectServer\t\S+", "SelectServer\thttp://127.0.0.1:" + ((IPEndPoint)page.LocalEndpoint).Port));
            }))
            {
                game.Login();
                Assert.True(LoginStatus.networkIDFromData);
                Assert.Equal(game.Server.TcpPort, LoginStatus.serverInfo[0].port);
            }
        }
        finally { page.Stop(); }
    }

    [Fact]
    public void AccountLoginMakesTheAccountAndRemembersTheLoginType()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            // An unknown account name logs in and is created on the server with the password it
            // was given.
            game.Login("cat", "pw");
            Assert.Equal("pw", game.Server.Accounts["cat"].password);
            Assert.Equal(game.Server.Accounts["cat"].userData.ID, Player.user.userID);
            // The login type is kept in the local LoginInfo record.
            Assert.Equal("AccountLogin", MirrorSaveManager.standard.GetRecord<LoginInfo>("LoginInfo", "LoginInfo").loginType);
        }
    }

    [Fact]
    public void OtherChannelsSignInThroughTheSdkFirst()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.WaitUntil(() => game.Show().Contains("LoginItem[1]/Btn/Text text=\"WeChat\""));
            // The second login item signs in through the SDK channel; the server then holds an
            // account made for that channel's player.
            game.Click("LoginWindow/Buttons/LoginItem[1]/Btn");
            game.WaitUntil(() => ApplicationStatusManager.s_currentAppStatus is MainMenuStatus);
            Assert.Equal(game.Server.Accounts["WeChat_Player"].userData.ID, Player.user.userID);
        }
    }

    [Fact]
    public void LoginErrors_EmptyFieldsWrongPasswordAndFrozenAccount()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        server.AddAccount("cat", "pw");
        server.AddAccount("ice", "pw").frozen = true;
        using (var game = GameHarness.Boot(server))
        {
            game.WaitUntil(() => game.Show().Contains("Buttons/LoginItem/Btn "));
            game.Click("LoginWindow/Buttons/LoginItem/Btn");
            game.Type("LoginWindow/AccountPanel/InputField_Key", "cat");
            // With the password still empty, the hint asks for both fields.
            game.Click("LoginWindow/AccountPanel/Btn_Login");
            game.WaitUntil(() => game.Show().Contains("Text_Hint text=\"Please enter your account and password.\""));

            game.Type("LoginWindow/AccountPanel/InputField_Password", "nope");
            game.Click("LoginWindow/AccountPanel/Btn_Login");
            game.WaitUntil(() => game.Show().Contains("Text_Hint text=\"Wrong account or password.\""));

            game.Type("LoginWindow/AccountPanel/InputField_Key", "ice");
            game.Type("LoginWindow/AccountPanel/InputField_Password", "pw");
            game.Click("LoginWindow/AccountPanel/Btn_Login");
            // The account and password match, but the frozen flag stops the login with its own
            // message.
            game.WaitUntil(() => game.Show().Contains("txt_describe text=\"This account is frozen.\""));
            Assert.False(LoginGameController.IsLogin);
            // The failed attempts added no account to the two made above.
            Assert.Equal(2, server.Accounts.Count);
            Assert.IsType<LoginStatus>(ApplicationStatusManager.s_currentAppStatus);
        }
    }

    [Fact]
    public void ANewerServerSaveIsTakenBeforeTheGameStarts()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        Account cat = server.AddAccount("cat", "pw");
        var saved = new PlayerInfo();
        // The server save holds a population of 12345 and is encoded as the game uploads it.
        saved.population = new BigNumber(12345);
        string file = JsonUtils.ToJson(new Dictionary<string, PlayerInfo>() { { "PlayerInfo", saved } });
        cat.saves["PlayerInfo"] = Convert.ToBase64String(ZipUtils.CompressBytes(Encoding.UTF8.GetBytes(file))) + "$";
        cat.saveVersion = 5;
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            // The server's save version 5 is newer than the fresh local record, so it is taken:
            // the local version becomes 5, and the save is written to SaveDir/Record/<user ID>.
            Assert.Equal(5, LocalRecordController.localRecordVesion);
            Assert.Equal("12345", PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString(10));
            Assert.True(File.Exists(Path.Combine(game.SaveDir, "Record", cat.userData.ID, "PlayerInfo")));
        }
    }

    [Fact]
    public void ASaveTimeWrittenUnderAnotherDeviceCultureStillLetsTheSaveCheckRun()
    {
        if (Sandbox.Isolate()) return;
        // The culture is restored in the finally block whatever the test does.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            using (var game = GameHarness.Boot(new GameServer()))
            {
                // the save goes up on a device set to a culture with its own morning and afternoon marks
                CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
                game.Login("cat", "pw");
                Account cat = game.Server.Accounts["cat"];
                bool uploaded = false;
                game.WaitUntil(() => { game.Server.Do(() => uploaded = cat.saves.ContainsKey("PlayerInfo")); return uploaded; });
                // the device is set to English before the next check
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                // The check runs again and must read that save time under the other culture; equal
                // versions show that it ran through.
                LocalRecordController.StartCheck(Player.user.userID);
                Assert.Equal(cat.saveVersion, LocalRecordController.localRecordVesion);
            }
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void SavesAndPlayerStateAreUploadedWhilePlaying()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            Account cat = game.Server.Accounts["cat"];
            bool uploaded = false;
            game.WaitUntil(() => { game.Server.Do(() => uploaded = cat.saves.ContainsKey("PlayerInfo")); return uploaded; });
            // The first upload raises the server's save version to at least 1, and the local
            // version follows it.
            Assert.True(cat.saveVersion >= 1);
            Assert.Equal(LocalRecordController.localRecordVesion, cat.saveVersion);
            // Reverses the encoding: the trailing "$" is trimmed, then base64 is decoded, the
            // bytes are decompressed and read as UTF-8.
            string file = Encoding.UTF8.GetString(ZipUtils.DecompressBytes(Convert.FromBase64String(cat.saves["PlayerInfo"].TrimEnd('$'))));
            string population = PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString(10);
            Assert.Equal(population, JsonUtils.FromJson<Dictionary<string, PlayerInfo>>(file)["PlayerInfo"].population.ToScientificString(10));
            // The population also goes up as player state, apart from the save.
            Assert.Equal(population, cat.userData.population);
        }
    }

    [Fact]
    public void ServerPushesAreKeptDuringPlay()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            // The energy level before the pushes is the base for the checks below.
            int energy = PhyManager.Instance.GetPhy();
            game.Server.Do(() =>
            {
                Account cat = game.Server.Accounts["cat"];
                cat.Send(new FriendCanGetDiamond2Client() { currentDiamond = 3, maxCanGetDiamond = 50 });
                cat.Send(new FirstBuyInfo2Client() { firstBuyDouble = new List<string>() { "Diamond_1" } });
                var day = new DateTime(2026, 1, 2);
                // The notification's record time is its day in ticks; the game keeps it under that
                // day's key in year-month-day form and then under its notification type.
                cat.Send(new GameNotificationData2Client() { recordTime = day.Ticks, notificationType = "AskHelp", datas = new List<NotificationData>() { new NotificationData() { nid = "n1" } } });
                cat.Send(new UnlockFunction2Client() { type = UnlockFunctionType.Head, key = "Roulette_1" });
                cat.Send(new UnlockFunction2Client() { type = UnlockFunctionType.GiantCat, key = "3" });
                // A mail reward of 2 energy.
                cat.Send(new GameRewardDataChange2Client() { rewardDatas = new List<GameRewardData>() { new GameRewardData() { rewardType = "Enargy", key = "mail", number = 2 } } });
            });
            // Polls until both the friend diamond data and the 2 energy from the reward have
            // arrived.
            game.WaitUntil(() => Player.frendsData.maxCanGetDiamond == 50 && PhyManager.Instance.GetPhy() == energy + 2);
            Assert.Equal(3, Player.frendsData.currentDiamond);
            Assert.Equal(new List<string>() { "Diamond_1" }, Player.firstBuyDouble);
            Assert.True(Player.allNotificationData["2026-01-02"]["AskHelp"].ContainsKey("n1"));
            game.Wait(3f);
            Assert.True(HeadManager.Instance.IsUnlock("Roulette_1"));
            // After the wait, energy stands 32 above the start, 30 more than the reward's 2.
            Assert.Equal(energy + 32, PhyManager.Instance.GetPhy());
            // The GiantCat unlock with key "3" gives one great cat of that kind.
            Assert.Equal(1, CatPeopleManager.Instance.GetCatNum("3"));
        }
    }

    [Fact]
    public void ANewerApplicationOnTheHotUpdatePathOffersThePackageWithItsSize()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        // Version 1.1.0 is above the 1.0.0 the login window shows, so the game offers the update.
        server.AppVersion = "1.1.0";
        server.UpdateAppPath = "http://127.0.0.1/game.apk";
        // The update check runs with the boot object's UseAssetsBundle on.
        using (var game = GameHarness.Boot(server, useAssetsBundle: true))
        {
            game.WaitUntil(() => game.Show().Contains("50M"));
            Assert.Equal(server.UpdateAppPath, LoginStatus.downLoadAPKURL);
            // Accepting the offer shows the loading bar full, and the game never opens a
            // connection for login.
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("LoadingBg/Slider slider=1"));
            Assert.False(NetClientManager.IsConnect);
        }
    }

    [Fact]
    public void ACurrentApplicationGoesOnToLogin()
    {
        if (Sandbox.Isolate()) return;
        // With UseAssetsBundle on and the server's version equal to the game's, the login goes
        // ahead.
        using (var game = GameHarness.Boot(new GameServer(), useAssetsBundle: true))
        {
            game.Login();
        }
    }

    [Fact]
    public void TheFirstPurchaseStateComesWithTheLoginFriendsSeeItAndALoginElsewhereEndsTheSession()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        Account cat = server.AddAccount("cat", "pw");
        Account dog = server.AddAccount("dog", "pw");
        // Each account lists the other as a friend, so each sees the other's online state.
        cat.friends.myFriends.Add(new FriendInfoData() { userData = dog.userData });
        dog.friends.myFriends.Add(new FriendInfoData() { userData = cat.userData });
        // great cats come once the guide "SolicitACat" is passed
        GuidesTests.PassGuides(cat, "20");
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            // The first-purchase state comes with the login itself, before any shop is opened.
            game.WaitUntil(() => Player.firstBuyDouble.Contains("diamond_6"));
            Assert.False(Player.frendsData.myFriends[0].userData.onlineState);
            // named, the player unlocks the Cave in the first guide, whose next one runs; Fire brings great cat 1
            game.Type("ChangeNameWindow/Bg/InputField_Name", "Tom");
            game.Click("ChangeNameWindow/Bg/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("Welcome, chief!"));
            game.Click("GuideWindow/Mask");
            game.WaitUntil(() => game.Show().Contains("Tap Build"));
            game.Click("BuildingWindow/Root/Scroll View/Content/BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG");
            game.WaitUntil(() => game.Show().Contains("the population grow faster"));
            // Fire is levelled up straight through the develop tree manager, without the develop
            // window; the out value is not needed.
            DevelopTreeManager2.LevelUp(DevelopTreeManager2.GetDevelopTreeItemLevelUpData("Science_Fire", out _));
            // Kept so it can be checked after the session ends.
            BuildingWindow buildings = UIManager.GetUI<BuildingWindow>();

            // the friend logs in and leaves, over the server's TCP as its client would
            var dogClient = new Connection(new TcpClient("127.0.0.1", server.TcpPort));
            dogClient.Send(new UserLogin2Server() { account = "dog", password = "pw" });
            game.WaitUntil(() => Player.frendsData.myFriends[0].userData.onlineState);
            // Closing the friend's connection is enough for the server to push the friend offline.
            dogClient.Close();
            game.WaitUntil(() => !Player.frendsData.myFriends[0].userData.onlineState);

            // the same account logs in from another connection: this session ends
            var elsewhere = new Connection(new TcpClient("127.0.0.1", server.TcpPort));
            // Logging in as the same account on a second connection sends this session back to
            // LoginStatus.
            elsewhere.Send(new UserLogin2Server() { account = "cat", password = "pw" });
            game.WaitUntil(() => ApplicationStatusManager.s_currentAppStatus is LoginStatus);
            Assert.False(LoginGameController.IsLogin);
            game.Wait(1f);
            // the old building screen is gone with its items and cats
            Assert.True(buildings == null);
            // The server still marks the account online, now through the other connection.
            server.Do(() => Assert.True(cat.userData.onlineState));
            // the account is the other connection's now: it goes offline with that one
            elsewhere.Close();
            game.WaitUntil(() => { bool online = true; server.Do(() => online = cat.userData.onlineState); return !online; });
            // the login window offers its buttons again, and takes their taps
            game.Login("cat", "pw");
            // the guide cut off is not passed: it runs again, and great cat 1 comes onto the Cave
            game.WaitUntil(() => game.Show().Contains("the population grow faster"));
            // Great cat 1 reaches the Cave only after the guide runs again, so this wait is given
            // 60 seconds instead of 30.
            game.WaitUntil(() => game.Show().Contains("BuildingItem[1]/Cats/GreatnessCats_1(Clone)"), 60);
        }
    }
}
