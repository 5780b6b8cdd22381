/// <summary>
/// Answer to a friend request from askPlayerID (AddFriendItem).
/// </summary>
public class ReplyAskFriend2Server
{
    public string askPlayerID;
    public bool agreeAsk;

    public static void Reply(string askPlayerID, bool agreeAsk)
    {
        NetClientManager.SendMessage(new ReplyAskFriend2Server() { askPlayerID = askPlayerID, agreeAsk = agreeAsk });
    }
}

/// <summary>
/// Sent to both players; each side's FriendInfo holds the help flags the other side starts with.
/// </summary>
public class ReplyAskFriend2Client : MessageClassInterface
{
    public bool agreeAsk;
    public UserData askPlayer;
    public UserData replyPlayer;
    public FriendInfo askPlayerFriendInfo;
    public FriendInfo replyPlayerFriendInfo;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
