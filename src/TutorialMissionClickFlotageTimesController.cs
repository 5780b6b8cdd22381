/// <summary>
/// Adds one to a tutorial mission's progress for each FlogateClickEvent raised on GlobalEvent,
/// ignoring its arguments, until the count parsed from m_MissionValue1 is reached. AddEvent and
/// RemoveEvent pair the subscription, the description shows progress against that count, and
/// opening the mission switches the main window to the Building tab.
/// </summary>
public class TutorialMissionClickFlotageTimesModel
{
    public int NeedTimes { get; set; }
}

public class TutorialMissionClickFlotageTimesController : TutorialMissionBaseController
{
    private TutorialMissionClickFlotageTimesModel m_ClickFlotageModel;
    public TutorialMissionClickFlotageTimesController(TutorialMissionGenerate config) : base(config)
    {
        m_ClickFlotageModel = new TutorialMissionClickFlotageTimesModel();
        m_ClickFlotageModel.NeedTimes = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<FlogateClickEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content, m_Model.GetPlayerProgressAsInt(), m_ClickFlotageModel.NeedTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<FlogateClickEvent>(OnEvent);
    }

    private void OnEvent(FlogateClickEvent e, object[] args)
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
