/// <summary>
/// Build mode that ApplicationManager passes to every module through ApplicationConfig.
/// </summary>
public enum AppMode
{
    Debug,
    Release,
}
