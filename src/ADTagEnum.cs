/// <summary>
/// Where a rewarded ad is offered; the name is the ADData key and the tag handed to the SDK.
/// </summary>
public enum ADTagEnum
{
    FreeDiamond,
    NextLoginReward,
    OutLineReward,
    TimeReward,
    Get5MinutesReward,
    GreatnessCatAward,
    Roulette,
    RouletteAddPhy,
    SignIn,
    SkillCD,
    BreakCreateCat,
    BuildingSpeedUp,
}
