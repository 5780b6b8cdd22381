/*
 * Plays the social and meta features end to end against an in-process GameServer: friends,
 * missions, sign-in, the roulette, head portraits, migrations and expeditions. The game client is
 * driven through GameHarness clicks and the text of game.Show. Other players are raw TCP
 * connections made by Peer, which only send requests. Server-side accounts are read or changed
 * only inside server.Do, as At and ID do. Some tests pass OnlyRoulette to Boot so the roulette
 * table in the game's data directory draws one row. Climb and SpaceMigrate advance a fresh player
 * to the Renaissance and off-planet for the later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SocialTests
{
    /// <summary>
    /// Path prefix of the friend window's list, shared by the friend, request, help, recommendation
    /// and notification items.
    /// </summary>
    const string Items = "FriendWindow/Root/Scroll View/Viewport/Content/";

    /// <summary>
    /// Another player, logged in over the server's TCP as its client would be; its replies are not read.
    /// </summary>
    static Connection Peer(GameServer server, string account)
    {
        // Connects over loopback to the server's TCP port and logs in with password pw. The caller
        // keeps the connection and sends later requests on it.
        var peer = new Connection(new TcpClient("127.0.0.1", server.TcpPort));
        peer.Send(new UserLogin2Server() { account = account, password = "pw" });
        return peer;
    }

    /// <summary>
    /// Runs check on the server inside Do and gives false while the account does not exist. This
    /// lets WaitUntil poll it before a peer's login has arrived.
    /// </summary>
    static bool At(GameServer server, Func<Account, bool> check, string account)
    {
        bool result = false;
        server.Do(() => result = server.Accounts.ContainsKey(account) && check(server.Accounts[account]));
        return result;
    }

    /// <summary>
    /// Reads an account's user ID inside Do; the invite codes built below are C followed by this
    /// ID.
    /// </summary>
    static string ID(GameServer server, string account)
    {
        string id = null;
        server.Do(() => id = server.Accounts[account].userData.ID);
        return id;
    }

    /// <summary>
    /// Reads the client's own count; the tests wait for it to change after a reward rather than
    /// reading it straight after a click.
    /// </summary>
    static int Diamonds()
    {
        return PlayerInfoManager.Instance.PlayerInfo.diamond;
    }

    /// <summary>
    /// Opens a tab of the friend window from the main screen; a guide it starts is skipped.
    /// </summary>
    static void Friends(GameHarness game, string tab)
    {
        // The window is opened only when its text is missing, and the wait is for FriendsLimit to
        // appear before a tab is clicked.
        if (!game.Show().Contains("FriendWindow"))
        {
            game.Wait(1f);
            game.Click("MainWindow/Btn_Friend");
            game.WaitUntil(() => game.Show().Contains("Root/FriendsLimit"));
        }
        game.Click("FriendWindow/Root/" + tab);
        game.Wait(0.5f);
        if (game.Show().Contains("GuideWindow"))
        {
            game.Click("GuideWindow/Btn_Skip");
            game.Wait(0.5f);
        }
    }

    /// <summary>
    /// The roulette table with every weight but key's set to 0, so each normal spin draws key.
    /// </summary>
    static Action<string> OnlyRoulette(string key)
    {
        // Returned as an action on the data directory Boot passes in. It reads the source table
        // under Assets/Resources/Data of the nearest ancestor of the working directory that has
        // Assets/Resources.
        return dir =>
        {
            var d = new DirectoryInfo(Directory.GetCurrentDirectory());
            while (!Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) d = d.Parent;
            var lines = File.ReadAllLines(Path.Combine(d.FullName, "Assets", "Resources", "Data", "RouletteData.txt")).Select((line, i) =>
            {
                // Rows are tab-separated and the header row at index 0 is kept. In every other row
                // whose first cell is not key, the third cell, the weight, becomes 0; for key 701,
                // row 101 gets weight 0 while row 701 keeps its own.
                string[] cells = line.Split('\t');
                if (i > 0 && cells[0] != key) cells[2] = "0";
                return string.Join("\t", cells);
            });
            // The rewritten table goes to Data under dir, replacing the copy there.
            File.WriteAllLines(Path.Combine(dir, "Data", "RouletteData.txt"), lines);
        };
    }

    /// <summary>
    /// Opens the current tutorial mission from the main screen's entrance button.
    /// </summary>
    static void Mission(GameHarness game, string content)
    {
        // Waits until the mission window shows exactly that content, count included.
        game.Click("TutorialEntranceButton");
        game.WaitUntil(() => game.Show().Contains("Root/MissionContent text=\"" + content + "\""));
    }

    /// <summary>
    /// A new player's first mission: its button goes to the roulette, one spin does it, and it is claimed.
    /// </summary>
    static void SpinForTheFirstMission(GameHarness game)
    {
        game.Wait(1f);
        // Claim reads Go here and leads to the roulette. After the spin the entrance shows
        // CompleteToggle, and after six more seconds the mission is reopened at 1/1 and claimed.
        Mission(game, "Spin the roulette (0/1)");
        game.Click("TutorialMissionWindow/Root/Btn_Claim");
        game.WaitUntil(() => game.Show().Contains("RouletteWindow"));
        game.Click("RouletteWindow/Root/Btn_Ro");
        game.WaitUntil(() => game.Show().Contains("TutorialEntranceButton/CompleteToggle"));
        game.Wait(6f);
        Mission(game, "Spin the roulette (1/1)");
        game.Click("TutorialMissionWindow/Root/Btn_Claim");
        // Returns with the sign-in mission open in the mission window;
        // TodaysSignInIsClaimedDoubledByAnAd clicks its Claim next.
        game.WaitUntil(() => game.Show().Contains("Root/MissionContent text=\"Sign in today (0/1)\""));
    }

    /// <summary>Cave, Campfire, Fish pond, Classical, Temple, Market, Medieval, Castle, Renaissance.</summary>
    internal const string Renaissance = "BBBEBBEBE";

    /// <summary>
    /// As a player: the steps taken on the building screen (B the next building, E the next era); the fish
    /// and civilization points they take are granted as the remote console grants them.
    /// </summary>
    internal static void Climb(GameHarness game, string steps)
    {
        // The same lock path ResearchTests uses for the next building to build.
        const string Lock = "BuildingWindow/Root/Scroll View/Content/BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";
        // Fish and civilization points are granted up front, enough for every building and era of
        // the steps.
        PlayerInfoManager.Instance.ChangePopulation(new BigNumber("1E+130"));
        PlayerInfoManager.Instance.ChangeCivilizationPoint(200);
        game.Click("MainWindow/Btn_Building");
        game.Wait(1f);
        foreach (char step in steps)
        {
            // B clicks the building lock; E clicks the era line's lock and then confirms its
            // dialog.
            game.Click(step == 'B' ? Lock : "BuildingWindow/Root/Scroll View/Content/EraLineItem/Image_Lock");
            game.Wait(1f);
            if (step == 'E')
            {
                game.Click("DialogWindow/Root/Btn_OK");
                game.Wait(1f);
            }
            // a guide that starts on the way (the Renaissance's to the planets) is skipped
            if (game.Show().Contains("GuideWindow"))
            {
                game.Click("GuideWindow/Btn_Skip");
                game.Wait(0.5f);
            }
        }
    }

    /// <summary>
    /// As a player: the Renaissance reached, a Starship built and the first space offer taken.
    /// </summary>
    static MigrateInfo SpaceMigrate(GameHarness game)
    {
        // Renaissance plus one more B builds the Starship, which is checked next as a single
        // building.
        Climb(game, Renaissance + "B");
        Assert.Equal(1, PlayerInfoManager.Instance.GetBuildingInfo("Starship").Num);
        game.Click("MainWindow/Btn_Space");
        game.WaitUntil(() => game.Show().Contains("Img_MoveSelect"));
        game.Click("MigrateWindow/Root/Btn_Space");
        game.WaitUntil(() => game.Show().Contains("Img_SpaceSelect"));
        // The offer is read before Btn_Go is clicked, since the last test shows the space list
        // replaced after a move. Its name is then awaited in the arrival text.
        MigrateInfo offer = MigrateManager.Instance.GetSpaceList()[0];
        game.Click("MigrateWindow/Root/Scroll View/Viewport/Content/MigrateItem/Btn_Go");
        game.WaitUntil(() => game.Show().Contains("DialogWindow"));
        game.Click("DialogWindow/Root/Btn_OK");
        game.WaitUntil(() => game.Show().Contains("The cats travelled through space to " + offer.name + "."));
        return offer;
    }

    [Fact]
    public void FriendFoundByInviteCodeAcceptsThenHelpsAndIsDeleted()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            // Alice is a peer logged in before bob, the client, so her account exists when bob
            // searches for her code.
            Connection alice = Peer(server, "alice");
            game.Login("bob", "pw");
            Friends(game, "Btn_AddFriend");
            // The invite code is C plus alice's ID. Find sends a friend request, which shows up in
            // her askAddFriend list under bob's nickname.
            game.Type("FindFriendItem/InputField_Code", "C" + ID(server, "alice"));
            game.Click("FindFriendItem/Btn_Find");
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Exists(f => f.userData.nickName == "bob"), "alice"));

            // Alice accepts as a peer, naming bob's ID. The client then has one friend, shown as 1
            // of a 20-friend limit.
            alice.Send(new ReplyAskFriend2Server() { askPlayerID = Player.userData.ID, agreeAsk = true });
            game.WaitUntil(() => Player.frendsData.myFriends.Count == 1);
            Friends(game, "Btn_MyFriend");
            Assert.Contains("MyFriendItem/txt_Name text=\"alice\"", game.Show());
            Assert.Contains("FriendsLimit text=\"Friends: 1/20\"", game.Show());

            int diamonds = Diamonds();
            // Asking for help turns the button into Asked and puts one request in alice's
            // friendAskHelp. Her acceptance turns it into Helped and pays bob one diamond, counted
            // as 1 of the day's 5.
            game.Click(Items + "MyFriendItem/Btn_AskHelp");
            game.WaitUntil(() => game.Show().Contains("MyFriendItem/Btn_Asked"));
            Assert.True(At(server, a => a.friends.friendAskHelp.Count == 1, "alice"));
            alice.Send(new ReplyAskFriendHelp2Server() { askPlayerID = Player.userData.ID, agreeAsk = true });
            game.WaitUntil(() => game.Show().Contains("MyFriendItem/Btn_Helped"));
            Assert.Contains("EverydayDiamond text=\"Diamonds from friends today: 1/5\"", game.Show());
            game.WaitUntil(() => Diamonds() == diamonds + 1);

            // Clicking the friend's head offers removal. Confirming empties both lists: bob's
            // window shows noFriend, and alice's myFriends on the server is 0.
            game.Click(Items + "MyFriendItem/Head");
            game.WaitUntil(() => game.Show().Contains("Remove alice from your friends?"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("noFriend text="));
            Assert.True(At(server, a => a.friends.myFriends.Count == 0, "alice"));
        }
    }

    [Fact]
    public void ARequestAndACallForHelpArriveWhilePlayingAndAreAnswered()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            // Here the client is alice, sitting on the Add Friend tab before bob's request
            // arrives, so the request appears while she plays.
            game.Login("alice", "pw");
            Friends(game, "Btn_AddFriend");
            Connection bob = Peer(server, "bob");
            // Bob uses alice's inviteCode as the client holds it, rather than building C plus her
            // ID.
            bob.Send(new AddFriend2Server() { inviteCode = Player.userData.inviteCode });
            game.WaitUntil(() => game.Show().Contains("AddFriendItem/txt_Name text=\"bob\""));
            game.Click(Items + "AddFriendItem/Btn_Agree");
            game.WaitUntil(() => At(server, a => a.friends.myFriends.Count == 1, "bob"));

            // The call for help raises the window's new-info flag before the tab is opened.
            bob.Send(new AskFriendHelp2Server() { playerID = Player.userData.ID });
            game.WaitUntil(() => FriendWindow.HaveNewFriendInfo());
            Friends(game, "Btn_AskHelp");
            Assert.Contains("AskHelpItem/txt_Name text=\"bob\"", game.Show());
            int diamonds = Diamonds();
            // Helping pays the helper 2 diamonds and marks bob's friend record on the server as
            // beHelped.
            game.Click(Items + "AskHelpItem/Btns/Btn_Help");
            game.WaitUntil(() => Diamonds() == diamonds + 2);
            Assert.True(At(server, a => a.friends.myFriends[0].beHelped, "bob"));

            // helping raised the friendship a level: its gift gives the level's energy
            Friends(game, "Btn_MyFriend");
            Assert.Contains("MyFriendItem/FriendlyLv text=\"2\"", game.Show());
            int energy = PhyManager.Instance.GetPhy();
            game.Click(Items + "MyFriendItem/Btn_FriendIntimacyGift");
            // The gift adds 1 energy and its button is then gone, so it can be given only at this
            // level-up.
            game.WaitUntil(() => PhyManager.Instance.GetPhy() == energy + 1);
            Assert.DoesNotContain("Btn_FriendIntimacyGift", game.Show());
        }
    }

    [Fact]
    public void HelpGivenWhileAwayWaitsAsANotificationWithItsDiamond()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            // No client is logged in yet and both players are peers; the wait makes sure both are
            // online before bob's request is sent.
            Connection alice = Peer(server, "alice");
            Connection bob = Peer(server, "bob");
            game.WaitUntil(() => At(server, a => a.connection != null, "alice") && At(server, a => a.connection != null, "bob"));
            bob.Send(new AddFriend2Server() { inviteCode = "C" + ID(server, "alice") });
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 1, "alice"));
            alice.Send(new ReplyAskFriend2Server() { askPlayerID = ID(server, "bob"), agreeAsk = true });
            game.WaitUntil(() => At(server, a => a.friends.myFriends.Count == 1, "bob"));
            bob.Send(new AskFriendHelp2Server() { playerID = ID(server, "alice") });
            game.WaitUntil(() => At(server, a => a.friends.friendAskHelp.Count == 1, "alice"));
            // Bob goes offline before alice helps, and the server then keeps her help as one
            // notification on bob's account.
            bob.Close();
            game.WaitUntil(() => At(server, a => a.connection == null, "bob"));
            alice.Send(new ReplyAskFriendHelp2Server() { askPlayerID = ID(server, "bob"), agreeAsk = true });
            game.WaitUntil(() => At(server, a => a.notifications.Count == 1, "bob"));

            // Logging in as bob shows the Helped state and the notification. Its Get pays the one
            // diamond and turns into Received.
            game.Login("bob", "pw");
            Friends(game, "Btn_MyFriend");
            Assert.Contains("MyFriendItem/Btn_Helped", game.Show());
            Friends(game, "Btn_AskHelp");
            Assert.Contains("ShowNotificationItem/txt_Info text=\"A friend helped you while you were away.\"", game.Show());
            int diamonds = Diamonds();
            game.Click(Items + "ShowNotificationItem/Btn_Get");
            game.WaitUntil(() => game.Show().Contains("ShowNotificationItem/Received"));
            game.WaitUntil(() => Diamonds() == diamonds + 1);
            Assert.DoesNotContain("ShowNotificationItem/Btn_Get", game.Show());
        }
    }

    [Fact]
    public void FriendRequestRules_RefusalsHintsRecommendationsAndARefusedRequest()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            // Alice is online before bob opens the tab, so she is recommended. Carol comes later
            // and shows only after a refresh, as the item at [1].
            Connection alice = Peer(server, "alice");
            game.Login("bob", "pw");
            Friends(game, "Btn_AddFriend");
            Assert.Contains("RecommendFriendItem/txt_Name text=\"alice\"", game.Show());
            Connection carol = Peer(server, "carol");
            game.WaitUntil(() => At(server, a => a.connection != null, "carol"));
            game.Click(Items + "RecommendRefreshButtonItem/Button_Refresh");
            game.WaitUntil(() => game.Show().Contains("RecommendFriendItem[1]/txt_Name text=\"carol\""));
            // Sended shows right after the click, before the server holds the request. Carol's
            // refusal then removes the request and leaves bob without friends.
            game.Click(Items + "RecommendFriendItem[1]/Btn_Add");
            Assert.Contains("RecommendFriendItem[1]/Btn_Sended", game.Show());
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 1, "carol"));
            carol.Send(new ReplyAskFriend2Server() { askPlayerID = Player.userData.ID, agreeAsk = false });
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 0, "carol"));
            game.Wait(1f);
            Assert.Empty(Player.frendsData.myFriends);

            // Paired by index: the unknown code C1 and bob's own code each produce their own hint.
            string[] hints = { "No player has this invite code.", "That is your own invite code." };
            string[] codes = { "C1", Player.userData.inviteCode };
            for (int i = 0; i < codes.Length; i++)
            {
                game.Type("FindFriendItem/InputField_Code", codes[i]);
                game.Click("FindFriendItem/Btn_Find");
                game.WaitUntil(() => game.Show().Contains(hints[i]));
            }
            // Filling bob's list on the server up to Account.c_maxFriends makes the search for
            // alice refused as full.
            server.Do(() =>
            {
                for (int i = 0; i < Account.c_maxFriends; i++)
                {
                    server.Accounts["bob"].friends.myFriends.Add(new FriendInfoData() { userData = new UserData() { ID = "x" + i } });
                }
            });
            game.Type("FindFriendItem/InputField_Code", "C" + ID(server, "alice"));
            game.Click("FindFriendItem/Btn_Find");
            game.WaitUntil(() => game.Show().Contains("The friend list is full."));
            // Putting alice in the first slot keeps the list full, yet the hint becomes already
            // friends, so that check comes first. In neither case does alice receive a request.
            server.Do(() => server.Accounts["bob"].friends.myFriends[0].userData = server.Accounts["alice"].userData);
            game.Click("FindFriendItem/Btn_Find");
            game.WaitUntil(() => game.Show().Contains("You are already friends."));
            Assert.True(At(server, a => a.friends.askAddFriend.Count == 0, "alice"));
        }
    }

    [Fact]
    public void AMissionIsDoneThroughItsGoButtonClaimedAndTheNextOneShown()
    {
        if (Sandbox.Isolate()) return;
        // OnlyRoulette with 701 makes every normal spin here draw row 701.
        using (var game = GameHarness.Boot(new GameServer(), OnlyRoulette("701")))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            Mission(game, "Spin the roulette (0/1)");
            // Before the goal is met, Claim reads Go; pressing it pays nothing, only opens the
            // roulette, with tutorialOrder at 1.
            Assert.Contains("Root/Btn_Claim/ButtonText text=\"Go\"", game.Show());
            Assert.Contains("TutorialEntranceButton/RedPoint", game.Show());
            int diamonds = Diamonds();
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("RouletteWindow"));
            Assert.Equal(diamonds, Diamonds());
            Assert.Equal(1, PlayerInfoManager.Instance.PlayerInfo.tutorialOrder);

            // One spin completes the mission. Claim then pays 5 diamonds, shows the next mission
            // with an award of 3, and moves tutorialOrder to 2.
            game.Click("RouletteWindow/Root/Btn_Ro");
            game.WaitUntil(() => game.Show().Contains("TutorialEntranceButton/CompleteToggle"));
            Mission(game, "Spin the roulette (1/1)");
            Assert.Contains("Root/Btn_Claim/ButtonText text=\"Claim\"", game.Show());
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("Root/MissionContent text=\"Sign in today (0/1)\""));
            Assert.Contains("Root/Award/AwardAmount text=\"3\"", game.Show());
            game.WaitUntil(() => Diamonds() == diamonds + 5);
            Assert.Equal(2, PlayerInfoManager.Instance.PlayerInfo.tutorialOrder);

            // every mission type has its row, and each row's controller finds what its values name
            var rows = DataGenerateManager<TutorialMissionGenerate>.GetAllDataList();
            // Distinct mission types among the rows must match the enum's size, so a type without
            // a row fails. The loop then requires that no description still contains Game/.
            Assert.Equal(Enum.GetValues(typeof(TutorialMissionTypeEnum)).Length, rows.Select(r => r.m_MissionType).Distinct().Count());
            foreach (TutorialMissionGenerate row in rows)
            {
                Assert.DoesNotContain("Game/", TutorialMissionControllerFactory.CreateController(row).GetDescriptionContent());
            }
        }
    }

    [Fact]
    public void ShoppingMission_APurchaseRefusedForWantOfDiamondsIsNotCounted()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            // straight to the shopping mission (row 13), as the remote console's mission order does
            PlayerInfoManager.Instance.PlayerInfo.tutorialOrder = 13;
            Singleton<AllTutorialMissionController>.Instance.Init();
            Mission(game, "Buy goods in the shop (0/1)");
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("ShopItem/txt_Name text=\"Fish pack\""));
            // With no diamonds the purchase is refused with a hint, and the red point stays, so
            // the mission is not counted.
            game.Click("ShopWindow/Content/ShopItem/Btn_Buy");
            game.WaitUntil(() => game.Show().Contains("Not enough diamonds for Fish pack x1."));
            Assert.Contains("TutorialEntranceButton/RedPoint", game.Show());

            // Once the 10 diamonds have arrived, the same purchase goes through and the mission
            // completes.
            DiamondChange2Server.ChangeDiamond(10, "test");
            game.WaitUntil(() => Diamonds() == 10);
            game.Click("ShopWindow/Content/ShopItem/Btn_Buy");
            game.WaitUntil(() => game.Show().Contains("TutorialEntranceButton/CompleteToggle"));
        }
    }

    [Fact]
    public void TodaysSignInIsClaimedDoubledByAnAd()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer(), OnlyRoulette("701")))
        {
            game.Login("cat", "pw");
            SpinForTheFirstMission(game);
            // SpinForTheFirstMission left the sign-in mission open; its Claim opens the sign-in
            // window.
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("SignInBtns/Btn_AD"));
            // the days fill in with the server's sign-in page
            game.WaitUntil(() => game.Show().Contains("1_6days/SignInItem/Today"));
            // The banner offers +5 for the ad. Watching it pays 10, the doubled sign-in, marks the
            // day Signed, and completes the mission.
            Assert.Contains("DoubleInfo text=\"+5\"", game.Show());
            int diamonds = Diamonds();
            game.Click("SignInWindow/BoxOpen/SignInBtns/Btn_AD");
            game.WaitUntil(() => game.Show().Contains("SignedIn text=\"Signed in today\""));
            Assert.Contains("1_6days/SignInItem/Signed", game.Show());
            game.WaitUntil(() => Diamonds() == diamonds + 10);
            game.WaitUntil(() => game.Show().Contains("TutorialEntranceButton/CompleteToggle"));
        }
    }

    [Fact]
    public void SignInRules_AClaimTwiceGivesNothingAndAMissedDayIsMadeUp()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            SignInWindow.OpenWindow();
            game.WaitUntil(() => game.Show().Contains("SignInBtns/Btn_SignIn"));
            int diamonds = Diamonds();
            // The plain sign-in pays 5. Calling ConfirmSignIn again for day 0 pays nothing more,
            // and the total stays at diamonds + 5.
            game.Click("SignInWindow/BoxOpen/SignInBtns/Btn_SignIn");
            game.WaitUntil(() => Diamonds() == diamonds + 5);
            SignInController.ConfirmSignIn(0, false, 2);
            game.Wait(1f);
            Assert.Equal(diamonds + 5, Diamonds());

            // two days later: the second day was missed and can be made up, once a make-up is left
            server.Do(() => server.Accounts["cat"].signInStart = DateTime.Today.AddDays(-2));
            SignInController.GetSignInData();
            game.WaitUntil(() => game.Show().Contains("SignInItem[1]/Btn_Retroactive"));
            Assert.Contains("RetroactiveInfo text=\"Make-ups left: 2\"", game.Show());
            Assert.Contains("SignInItem[2]/Today", game.Show());
            // The make-up raises the total from diamonds + 5 to diamonds + 15 and removes every
            // make-up button. A repeated ConfirmSignIn for day 2 leaves the total at 15.
            game.Click("SignInWindow/BoxOpen/1_6days/SignInItem[1]/Btn_Retroactive");
            game.WaitUntil(() => game.Show().Contains("SignInItem[1]/Signed"));
            game.WaitUntil(() => Diamonds() == diamonds + 15);
            Assert.DoesNotContain("Btn_Retroactive", game.Show());
            SignInController.ConfirmSignIn(2, true);
            game.Wait(1f);
            Assert.Equal(diamonds + 15, Diamonds());
        }
    }

    [Fact]
    public void SpinsCostEnergyTheirPrizeIsDoubledByAnAdAndAnAdGivesEnergy()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer(), OnlyRoulette("101")))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            Mission(game, "Spin the roulette (0/1)");
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("Root/Txt_AllPhy text=\"3/3\""));
            // Btn_X switches the stake to X2, and the spin then takes 2 of the 3 energy, 3 → 1.
            game.Click("RouletteWindow/Root/Btn_X");
            Assert.Contains("Btn_X/Txt_Mul text=\"X2\"", game.Show());
            int diamonds = Diamonds();
            game.Click("RouletteWindow/Root/Btn_Ro");
            Assert.Equal(1, PhyManager.Instance.GetPhy());
            game.WaitUntil(() => game.Show().Contains("ADDialog/BtnSeeAD"));
            // Watching the ad pays 2 diamonds for prize 101, and the multiplier shows X1 again.
            game.Click("RouletteADWindowWindow/ADDialog/BtnSeeAD");
            game.WaitUntil(() => Diamonds() == diamonds + 2);
            Assert.Contains("Btn_X/Txt_Mul text=\"X1\"", game.Show());

            // At X1 the spin takes the last energy, 1 → 0; closing the ad pays the plain 1
            // diamond, diamonds + 3 in all.
            game.Click("RouletteWindow/Root/Btn_Ro");
            game.WaitUntil(() => game.Show().Contains("ADDialog/BtnCloseAD"));
            game.Click("RouletteADWindowWindow/ADDialog/BtnCloseAD");
            game.WaitUntil(() => Diamonds() == diamonds + 3);
            Assert.Equal(0, PhyManager.Instance.GetPhy());

            // With 0 energy a spin opens the shop and pays nothing. The look-ad button then offers
            // 3 energy, which is granted once the dialog is confirmed.
            game.Click("RouletteWindow/Root/Btn_Ro");
            game.WaitUntil(() => game.Show().StartsWith("ShopWindow"));
            Assert.Equal(diamonds + 3, Diamonds());
            game.Click("RouletteWindow/Root/Button_LookAD");
            game.WaitUntil(() => game.Show().Contains("Watch an ad for 3 energy?"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => PhyManager.Instance.GetPhy() == 3);
        }
    }

    [Fact]
    public void RouletteRules_ASkippedAdPaysThePlainPrizeAndTheRareBonusReachesEveryMeterPrize()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer(), OnlyRoulette("101")))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            Mission(game, "Spin the roulette (0/1)");
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("Root/Txt_AllPhy text=\"3/3\""));
            int diamonds = Diamonds();
            game.Click("RouletteWindow/Root/Btn_Ro");
            game.WaitUntil(() => game.Show().Contains("ADDialog/BtnSeeAD"));
            game.Click("RouletteADWindowWindow/ADDialog/BtnSeeAD");
            // the player skips the ad
            PlatformSDK.OnMessage("{\"FunctionName\":\"AD\",\"ADType\":\"Reward\",\"Tag\":\"Roulette\",\"Result\":\"Show_Failed\"}");
            game.WaitUntil(() => Diamonds() != diamonds);
            game.Wait(1f);
            Assert.Equal(diamonds + 1, Diamonds());

            // with the skill's rare-event bonus a meter spin can draw each prize of its level, not only the first
            SkillManager.Instance.miaoMiaoRareEvent = 1000;
            RouletteWindow roulette = UIManager.GetUI<RouletteWindow>();
            Assert.Contains("202", Enumerable.Range(0, 40).Select(i => roulette.GetRareResult(2).m_key));
        }
    }

    [Fact]
    public void SignInRules_ADayWithoutItsExtraDataShowsWithoutTheDoubleBanner()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            Assert.NotNull(SignInManager.Instance);
            SignInController.GetSignInData();
            // The first fetch creates the account's signIn record. The server then removes the
            // extra-data entry from every day, and the second fetch waits until the client's day 0
            // lacks it.
            game.WaitUntil(() => At(server, a => a.signIn != null, "cat"));
            server.Do(() => server.Accounts["cat"].signIn.itemDatas.ForEach(i => i.extraData.Remove("SignInItemExtraData")));
            SignInController.GetSignInData();
            game.WaitUntil(() => SignInController.data != null && !SignInController.data.itemDatas[0].extraData.ContainsKey("SignInItemExtraData"));
            SignInWindow.OpenWindow();
            // The window still fills in today and shows the sign-in button; only the double banner
            // is absent.
            game.WaitUntil(() => game.Show().Contains("1_6days/SignInItem/Today"));
            Assert.Contains("SignInBtns/Btn_SignIn", game.Show());
            Assert.DoesNotContain("DoubleBg", game.Show());
        }
    }

    [Fact]
    public void AHeadWonAtTheRouletteIsOwnedAndChosen()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server, OnlyRoulette("501")))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            game.Click("PopuInfoWindow/Btn_Setting");
            game.WaitUntil(() => game.Show().Contains("SettingWindow"));
            // Before any spin, a new player's head list holds only its first item.
            Assert.Contains("Content_Head/HeadItem[1]/Btn", game.Show());
            Assert.DoesNotContain("HeadItem[2]", game.Show());
            game.Click("SettingWindow/Bg/Btn_Close");
            Mission(game, "Spin the roulette (0/1)");
            game.Click("TutorialMissionWindow/Root/Btn_Claim");
            game.WaitUntil(() => game.Show().Contains("RouletteWindow"));
            game.Click("RouletteWindow/Root/Btn_Ro");
            string head = null;
            // Polls for the first roulette head the player now owns, keeping its key; Default_1
            // stays unlocked beside it.
            game.WaitUntil(() => (head = HeadManager.Instance.GetAllRoletteHead().Select(h => h.m_key).FirstOrDefault(HeadManager.Instance.IsUnlock)) != null);
            Assert.True(HeadManager.Instance.IsUnlock("Default_1"));

            game.Click("PopuInfoWindow/Btn_Setting");
            game.WaitUntil(() => game.Show().Contains("Content_Head/HeadItem[2]/Btn"));
            // The second item is the won head. Choosing it sets the portrait on the client and
            // then on the server's account.
            game.Click("SettingWindow/Bg/Content_Head/HeadItem[2]/Btn");
            game.WaitUntil(() => Player.userData.headPortrait == head);
            Assert.True(At(server, a => a.userData.headPortrait == head, "cat"));
        }
    }

    [Fact]
    public void BeforeTheRenaissanceSpaceHintsThenAnOfferIsRerolledWithDiamondsAndTaken()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            // Before the Renaissance the space button only hints and opens no window.
            game.Click("MainWindow/Btn_Space");
            game.WaitUntil(() => game.Show().Contains("Text_Hint text=\"Coming soon.\""));
            Assert.DoesNotContain("MigrateWindow", game.Show());
            Climb(game, Renaissance);
            game.Click("MainWindow/Btn_Space");
            // A reroll costs 10 diamonds; with none, the click opens the diamond shop instead.
            game.WaitUntil(() => game.Show().Contains("Btn_Refresh/txt_Refresh text=\"Reroll: 10 diamonds\""));
            Assert.Contains("Img_MoveSelect", game.Show());
            game.Click("MigrateWindow/Root/Scroll View/Btn_Refresh");
            game.WaitUntil(() => game.Show().StartsWith("DiamondShopWindow"));
            game.Click("DiamondShopWindow/Btn_Close");

            // With 15 diamonds the confirmed reroll takes 10, 15 → 5, and replaces the first move
            // offer.
            DiamondChange2Server.ChangeDiamond(15, "test");
            game.WaitUntil(() => Diamonds() == 15);
            MigrateInfo offer = MigrateManager.Instance.GetMoveList()[0];
            game.Click("MigrateWindow/Root/Scroll View/Btn_Refresh");
            game.WaitUntil(() => game.Show().Contains("DialogWindow"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => Diamonds() == 5);
            Assert.NotSame(offer, MigrateManager.Instance.GetMoveList()[0]);
            offer = MigrateManager.Instance.GetMoveList()[0];
            Assert.Contains("MigrateItem/txt_name text=\"" + offer.name + "\"", game.Show());

            // Taking the move offer restarts fish at 600 and replaces the move list as well.
            game.Click("MigrateWindow/Root/Scroll View/Viewport/Content/MigrateItem/Btn_Go");
            game.WaitUntil(() => game.Show().Contains("Migrate to this planet?"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("The cats moved to the planet " + offer.name + "."));
            Assert.Equal("600", PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString());
            Assert.NotSame(offer, MigrateManager.Instance.GetMoveList()[0]);
        }
    }

    [Fact]
    public void AnExpeditionRunsOnlineAndAwayItsLogIsReadAndItsFindsCollected()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            game.Wait(1f);
            // the galaxies open after two space migrations
            SpaceMigrate(game);
            SpaceMigrate(game);
            game.Wait(1f);
            game.Click("MainWindow/Btn_Space");
            const string Panel = "MigrateWindow/Root/ScrollView_Explore/ExploreEffectBg/";
            // An expedition takes 10 minutes, 600 seconds: 200 played online, then 400 with focus
            // lost.
            game.WaitUntil(() => game.Show().Contains("ExploreTime text=\"Takes 10:00\""));
            game.Click(Panel + "Btn_ExploreStart");
            game.Wait(200f);
            // Midway the button offers Recall, and the log has a new entry.
            Assert.Contains("ExploreBtnInfo text=\"Recall\"", game.Show());
            Assert.Contains("Btn_ExploreLog/ExploreLogNew", game.Show());
            // the rest of the ten minutes passes while the player is away
            Engine.Focus(false);
            game.Wait(400f);
            Engine.Focus(true);
            game.Wait(0.5f);
            Assert.Contains("ExploreBtnInfo text=\"Collect\"", game.Show());
            game.Click(Panel + "Btn_ExploreLog");
            // Once the expedition has ended, the log reaches its fifth entry, the one at index 4
            // labelled 5. The diamond reward amount is then parsed out of the text.
            game.WaitUntil(() => game.Show().Contains("Content_ExploreLog/ExploreLogItem[4]/Index text=\"5.\""));
            string diamonds = System.Text.RegularExpressions.Regex.Match(game.Show(), "Reward_Diamond_Num text=\"\\+(\\d+)\"").Groups[1].Value;
            Assert.NotEqual("", diamonds);
            game.Click("MigrateWindow/Root/ScrollView_Explore/Plane_ExploreLog");
            int before = Diamonds();
            game.Click(Panel + "Btn_ExploreStart");
            // Collecting pays exactly the logged diamond count, and the button returns to Explore.
            game.WaitUntil(() => Diamonds() == before + int.Parse(diamonds));
            Assert.Contains("ExploreBtnInfo text=\"Explore\"", game.Show());

            // an expedition recalled brings nothing and the crew reorganizes
            game.Click(Panel + "Btn_ExploreStart");
            game.Click(Panel + "Btn_ExploreStart");
            game.WaitUntil(() => game.Show().Contains("Recall the expedition?"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("ExploreBtnInfo text=\"The crew is reorganizing.\""));
        }
    }

    [Fact]
    public void ASpaceMigrationStartsOverOnANewPlanetKeepingTheDiamondsAndGivesItsBonus()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            // 7 diamonds granted before the migration are still 7 after it.
            DiamondChange2Server.ChangeDiamond(7, "test");
            game.WaitUntil(() => Diamonds() == 7);
            game.Wait(1f);
            MigrateInfo offer = SpaceMigrate(game);
            // The planet count is 1, and migrantCost equals the m_LevelCost of the offer's livable
            // row; the planet's first effect is described in the text.
            Assert.Equal(1, PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum);
            Assert.Equal(7, Diamonds());
            Assert.Equal(DataGenerateManager<LivableDataGenerate>.GetData(offer.livableKey).m_LevelCost, PlayerInfoManager.Instance.PlayerInfo.migrantCost);
            var effect = DataGenerateManager<SpaceMigrationEffectDataGenerate>.GetData(offer.effectKey[0]);
            // The building list starts over at Cave in the Ancient era, with 0 civilization and no
            // Starship.
            game.WaitUntil(() => game.Show().Contains("lock/Img_LockBG/txt_LockName text=\"Cave\""));
            string show = game.Show();
            Assert.Contains("Bg/txt_Content text=\"" + EffectAddManager.GetEffectDescription(effect.m_Effect, effect.m_EffectNumber, effect.m_EffectParameter) + "\"", show);
            Assert.Contains("txt_Era text=\"Ancient Era\"", show);
            Assert.Contains("txt_Civilization text=\"0\"", show);
            Assert.Equal(0, PlayerInfoManager.Instance.GetBuildingInfo("Starship").Num);
            // The server's copy of the planet count catches up, and the space list has been
            // replaced.
            game.WaitUntil(() => At(server, a => a.userData.migrantPlanetsNum == 1, "cat"));
            Assert.NotSame(offer, MigrateManager.Instance.GetSpaceList()[0]);
        }
    }
}
