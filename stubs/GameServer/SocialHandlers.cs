// Stand-in for the game's server: friends (requests and their answers, help and its notifications, deletes) and the daily sign-in.
using System;
using System.Collections.Generic;

/// <summary>
/// A player's friend limits, the notifications kept for it, and its sign-in page.
/// </summary>
public partial class Account
{
    public const int c_maxFriends = 20;
    /// <summary>Diamonds a player can get from friends' help in a day.</summary>
    public const int c_maxFriendDiamond = 5;

    public List<NotificationData> notifications = new List<NotificationData>();
    public SignInData signIn;
    /// <summary>The day the sign-in page's first day fell on.</summary>
    public DateTime signInStart;

    public Account()
    {
        friends.maxAddFriendNum = c_maxFriends;
        friends.maxCanGetDiamond = c_maxFriendDiamond;
    }

    public FriendInfoData FindFriend(string userID)
    {
        return friends.myFriends.Find(f => f.userData.ID == userID);
    }
}

public partial class GameServer
{
    public const string c_friendHelpNotification = "FriendHelp";
    /// <summary>What an answered request for help gives the asker (its client pays the same itself when online).</summary>
    public const int c_askerHelpDiamond = 1;
    public const int c_retroactiveTimes = 2;
    /// <summary>Diamonds of the sign-in page's seven days; an ad doubles a day's claim.</summary>
    public static readonly int[] SignInDiamonds = { 5, 10, 15, 20, 25, 30, 50 };

    DateTime m_friendDay = DateTime.Today;
    int m_nextNid = 1;

    void SocialHandlers()
    {
        On<AddFriend2Server>(OnAddFriend);
        On<ReplyAskFriend2Server>(OnReplyAskFriend);
        On<DeleteFriend2Server>(OnDeleteFriend);
        On<AskFriendHelp2Server>(OnAskFriendHelp);
        On<ReplyAskFriendHelp2Server>(OnReplyAskFriendHelp);
        On<ReceiveNotification2Server>(OnReceiveNotification);
        On<GetSignInData2Server>((connection, msg) => connection.Send(new SignInData2Client() { data = SignInPage(connection.account) }));
        On<ConfirmSignIn2Server>(OnConfirmSignIn);
    }

    /// <summary>
    /// A new day clears everyone's friend diamonds and help of the day before.
    /// </summary>
    void FriendDay()
    {
        if (m_friendDay == DateTime.Today)
        {
            return;
        }
        m_friendDay = DateTime.Today;
        foreach (Account account in Accounts.Values)
        {
            account.friends.currentDiamond = 0;
            account.friends.friendAskHelp.Clear();
            foreach (FriendInfoData friend in account.friends.myFriends)
            {
                friend.sendHelp = false;
                friend.beHelped = false;
            }
        }
    }

    /// <summary>
    /// Forwards the request to the player with that invite code (code 0, the asker's data); a refusal
    /// goes back to the sender: 1 no such player, 2 own code, 3 already friends, 4 friend list full.
    /// </summary>
    void OnAddFriend(Connection connection, AddFriend2Server msg)
    {
        Account sender = connection.account;
        Account target = null;
        foreach (Account account in Accounts.Values)
        {
            if (account.userData.inviteCode == msg.inviteCode)
            {
                target = account;
            }
        }
        int code = 0;
        if (target == null) code = 1;
        else if (target == sender) code = 2;
        else if (sender.FindFriend(target.userData.ID) != null) code = 3;
        else if (sender.friends.myFriends.Count >= sender.friends.maxAddFriendNum) code = 4;
        if (code != 0)
        {
            connection.Send(new AddFriend2Client() { code = code });
            return;
        }
        if (!target.friends.askAddFriend.Exists(f => f.userData.ID == sender.userData.ID))
        {
            target.friends.askAddFriend.Add(new FriendInfoData() { userData = sender.userData });
            target.Send(new AddFriend2Client() { userData = sender.userData });
        }
    }

    /// <summary>
    /// The answer to a pending request: both players hear it, and an agreement makes them friends.
    /// </summary>
    void OnReplyAskFriend(Connection connection, ReplyAskFriend2Server msg)
    {
        Account replier = connection.account;
        FriendInfoData request = replier.friends.askAddFriend.Find(f => f.userData.ID == msg.askPlayerID);
        Account asker = FindUser(msg.askPlayerID);
        if (request == null || asker == null)
        {
            return;
        }
        replier.friends.askAddFriend.Remove(request);
        asker.friends.askAddFriend.RemoveAll(f => f.userData.ID == replier.userData.ID);
        ReplyAskFriend2Client reply = new ReplyAskFriend2Client() { agreeAsk = msg.agreeAsk, askPlayer = asker.userData, replyPlayer = replier.userData };
        if (msg.agreeAsk && replier.FindFriend(asker.userData.ID) == null)
        {
            replier.friends.myFriends.Add(new FriendInfoData() { userData = asker.userData });
            asker.friends.myFriends.Add(new FriendInfoData() { userData = replier.userData });
            reply.askPlayerFriendInfo = new FriendInfo();
            reply.replyPlayerFriendInfo = new FriendInfo();
        }
        else
        {
            reply.agreeAsk = false;
        }
        replier.Send(reply);
        asker.Send(reply);
    }

    /// <summary>
    /// Both players lose each other; each hears the other's ID (code 1 to the sender if they were not friends).
    /// </summary>
    void OnDeleteFriend(Connection connection, DeleteFriend2Server msg)
    {
        Account sender = connection.account;
        Account other = FindUser(msg.userID);
        if (other == null || sender.FindFriend(msg.userID) == null)
        {
            connection.Send(new DeleteFriend2Client() { code = 1, userID = msg.userID });
            return;
        }
        sender.friends.myFriends.RemoveAll(f => f.userData.ID == other.userData.ID);
        other.friends.myFriends.RemoveAll(f => f.userData.ID == sender.userData.ID);
        sender.Send(new DeleteFriend2Client() { userID = other.userData.ID });
        other.Send(new DeleteFriend2Client() { userID = sender.userData.ID });
    }

    /// <summary>
    /// The friend is asked (now if online, else in its data at the next login); both players hear it.
    /// </summary>
    void OnAskFriendHelp(Connection connection, AskFriendHelp2Server msg)
    {
        FriendDay();
        Account sender = connection.account;
        FriendInfoData friend = sender.FindFriend(msg.playerID);
        Account other = FindUser(msg.playerID);
        if (friend == null || other == null || friend.sendHelp)
        {
            return;
        }
        friend.sendHelp = true;
        other.friends.friendAskHelp.Add(sender.userData);
        AskFriendHelp2Client ask = new AskFriendHelp2Client() { userData = sender.userData, playerID = other.userData.ID };
        sender.Send(ask);
        other.Send(ask);
    }

    /// <summary>
    /// The answer to a friend's request for help. Both clients pay their diamonds themselves when they
    /// hear an agreement; an asker away gets a notification whose reward pays its share instead. The
    /// asker's diamonds from friends today are counted up to the daily limit.
    /// </summary>
    void OnReplyAskFriendHelp(Connection connection, ReplyAskFriendHelp2Server msg)
    {
        FriendDay();
        Account replier = connection.account;
        Account asker = FindUser(msg.askPlayerID);
        if (asker == null || replier.friends.friendAskHelp.RemoveAll(u => u.ID == msg.askPlayerID) == 0)
        {
            return;
        }
        FriendInfoData friend = asker.FindFriend(replier.userData.ID);
        if (friend != null)
        {
            friend.beHelped = msg.agreeAsk;
            friend.sendHelp = msg.agreeAsk;
        }
        ReplyAskFriendHelp2Client reply = new ReplyAskFriendHelp2Client() { askPlayer = asker.userData, replyPlayer = replier.userData, agreeAsk = msg.agreeAsk };
        replier.Send(reply);
        if (!msg.agreeAsk)
        {
            asker.Send(reply);
            return;
        }
        PlayerFriendsData friends = asker.friends;
        friends.currentDiamond = Math.Min(friends.maxCanGetDiamond, friends.currentDiamond + c_askerHelpDiamond);
        if (asker.connection != null)
        {
            asker.Send(reply);
            asker.Send(new FriendCanGetDiamond2Client() { currentDiamond = friends.currentDiamond, maxCanGetDiamond = friends.maxCanGetDiamond });
        }
        else
        {
            asker.notifications.Add(new NotificationData() { nid = (m_nextNid++).ToString(), notificationType = c_friendHelpNotification, time = DateTime.Now.Ticks });
        }
    }

    /// <summary>
    /// The notifications kept for the player, one message each (called when it asks for its data).
    /// </summary>
    void SendNotifications(Account account)
    {
        foreach (NotificationData data in account.notifications)
        {
            account.Send(new GameNotificationData2Client() { recordTime = data.time, notificationType = data.notificationType, datas = new List<NotificationData>() { data } });
        }
    }

    /// <summary>
    /// Takes a notification's reward once: the notification comes back marked received, with its reward.
    /// </summary>
    void OnReceiveNotification(Connection connection, ReceiveNotification2Server msg)
    {
        NotificationData data = connection.account.notifications.Find(n => n.nid == msg.nid);
        if (data == null || data.receiveState != NotificationReceiveState.None)
        {
            return;
        }
        data.receiveState = NotificationReceiveState.Received;
        connection.Send(new GameNotificationData2Client() { recordTime = data.time, notificationType = data.notificationType, datas = new List<NotificationData>() { data } });
        GameRewardDataChange2Client reward = new GameRewardDataChange2Client();
        reward.rewardDatas.Add(new GameRewardData() { rewardType = EffectEnum.GiveDiamond.ToString(), number = c_askerHelpDiamond, reason = "FriendHelp" });
        connection.Send(reward);
    }

    /// <summary>
    /// The player's sign-in page as of today: a new page of seven days starts on the first day and after
    /// the seventh; todaySignInIndex counts the days since its start.
    /// </summary>
    SignInData SignInPage(Account account)
    {
        int today = (DateTime.Today - account.signInStart).Days;
        if (account.signIn == null || today >= SignInDiamonds.Length)
        {
            account.signInStart = DateTime.Today;
            today = 0;
            account.signIn = new SignInData() { batchIndex = account.signIn == null ? 0 : account.signIn.batchIndex + 1, batchTotalRetroactiveTimes = c_retroactiveTimes };
            for (int i = 0; i < SignInDiamonds.Length; i++)
            {
                SignInItemData item = new SignInItemData() { index = i };
                item.rewardData = new GameRewardData() { rewardType = EffectEnum.GiveDiamond.ToString(), number = SignInDiamonds[i], reason = "SignIn" };
                SignInItemExtraData extra = new SignInItemExtraData() { double_num = 2, diamond_doubleReward = SignInDiamonds[i], signInLabelType = i == SignInDiamonds.Length - 1 ? SignInLabelType.Hot : SignInLabelType.None };
                item.extraData["SignInItemExtraData"] = JsonUtils.ToJson(extra);
                account.signIn.itemDatas.Add(item);
            }
        }
        account.signIn.todaySignInIndex = today;
        account.signIn.leftTimeNextSign = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
        return account.signIn;
    }

    /// <summary>
    /// Signs today (its reward times rewardAddMultiple, at most the day's double_num) or, as a make-up
    /// while make-ups are left, a missed earlier day; a day signed already gives nothing. The page
    /// comes back either way, then the reward.
    /// </summary>
    void OnConfirmSignIn(Connection connection, ConfirmSignIn2Server msg)
    {
        SignInData page = SignInPage(connection.account);
        SignInItemData item = page.itemDatas.Find(i => i.index == msg.signInIndex);
        bool can = item != null && !item.hasRetroactive && (msg.retroactiveState
            ? item.index < page.todaySignInIndex && page.batchNowRetroactiveTimes < page.batchTotalRetroactiveTimes
            : item.index == page.todaySignInIndex);
        if (can)
        {
            item.hasRetroactive = true;
            page.batchSignInTimes++;
            if (msg.retroactiveState)
            {
                page.batchNowRetroactiveTimes++;
            }
        }
        connection.Send(new SignInData2Client() { data = page });
        if (can)
        {
            int multiple = msg.retroactiveState ? 1 : Math.Max(1, Math.Min(msg.rewardAddMultiple, JsonUtils.FromJson<SignInItemExtraData>(item.extraData["SignInItemExtraData"]).double_num));
            GameRewardDataChange2Client reward = new GameRewardDataChange2Client();
            reward.rewardDatas.Add(new GameRewardData() { rewardType = item.rewardData.rewardType, number = item.rewardData.number * multiple, reason = item.rewardData.reason });
            connection.Send(reward);
        }
    }
}
