using System;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SocialTests
{
    const string Items = "FriendWindow/Root/Scroll View/Viewport/Content/";

    /// <summary>
    /// Another player, logged in over the server's TCP as its client would be; its replies are not read.
    /// </summary>
    static Connection Peer(GameServer server, string account)
    {
        var peer = new Connection(new TcpClient("127.0.0.1", server.TcpPort));
        peer.Send(new UserLogin2Server() { account = account, password = "pw" });
        return peer;
    }

    static bool At(GameServer server, Func<Account, bool> check, string account)
    {
        bool result = false;
        server.Do(() => result = server.Accounts.ContainsKey(account) && check(server.Accounts[account]));
        return result;
    }

    static string ID(GameServer server, string account)
    {
        string id = null;
        server.Do(() => id = server.Accounts[account].userData.ID);
        return id;
    }

    static int Diamonds()
    {
        return PlayerInfoManager.Instance.PlayerInfo.diamond;
    }

    /// <summary>
    /// Opens a tab of the friend window from the main screen; a guide it starts is skipped.
    /// </summary>
    static void Friends(GameHarness game, string tab)
    {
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

    [Fact]
    public void E1_FriendFoundByInviteCodeAcceptsThenHelpsAndIsDeleted()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            Connection alice = Peer(server, "alice");
            game.Login("bob", "pw");
            Friends(game, "Btn_AddFriend");
            game.Type("FindFriendItem/InputField_Code", "C" + ID(server, "alice"));
            game.Click("FindFriendItem/Btn_Find");
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Exists(f => f.userData.nickName == "bob"), "alice"));

            alice.Send(new ReplyAskFriend2Server() { askPlayerID = Player.userData.ID, agreeAsk = true });
            game.WaitUntil(() => Player.frendsData.myFriends.Count == 1);
            Friends(game, "Btn_MyFriend");
            Assert.Contains("MyFriendItem/txt_Name text=\"alice\"", game.Show());
            Assert.Contains("FriendsLimit text=\"Friends: 1/20\"", game.Show());

            int diamonds = Diamonds();
            game.Click(Items + "MyFriendItem/Btn_AskHelp");
            game.WaitUntil(() => game.Show().Contains("MyFriendItem/Btn_Asked"));
            Assert.True(At(server, a => a.friends.friendAskHelp.Count == 1, "alice"));
            alice.Send(new ReplyAskFriendHelp2Server() { askPlayerID = Player.userData.ID, agreeAsk = true });
            game.WaitUntil(() => game.Show().Contains("MyFriendItem/Btn_Helped"));
            Assert.Contains("EverydayDiamond text=\"Diamonds from friends today: 1/5\"", game.Show());
            game.WaitUntil(() => Diamonds() == diamonds + 1);

            game.Click(Items + "MyFriendItem/Head");
            game.WaitUntil(() => game.Show().Contains("Remove alice from your friends?"));
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => game.Show().Contains("noFriend text="));
            Assert.True(At(server, a => a.friends.myFriends.Count == 0, "alice"));
        }
    }

    [Fact]
    public void E1_ARequestAndACallForHelpArriveWhilePlayingAndAreAnswered()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            game.Login("alice", "pw");
            Friends(game, "Btn_AddFriend");
            Connection bob = Peer(server, "bob");
            bob.Send(new AddFriend2Server() { inviteCode = Player.userData.inviteCode });
            game.WaitUntil(() => game.Show().Contains("AddFriendItem/txt_Name text=\"bob\""));
            game.Click(Items + "AddFriendItem/Btn_Agree");
            game.WaitUntil(() => At(server, a => a.friends.myFriends.Count == 1, "bob"));

            bob.Send(new AskFriendHelp2Server() { playerID = Player.userData.ID });
            game.WaitUntil(() => FriendWindow.HaveNewFriendInfo());
            Friends(game, "Btn_AskHelp");
            Assert.Contains("AskHelpItem/txt_Name text=\"bob\"", game.Show());
            int diamonds = Diamonds();
            game.Click(Items + "AskHelpItem/Btns/Btn_Help");
            game.WaitUntil(() => Diamonds() == diamonds + 2);
            Assert.True(At(server, a => a.friends.myFriends[0].beHelped, "bob"));

            // helping raised the friendship a level: its gift gives the level's energy
            Friends(game, "Btn_MyFriend");
            Assert.Contains("MyFriendItem/FriendlyLv text=\"2\"", game.Show());
            int energy = PhyManager.Instance.GetPhy();
            game.Click(Items + "MyFriendItem/Btn_FriendIntimacyGift");
            game.WaitUntil(() => PhyManager.Instance.GetPhy() == energy + 1);
            Assert.DoesNotContain("Btn_FriendIntimacyGift", game.Show());
        }
    }

    [Fact]
    public void E1_HelpGivenWhileAwayWaitsAsANotificationWithItsDiamond()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        using (var game = GameHarness.Boot(server))
        {
            Connection alice = Peer(server, "alice");
            Connection bob = Peer(server, "bob");
            game.WaitUntil(() => At(server, a => a.connection != null, "alice") && At(server, a => a.connection != null, "bob"));
            bob.Send(new AddFriend2Server() { inviteCode = "C" + ID(server, "alice") });
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 1, "alice"));
            alice.Send(new ReplyAskFriend2Server() { askPlayerID = ID(server, "bob"), agreeAsk = true });
            game.WaitUntil(() => At(server, a => a.friends.myFriends.Count == 1, "bob"));
            bob.Send(new AskFriendHelp2Server() { playerID = ID(server, "alice") });
            game.WaitUntil(() => At(server, a => a.friends.friendAskHelp.Count == 1, "alice"));
            bob.Close();
            game.WaitUntil(() => At(server, a => a.connection == null, "bob"));
            alice.Send(new ReplyAskFriendHelp2Server() { askPlayerID = ID(server, "bob"), agreeAsk = true });
            game.WaitUntil(() => At(server, a => a.notifications.Count == 1, "bob"));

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
            Connection alice = Peer(server, "alice");
            game.Login("bob", "pw");
            Friends(game, "Btn_AddFriend");
            Assert.Contains("RecommendFriendItem/txt_Name text=\"alice\"", game.Show());
            Connection carol = Peer(server, "carol");
            game.WaitUntil(() => At(server, a => a.connection != null, "carol"));
            game.Click(Items + "RecommendRefreshButtonItem/Button_Refresh");
            game.WaitUntil(() => game.Show().Contains("RecommendFriendItem[1]/txt_Name text=\"carol\""));
            game.Click(Items + "RecommendFriendItem[1]/Btn_Add");
            Assert.Contains("RecommendFriendItem[1]/Btn_Sended", game.Show());
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 1, "carol"));
            carol.Send(new ReplyAskFriend2Server() { askPlayerID = Player.userData.ID, agreeAsk = false });
            game.WaitUntil(() => At(server, a => a.friends.askAddFriend.Count == 0, "carol"));
            game.Wait(1f);
            Assert.Empty(Player.frendsData.myFriends);

            string[] hints = { "No player has this invite code.", "That is your own invite code." };
            string[] codes = { "C1", Player.userData.inviteCode };
            for (int i = 0; i < codes.Length; i++)
            {
                game.Type("FindFriendItem/InputField_Code", codes[i]);
                game.Click("FindFriendItem/Btn_Find");
                game.WaitUntil(() => game.Show().Contains(hints[i]));
            }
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
            server.Do(() => server.Accounts["bob"].friends.myFriends[0].userData = server.Accounts["alice"].userData);
            game.Click("FindFriendItem/Btn_Find");
            game.WaitUntil(() => game.Show().Contains("You are already friends."));
            Assert.True(At(server, a => a.friends.askAddFriend.Count == 0, "alice"));
        }
    }
}
