/// <summary>
/// Which payment limit an anti-addiction check applied.
/// </summary>
public enum PayLimitType
{
    None,
}
