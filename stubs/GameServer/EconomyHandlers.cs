// Stand-in for the game's server: diamonds, goods, the rank list, name and head, redeem codes, the first-purchase award, game events.
using System;
using System.Collections.Generic;
using System.IO;

public partial class GameServer
{
    public const int c_notEnoughDiamondCode = 20300;
    public const int c_unknownRedeemCodeCode = 20400;
    public const int c_usedRedeemCodeCode = 20401;
    public const int c_noFirstBuyAwardCode = 20500;

    /// <summary>The redeem codes the server holds and the rewards each gives (once a player).</summary>
    public readonly Dictionary<string, List<GameRewardData>> RedeemCodes = new Dictionary<string, List<GameRewardData>>()
    {
        { "WELCOME", new List<GameRewardData>()
            {
                new GameRewardData() { rewardType = "GiveDiamond", number = 20, reason = "RemeedCode" },
                new GameRewardData() { rewardType = "RareMetals", number = 1 },
            }
        },
    };

    void EconomyHandlers()
    {
        On<DiamondChange2Server>((connection, msg) => ChangeDiamond(connection.account, msg.changeNum, msg.reason));
        On<BuyProp2Server>((connection, msg) =>
        {
            int cost = int.Parse(ReadTable("GoodsData", "Price")[msg.key]) * msg.number;
            BuyProp2Client reply = new BuyProp2Client() { key = msg.key, number = msg.number };
            if (connection.account.userData.diamond < cost)
            {
                reply.code = c_notEnoughDiamondCode;
            }
            else
            {
                ChangeDiamond(connection.account, -cost, "BuyProp_" + msg.key);
            }
            connection.Send(reply);
        });
        On<RankListData2Server>((connection, msg) =>
        {
            List<UserData> players = new List<UserData>();
            foreach (Account account in Accounts.Values)
            {
                players.Add(account.userData);
            }
            players.Sort((a, b) => new BigNumber(b.population) > new BigNumber(a.population) ? 1 : new BigNumber(b.population) < new BigNumber(a.population) ? -1 : 0);
            RankListData2Client reply = new RankListData2Client();
            for (int i = 0; i < players.Count; i++)
            {
                reply.allRankList.Add(new RankItemData() { userData = players[i], rank = i + 1 });
            }
            connection.Send(reply);
        });
        On<PlayerRename2Server>((connection, msg) =>
        {
            connection.account.userData.nickName = msg.newName;
            connection.account.userData.renameTimes++;
            connection.Send(new PlayerRename2Client() { newName = msg.newName });
        });
        On<HeadPortraitChange2Server>((connection, msg) =>
        {
            connection.account.userData.headPortrait = msg.headPortraitKey;
            connection.Send(new HeadPortraitChange2Client() { headPortraitKey = msg.headPortraitKey });
        });
        On<RemeedCodeUse2Server>((connection, msg) =>
        {
            List<GameRewardData> rewards;
            RemeedCodeUse2Client reply = new RemeedCodeUse2Client();
            if (!RedeemCodes.TryGetValue(msg.code ?? "", out rewards))
            {
                reply.code = c_unknownRedeemCodeCode;
            }
            else if (!connection.account.usedRedeemCodes.Add(msg.code))
            {
                reply.code = c_usedRedeemCodeCode;
            }
            else
            {
                // the rewards are granted the way the server grants any reward
                connection.Send(new GameRewardDataChange2Client() { rewardDatas = rewards });
                reply.rewardDatas = rewards;
            }
            connection.Send(reply);
        });
        On<GetFirstBuyAward2Server>((connection, msg) =>
        {
            Account account = connection.account;
            if (account.firstChargeAwardStatus != FirstChargeAwardType.CanGet)
            {
                connection.Send(new GetFirstBuyAward2Client() { code = c_noFirstBuyAwardCode });
                return;
            }
            account.firstChargeAwardStatus = FirstChargeAwardType.Geted;
            SendFirstBuyInfo(connection);
            ChangeDiamond(account, int.Parse(ReadTable("DiamondShopData", "num")[msg.awardID]), "FirstBuyAward");
            connection.Send(new GetFirstBuyAward2Client());
        });
        On<GameEventTrigger2Server>((connection, msg) => connection.account.gameEvents.Add(msg.eventName + ":" + msg.value));
    }

    /// <summary>
    /// Changes the player's diamonds by change unless that would leave fewer than none, and tells the
    /// client the total (a refused change is answered with the code and no change).
    /// </summary>
    void ChangeDiamond(Account account, int change, string reason)
    {
        DiamondChange2Client reply = new DiamondChange2Client() { reason = reason };
        if (account.userData.diamond + change < 0)
        {
            reply.code = c_notEnoughDiamondCode;
        }
        else
        {
            account.userData.diamond += change;
            reply.changeNum = change;
        }
        reply.nowDiamond = account.userData.diamond;
        account.Send(reply);
    }

    /// <summary>
    /// The first-purchase state: the goods whose first purchase counts double and the award's state.
    /// </summary>
    public void SendFirstBuyInfo(Connection connection)
    {
        FirstBuyInfo2Client info = new FirstBuyInfo2Client() { firstChargeAwardStatus = connection.account.firstChargeAwardStatus };
        foreach (KeyValuePair<string, string> row in ReadTable("DiamondShopData", "FirstBuyDouble"))
        {
            if (row.Value == "true")
            {
                info.firstBuyDouble.Add(row.Key);
            }
        }
        connection.Send(info);
    }

    /// <summary>
    /// Pushes the player's online state, era and output to its online friends.
    /// </summary>
    public void PushOnlineState(Account account)
    {
        UserData user = account.userData;
        PlayerOnlineState2Client state = new PlayerOnlineState2Client()
        {
            playerID = user.ID, onlineState = user.onlineState, era = user.era, population = user.population,
            popuAddSpeed = user.popuAddSpeed, migrantPlanetsNum = user.migrantPlanetsNum, greatestWonderData = user.greatestWonderData
        };
        foreach (FriendInfoData friend in account.friends.myFriends)
        {
            Account other = FindUser(friend.userData.ID);
            if (other != null)
            {
                other.Send(state);
            }
        }
    }

    /// <summary>
    /// Ends the player's session (its account logged in elsewhere).
    /// </summary>
    public void Logout(Account account)
    {
        account.Send(new UserLogout2Client());
    }

    /// <summary>
    /// One column of a game data table (Assets/Resources/Data), by row key: the server reads the same
    /// prices and amounts as the client.
    /// </summary>
    static Dictionary<string, string> ReadTable(string table, string column)
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Assets", "Resources", "Data", table + ".txt")))
        {
            dir = dir.Parent;
        }
        string[] lines = File.ReadAllLines(Path.Combine(dir.FullName, "Assets", "Resources", "Data", table + ".txt"));
        int index = Array.IndexOf(lines[0].Split('\t'), column);
        Dictionary<string, string> values = new Dictionary<string, string>();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            if (cells.Length > index)
            {
                values[cells[0]] = cells[index];
            }
        }
        return values;
    }
}

public partial class Account
{
    public FirstChargeAwardType firstChargeAwardStatus = FirstChargeAwardType.NotEnough;
    public HashSet<string> usedRedeemCodes = new HashSet<string>();
    /// <summary>The game events the client reported ("name:value").</summary>
    public List<string> gameEvents = new List<string>();
}
