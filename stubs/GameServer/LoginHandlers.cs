// Stand-in for the game's server: the login path (login, player data, save check and upload, player state, reports, recommended players).
using System;
using System.Collections.Generic;

public partial class GameServer
{
    public const int c_wrongPasswordCode = 20001;
    public const int c_frozenCode = 20004;

    /// <summary>The reports received, each id once.</summary>
    public readonly List<ClientReport2Server> Reports = new List<ClientReport2Server>();
    readonly HashSet<string> m_reportIDs = new HashSet<string>();
    int m_nextUserID = 100001;

    void LoginHandlers()
    {
        On<UserLogin2Server>(OnLogin);
        On<RequestPlayerData2Server>((connection, msg) =>
        {
            connection.Send(new RequestPlayerData2Client()
            {
                userData = connection.account.userData,
                frendsData = connection.account.friends,
                serviceTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            });
            SendFirstBuyInfo(connection);
            SendNotifications(connection.account);
        });
        On<CheckRecord2Server>(OnCheckRecord);
        On<UploadRecord2Server>((connection, msg) =>
        {
            connection.account.saves[msg.dataType] = msg.value;
            connection.account.saveVersion = Math.Max(connection.account.saveVersion, msg.localRecordVesion);
        });
        On<PlayerData2Server>((connection, msg) =>
        {
            UserData user = connection.account.userData;
            user.era = msg.era;
            user.population = msg.population;
            user.popuAddSpeed = msg.popuAddSpeed;
            user.migrantPlanetsNum = msg.migrantPlanetsNum;
            user.greatestWonderData = msg.greatestWonderData;
        });
        On<ClientReport2Server>((connection, msg) =>
        {
            // a report sent again (its answer was lost) is kept once
            if (m_reportIDs.Add(msg.id))
            {
                Reports.Add(msg);
            }
            connection.Send(new ClientReport2Client() { id = msg.id });
        });
        On<RecommendFriend2Server>((connection, msg) =>
        {
            RecommendFriend2Client reply = new RecommendFriend2Client();
            foreach (Account other in Accounts.Values)
            {
                if (other != connection.account && !connection.account.friends.myFriends.Exists(f => f.userData.ID == other.userData.ID))
                {
                    reply.infos.Add(other.userData);
                }
            }
            connection.Send(reply);
        });
    }

    /// <summary>
    /// A new account name makes a new player; a known one must give its password.
    /// </summary>
    void OnLogin(Connection connection, UserLogin2Server msg)
    {
        Account account;
        if (!Accounts.TryGetValue(msg.account, out account))
        {
            account = AddAccount(msg.account, msg.password);
        }
        UserLogin2Client reply = new UserLogin2Client();
        if (account.password != msg.password)
        {
            reply.code = c_wrongPasswordCode;
        }
        else if (account.frozen)
        {
            reply.code = c_frozenCode;
        }
        else
        {
            reply.user = new User() { userID = account.userData.ID };
            reply.reloginState = connection.account == account;
            if (connection.account != null && connection.account != account)
            {
                // this connection leaves the player it was
                GoOffline(connection);
            }
            if (account.connection != null && account.connection != connection)
            {
                // the session on the other connection ends; that client no longer acts for the player
                Logout(account);
                account.connection.account = null;
            }
            connection.account = account;
            account.connection = connection;
            account.userData.onlineState = true;
        }
        connection.Send(reply);
        if (reply.code == 0)
        {
            PushOnlineState(account);
        }
    }

    /// <summary>
    /// The connection's player goes offline if this is still its connection, and its online friends are told.
    /// </summary>
    void GoOffline(Connection connection)
    {
        Account account = connection.account;
        if (account != null && account.connection == connection)
        {
            account.connection = null;
            account.userData.onlineState = false;
            PushOnlineState(account);
        }
    }

    /// <summary>
    /// A new player with the client's starting values.
    /// </summary>
    public Account AddAccount(string name, string password)
    {
        Account account = new Account() { name = name, password = password };
        string id = (m_nextUserID++).ToString();
        account.userData.ID = id;
        account.userData.nickName = name;
        account.userData.inviteCode = "C" + id;
        account.userData.diamond = new PlayerInfo().diamond;
        account.userData.era = Era.Ancient;
        account.userData.population = PlayerInfo.c_startPopulation.ToString();
        account.userData.popuAddSpeed = "0";
        Accounts.Add(name, account);
        return account;
    }

    /// <summary>
    /// Sends the saves when the server's are newer than the client's, one file a message, the last one
    /// marked complete; otherwise one message with the server's version ends the check.
    /// </summary>
    void OnCheckRecord(Connection connection, CheckRecord2Server msg)
    {
        Account account = connection.account;
        if (account.saveVersion <= msg.localRecordVesion || account.saves.Count == 0)
        {
            connection.Send(new CheckRecord2Client() { localRecordVesion = account.saveVersion, completeUpdateState = true });
            return;
        }
        int left = account.saves.Count;
        foreach (KeyValuePair<string, string> save in account.saves)
        {
            left--;
            connection.Send(new CheckRecord2Client()
            {
                localRecordVesion = account.saveVersion,
                dataType = save.Key,
                value = save.Value,
                completeUpdateState = left == 0
            });
        }
    }
}
