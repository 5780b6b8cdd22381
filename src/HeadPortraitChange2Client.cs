/// <summary>
/// The server confirms the player's new head portrait.
/// </summary>
public class HeadPortraitChange2Client : MessageClassInterface
{
    public string headPortraitKey;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

/// <summary>
/// Asks the server to show headPortraitKey as the player's head; the reply is HeadPortraitChange2Client.
/// </summary>
public class HeadPortraitChange2Server
{
    public string headPortraitKey;

    public static void ChangeHead(string headPortraitKey)
    {
        HeadPortraitChange2Server msg = new HeadPortraitChange2Server();
        msg.headPortraitKey = headPortraitKey;
        NetClientManager.SendMessage(msg);
    }
}
