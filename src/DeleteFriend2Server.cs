public class DeleteFriend2Server
{
    public string userID;

    public static void SendMessage(string userID)
    {
        NetClientManager.SendMessage(new DeleteFriend2Server() { userID = userID });
    }
}

/// <summary>
/// Sent to both players with the other one's userID; a non-zero code means they were not friends.
/// </summary>
public class DeleteFriend2Client : CodeMessageBase
{
    public string userID;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
