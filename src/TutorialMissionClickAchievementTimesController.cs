/// <summary>
/// Adds one to a tutorial mission's progress for each ClaimAchevementAwardEvent raised on
/// GlobalEvent, ignoring the event's arguments, until the claim count parsed from m_MissionValue1
/// is met. AddEvent and RemoveEvent pair the subscription, the description formats progress against
/// that count, and opening the mission switches the main window to the TimeLine tab.
/// </summary>
public class TutorialMissionClaimAchievementTimesModel
{
    public int NeedClaimTimes { get; set; }
}

public class TutorialMissionClaimAchievementTimesController : TutorialMissionBaseController
{
    private TutorialMissionClaimAchievementTimesModel m_ClaimModel;

    public TutorialMissionClaimAchievementTimesController(TutorialMissionGenerate config) : base(config)
    {
        m_ClaimModel = new TutorialMissionClaimAchievementTimesModel();
        m_ClaimModel.NeedClaimTimes = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<ClaimAchevementAwardEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content, m_Model.GetPlayerProgressAsInt(), m_ClaimModel.NeedClaimTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.TimeLine);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<ClaimAchevementAwardEvent>(OnEvent);
    }

    private void OnEvent(ClaimAchevementAwardEvent e, object[] args)
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
