/// <summary>
/// Answer to a friend's request for help (AskHelpItem); agreeing gives both players diamonds.
/// </summary>
public class ReplyAskFriendHelp2Server
{
    public string askPlayerID;
    public bool agreeAsk;

    public static void Reply(string askPlayerID, bool agreeAsk)
    {
        NetClientManager.SendMessage(new ReplyAskFriendHelp2Server() { askPlayerID = askPlayerID, agreeAsk = agreeAsk });
    }
}

public class ReplyAskFriendHelp2Client : MessageClassInterface
{
    public UserData askPlayer;
    public UserData replyPlayer;
    public bool agreeAsk;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
