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
