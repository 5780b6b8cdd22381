/// <summary>
/// The player's real-name verification state (RequestRealNameState2Client).
/// </summary>
public enum RealNameStatus
{
    NotNeed,
}
