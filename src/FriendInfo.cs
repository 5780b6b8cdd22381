/// <summary>
/// Help state between two new friends, as the server sends it with an accepted friend request.
/// </summary>
public class FriendInfo
{
    public bool beHelped;
    public bool sendHelp;
}
