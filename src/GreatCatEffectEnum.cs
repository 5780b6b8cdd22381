/// <summary>
/// What tapping a great cat in the Normal state does (PeopleData column ShowEffect).
/// </summary>
public enum GreatCatEffectEnum
{
    None,
    Follower,
    AlwayClick,
    Diamond,
    CivillzationPoint,
    HighReward,
    AdsReward,
}
