/// <summary>
/// Friend request to the player with this invite code; the server forwards it to that player as
/// AddFriend2Client (code 0, userData = the asker) and answers refusals to the sender.
/// </summary>
public class AddFriend2Server
{
    public string inviteCode;

    public static void AddFriend(string inviteCode)
    {
        NetClientManager.SendMessage(new AddFriend2Server() { inviteCode = inviteCode });
    }
}

/// <summary>
/// Codes: 0 a request from userData, 1 no such player, 2 own code, 3 already friends, 4 friend list
/// full. They are friend-list answers with their own hints in FriendWindow, not server error codes,
/// so the message is not a CodeMessageBase.
/// </summary>
public class AddFriend2Client : MessageClassInterface
{
    public int code;
    public UserData userData;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
