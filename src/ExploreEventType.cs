/// <summary>
/// Kind of an expedition log entry: a gain, a loss, plain progress, or the expedition called back.
/// </summary>
public enum ExploreEventType
{
    Income,
    Damage,
    Process,
    Stop
}
