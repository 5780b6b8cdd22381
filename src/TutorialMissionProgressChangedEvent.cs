/// <summary>
/// Carries a mission key, current and maximum progress, and a completion flag, all read-only after
/// construction; the flag is passed in rather than derived from the progress. Dispatch builds one
/// and sends it through GlobalEvent.DispatchTypeEvent.
/// </summary>
public class TutorialMissionProgressChangedEvent
{
    public string Key { get; private set; }
    public int CurProgress { get; private set; }
    public int MaxProgress { get; private set; }
    public bool IsComplete { get; private set; }

    public TutorialMissionProgressChangedEvent(string key, int curProgress, int maxProgress, bool isComplete)
    {
        Key = key;
        CurProgress = curProgress;
        MaxProgress = maxProgress;
        IsComplete = isComplete;
    }

    public static void Dispatch(string key, int curProgress, int maxProgress, bool isComplete)
    {
        GlobalEvent.DispatchTypeEvent(new TutorialMissionProgressChangedEvent(key, curProgress, maxProgress, isComplete));
    }
}
