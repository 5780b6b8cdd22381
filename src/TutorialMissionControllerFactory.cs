/// <summary>
/// Maps a mission config to its controller by switching on m_MissionType and passing the same
/// config to the chosen constructor. Each constructor parses the config's mission values at once,
/// so a malformed value fails here rather than later. Some constructors also overwrite the shared
/// player progress with the current level, era or sign-in state. A type without a case throws
/// NotImplementedException, so a new mission type needs a case here as well as a controller. The
/// returned controller receives no events until its AddEvent is called.
/// </summary>
public class TutorialMissionControllerFactory
{
    public static TutorialMissionBaseController CreateController( TutorialMissionGenerate config )
    {
        TutorialMissionTypeEnum type = config.m_MissionType;

        switch( type )
        {
            case TutorialMissionTypeEnum.DevelopeLevelGreater:
                return new TutorialMissionDevelopeLevelGreaterController(config);
            case TutorialMissionTypeEnum.BuildingLevelGreater:
                return new TutorialMissionBuildingLevelGreaterController(config);
            case TutorialMissionTypeEnum.RoulettePlayTimes:
                return new TutorialMissionRoulettePlayTimesController(config);
            case TutorialMissionTypeEnum.SkillLevelGreater:
                return new TutorialMissionSkillLevelGreaterController(config);
            case TutorialMissionTypeEnum.CollectionFishTimes:
                return new TutorialMissionCollectionFishTimesController(config);
            case TutorialMissionTypeEnum.ClaimAchievementTimes:
                return new TutorialMissionClaimAchievementTimesController(config);
            case TutorialMissionTypeEnum.Sign:
                return new TutorialMissionSignController(config);
            case TutorialMissionTypeEnum.Shopping:
                return new TutorialMissionShoppingController(config);
            case TutorialMissionTypeEnum.MakeFriend:
                return new TutorialMissionMakeFriendController(config);
            case TutorialMissionTypeEnum.GetGreatnessCatRequest:
                return new TutorialMissionGetGreatnessCatRequestController(config);
            case TutorialMissionTypeEnum.GetGreatnessCatPopAward:
                return new TutorialMissionGetGreatnessCatPopAwardController(config);
            case TutorialMissionTypeEnum.GetCurrencyDiamondTimes:
                return new TutorialMissionGetCurrencyDiamondTimesController(config);
            case TutorialMissionTypeEnum.GetCurrencyMetalTimes:
                return new TutorialMissionGetCurrencyMetalTimesController(config);
            case TutorialMissionTypeEnum.GetCurrencyCivilizationTimes:
                return new TutorialMissionGetCurrencyCivilizationTimesController(config);
            case TutorialMissionTypeEnum.ClickFlotageTimes:
                return new TutorialMissionClickFlotageTimesController(config);
            case TutorialMissionTypeEnum.ExpelTheifTimes:
                return new TutorialMissionExpelTheifTimesController(config);
            case TutorialMissionTypeEnum.BreakOutCreateCatTimes:
                return new TutorialMissionBreakOutCreateCatTimesController(config);
            case TutorialMissionTypeEnum.EraGreater:
                return new TutorialMissionEraGreaterController(config);
            // Reached for any enum value not listed above; the message includes the type.
            default:
                throw new System.NotImplementedException(string.Format("引导任务：未实现的控制器类型 type={0}", type));
        }
    }
}
