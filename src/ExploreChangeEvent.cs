/// <summary>
/// Event carrying an explore key and a time flag; Dispatch wraps both values and sends them through
/// GlobalEvent.DispatchTypeEvent.
/// </summary>
public class ExploreChangeEvent
{
    public string key;
    public bool isTime;

    public ExploreChangeEvent(string key, bool isTime)
    {
        this.key = key;
        this.isTime = isTime;
    }

    public static void Dispatch(string key, bool isTime)
    {
        GlobalEvent.DispatchTypeEvent(new ExploreChangeEvent(key, isTime));
    }
}
