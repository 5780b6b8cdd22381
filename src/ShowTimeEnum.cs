/// <summary>
/// The hours a floater may come in: any time, by day (07 to 17) or by night.
/// </summary>
public enum ShowTimeEnum
{
    NotLimit,
    OnlyDay,
    OnlyNight,
}
