/// <summary>
/// Event carrying one achievement config entry, read-only after construction; Dispatch wraps the
/// given config, which may be any reference including null, and sends it through
/// GlobalEvent.DispatchTypeEvent.
/// </summary>
public class ClaimAchevementAwardEvent
{
    public AchievementHistoryDataGenerate Config { get; private set; }

    public ClaimAchevementAwardEvent(AchievementHistoryDataGenerate config)
    {
        Config = config;
    }

    public static void Dispatch(AchievementHistoryDataGenerate config)
    {
        GlobalEvent.DispatchTypeEvent(new ClaimAchevementAwardEvent(config));
    }
}
