/// <summary>
/// Raised when the real-name state stops play: the state, the text to show and the limit hit.
/// </summary>
public class RealNameLimitEvent
{
    public RequestRealNameState2Client realNameData;
    public string describ;
    public RealNameLimitType realNameLimitType;
}
