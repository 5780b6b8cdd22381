/// <summary>
/// The research trees.
/// </summary>
public enum DevelopTreeType
{
    None,
    Culture,
    Science,
    Economy,
}
