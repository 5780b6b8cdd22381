public class AskFriendHelp2Server
{
    public string playerID;

    public static void AskHelp(string playerID)
    {
        NetClientManager.SendMessage(new AskFriendHelp2Server() { playerID = playerID });
    }
}

/// <summary>
/// Sent to both players: userData is the one asking, playerID the friend asked.
/// </summary>
public class AskFriendHelp2Client : MessageClassInterface
{
    public UserData userData;
    public string playerID;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
