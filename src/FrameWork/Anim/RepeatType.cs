/// <summary>
/// Once: the tween runs one pass. PingPang: it runs repeatCount passes (-1: until stopped), every
/// other one backwards.
/// </summary>
public enum RepeatType
{
    Once,
    PingPang,
}
