/// <summary>
/// Result of comparing two ScienceNum values.
/// </summary>
public enum CompireResult
{
    Greater,
    Less,
    Equal,
}
