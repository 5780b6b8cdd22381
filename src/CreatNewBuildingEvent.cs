/// <summary>
/// Event with no data; Dispatch sends a new instance through GlobalEvent.DispatchTypeEvent.
/// </summary>
public class CreatNewBuildingEvent
{
    public static void Dispatch()
    {
        GlobalEvent.DispatchTypeEvent(new CreatNewBuildingEvent());
    }
}
