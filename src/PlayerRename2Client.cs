/// <summary>
/// Server reply to PlayerRename2Server carrying newName, raised as a type event.
/// </summary>
public class PlayerRename2Client : CodeMessageBase
{
    public string newName;

    public override void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
