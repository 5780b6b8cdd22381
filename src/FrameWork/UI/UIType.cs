/// <summary>
/// The layer a window is put in, bottom to top. Void windows (overlays such as the guide) are
/// drawn on top and are not counted as the window the player is looking at.
/// </summary>
public enum UIType
{
    GameUI,
    Fixed,
    Normal,
    TopBar,
    PopUp,
    Void,
}
