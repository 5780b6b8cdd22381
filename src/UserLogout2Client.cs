/// <summary>
/// The server ends this session (the account logged in elsewhere or was logged out).
/// </summary>
public class UserLogout2Client : MessageClassInterface
{
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
