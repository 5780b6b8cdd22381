/// <summary>
/// Look of the reward pop-up.
/// </summary>
public enum RewardTyppe
{
    Normal,
}
