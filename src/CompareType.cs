/// <summary>
/// Three-way result of comparing a value with another: less, equal or more.
/// </summary>
public enum CompareType
{
    Less,
    Equal,
    More
}
