using System.Collections.Generic;

/// <summary>
/// Asks for a new list of recommended players.
/// </summary>
public class RecommendFriend2Server
{
}

public class RecommendFriend2Client : MessageClassInterface
{
    public List<UserData> infos = new List<UserData>();

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
