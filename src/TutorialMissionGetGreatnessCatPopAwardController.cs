/// <summary>
/// Counts clicks that make the greatness cat drop an award. Each GreatnessCatDropAwardByClickEvent
/// adds one to the shared player progress and re-checks completion against the target parsed from
/// m_MissionValue1 at construction. The description shows progress then target, and opening the
/// view switches to the building tab.
/// </summary>
public class TutorialMissionGetGreatnessCatPopAwardModel
{
    public int NeedTimes { get; set; }
}
public class TutorialMissionGetGreatnessCatPopAwardController : TutorialMissionBaseController
{
    TutorialMissionGetGreatnessCatPopAwardModel m_ThisModel;

    public TutorialMissionGetGreatnessCatPopAwardController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionGetGreatnessCatPopAwardModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<GreatnessCatDropAwardByClickEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ThisModel.NeedTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<GreatnessCatDropAwardByClickEvent>(OnEvent);
    }

    /// <summary>
    /// Any event of this type counts once; its data is not inspected.
    /// </summary>
    void OnEvent( GreatnessCatDropAwardByClickEvent e, params object[] args )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();; ;
    }
}
