/// <summary>
/// State of one galaxy's expedition, saved in GalaxyInfo.
/// </summary>
public enum ExploreStatus
{
    Lock,
    CanExplore,
    Exploring,
    ExploreSuccess,
    Reorganize
}
