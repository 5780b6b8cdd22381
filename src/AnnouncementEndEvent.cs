/// <summary>
/// Event with no data; Dispatch sends a fresh instance through GlobalEvent.DispatchTypeEvent.
/// </summary>
public class AnnouncementEndEvent
{
    public static void Dispatch()
    {
        GlobalEvent.DispatchTypeEvent(new AnnouncementEndEvent());
    }
}
