/// <summary>
/// Counts thief deaths for a tutorial mission. The model holds the target parsed from
/// m_MissionValue1. While subscribed, each ThiefDeadEvent adds one to the shared player progress
/// and re-checks completion, and the description formats current progress then target.
/// </summary>
public class TutorialMissionExpelTheifTimesModel
{
    public int NeetTimes { get; set; }
}

public class TutorialMissionExpelTheifTimesController : TutorialMissionBaseController
{
    TutorialMissionExpelTheifTimesModel m_ExpelModel;
    public TutorialMissionExpelTheifTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_ExpelModel = new TutorialMissionExpelTheifTimesModel();
        m_ExpelModel.NeetTimes = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<ThiefDeadEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ExpelModel.NeetTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<ThiefDeadEvent>(OnEvent);
    }

    /// <summary>
    /// Every event counts as one whatever its contents; an empty progress string starts the count
    /// at 0.
    /// </summary>
    void OnEvent( ThiefDeadEvent e, params object[] args )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
