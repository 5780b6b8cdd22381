/// <summary>
/// The layer a window is put in. Void windows (overlays such as the guide) are drawn above the
/// Normal ones and are not counted as the window the player is looking at.
/// </summary>
public enum UIType
{
    Normal,
    Void,
}
