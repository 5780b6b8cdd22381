/// <summary>
/// What a tutorial mission counts (the "MissionType" column of the TutorialMission table).
/// </summary>
public enum TutorialMissionTypeEnum
{
    DevelopeLevelGreater,
    BuildingLevelGreater,
    RoulettePlayTimes,
    SkillLevelGreater,
    CollectionFishTimes,
    ClaimAchievementTimes,
    Sign,
    Shopping,
    MakeFriend,
    GetGreatnessCatRequest,
    GetGreatnessCatPopAward,
    GetCurrencyDiamondTimes,
    GetCurrencyMetalTimes,
    GetCurrencyCivilizationTimes,
    ClickFlotageTimes,
    ExpelTheifTimes,
    BreakOutCreateCatTimes,
    EraGreater
}
