/// <summary>
/// Where the guide window shows the talking cat (GuideData column TalkerPos).
/// </summary>
public enum TalkerPosition
{
    None,
    Left,
    Right,
}
