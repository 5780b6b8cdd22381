/// <summary>
/// Asks for the player's data after a successful login.
/// </summary>
public class RequestPlayerData2Server
{
}

/// <summary>
/// The player's data, friends and the server time (Unix seconds).
/// </summary>
public class RequestPlayerData2Client : MessageClassInterface
{
    public UserData userData;
    public PlayerFriendsData frendsData;
    public long serviceTime;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
