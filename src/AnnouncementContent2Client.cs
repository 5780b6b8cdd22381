/// <summary>
/// An announcement pushed by the server (pre-login notices are built locally with an empty id).
/// </summary>
public class AnnouncementContent2Client : MessageClassInterface
{
    public string id;
    public string titleName;
    public string content;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
