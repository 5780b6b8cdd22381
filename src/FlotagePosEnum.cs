/// <summary>
/// The layer of a building a floater flies in: the sky behind it, the middle or close in front.
/// </summary>
public enum FlotagePosEnum
{
    Sky,
    Middle,
    Close,
}
