/// <summary>
/// Diamonds the player got from friends' help today, and the daily limit.
/// </summary>
public class FriendCanGetDiamond2Client : MessageClassInterface
{
    public int currentDiamond;
    public int maxCanGetDiamond;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
