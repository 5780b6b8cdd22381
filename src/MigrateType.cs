/// <summary>
/// Kind of migration offer; Explore only names the galaxy tab of MigrateWindow.
/// </summary>
public enum MigrateType
{
    Move,
    Space,
    Explore
}
