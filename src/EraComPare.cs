/// <summary>
/// The current era compared with another one: Less means that era is not reached yet.
/// </summary>
public enum EraComPare
{
    Less,
    Equal,
    Greater,
}
