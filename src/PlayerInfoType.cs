/// <summary>
/// The three output groups of the player bonus window; names are used in sprite names and language keys.
/// </summary>
public enum PlayerInfoType
{
    Building,
    Floatge,
    MiaoMiao,
}
