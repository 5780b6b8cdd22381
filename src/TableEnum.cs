/// <summary>
/// What a great event (achievement) is about: a table row (BuildData to EraData) or a type described
/// by parameters.
/// </summary>
public enum TableEnum
{
    None,
    BuildData,
    CultureData,
    EconomyData,
    ScienceData,
    EraData,
    AddFriend,
    AddFriendNumReward,
    Migrate,
    SpaceMigration,
    FindFamousPerson,
    DevelopScience,
    DiplomacyReward,
}
