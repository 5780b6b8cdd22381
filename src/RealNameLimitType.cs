/// <summary>
/// Which anti-addiction limit stopped play.
/// </summary>
public enum RealNameLimitType
{
    ChildNightLimit,
    ChildTimeLimit,
    NoRealNameMaxTimeLimit,
}
