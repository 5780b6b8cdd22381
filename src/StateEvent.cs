/// <summary>
/// Two event classes each carry one string key, and each has a static method that wraps a key in a
/// new instance and passes it to GlobalEvent.DispatchTypeEvent.
/// </summary>
public class BuildingInfoChangeEvent {
    public string key;

    public BuildingInfoChangeEvent(string l_key)
    {
        key = l_key;
    }
    public static void Dispatch(string l_key)
    {
        GlobalEvent.DispatchTypeEvent(new BuildingInfoChangeEvent(l_key));
    }
}


public class FlogateTestEvent
{
    public string key;
    public FlogateTestEvent(string key) {
        this.key = key;
    }
    /// <summary>
    /// Works like BuildingInfoChangeEvent.Dispatch and creates a fresh instance on every call.
    /// </summary>
    public static void Diapatch(string key)
    {
        GlobalEvent.DispatchTypeEvent(new FlogateTestEvent(key));
    }
}
