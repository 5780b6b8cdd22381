/// <summary>
/// The server unlocks a head portrait or a great cat (key) for the player.
/// </summary>
public class UnlockFunction2Client : MessageClassInterface
{
    public UnlockFunctionType type;
    public string key;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
