/// <summary>
/// Counts roulette plays for a tutorial mission. Each RoulettePlayEvent adds one to the shared
/// player progress and re-checks completion against the target parsed from m_MissionValue1 at
/// construction. The description shows progress then target, and opening the view switches the main
/// window to the roulette tab.
/// </summary>
public class TutorialMissionRoulettePlayTimesModel
{
    public int NeedPlayTimes { get; set; }
}
public class TutorialMissionRoulettePlayTimesController : TutorialMissionBaseController
{
    TutorialMissionRoulettePlayTimesModel m_RouletteModel;

    public TutorialMissionRoulettePlayTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_RouletteModel = new TutorialMissionRoulettePlayTimesModel();
        m_RouletteModel.NeedPlayTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<RoulettePlayEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_RouletteModel.NeedPlayTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Roulette);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<RoulettePlayEvent>(OnEvent);
    }

    /// <summary>
    /// Counts every play event once without reading it, e.g. three plays against target 3 complete
    /// the mission.
    /// </summary>
    void OnEvent( RoulettePlayEvent e, params object[] args )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();; ;
    }
}
