/// <summary>
/// The server's friend bonus to building output, in percent.
/// </summary>
public class ChangeResourceYieldEfficiency2Client : MessageClassInterface
{
    public float addEffic;

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}
