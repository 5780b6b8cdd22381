/// <summary>
/// Event with no data; Dispatch hands a new instance to GlobalEvent.DispatchTypeEvent.
/// </summary>
public class AutoClickFlotageEvent
{
    public static void Dispatch()
    {
        GlobalEvent.DispatchTypeEvent(new AutoClickFlotageEvent());
    }
}
