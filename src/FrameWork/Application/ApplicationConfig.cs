/// <summary>
/// The boot settings every module receives through SetConfig before its OnInit.
/// </summary>
public class ApplicationConfig
{
    public AppMode appMode;
}
