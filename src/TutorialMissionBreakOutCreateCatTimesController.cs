/// <summary>
/// Adds one to a tutorial mission's progress for each BuildingWindow.onBreakOutCreateCat event
/// until the required count parsed from m_MissionValue1 is reached; the constructor throws if that
/// value is not an integer. AddEvent and RemoveEvent pair the subscription, the description shows
/// progress against the required count, and opening the mission switches the main window to the
/// Building tab.
/// </summary>
public class TutorialMissionBreakOutCreateCatTimesModel
{
    public int NeedTimes { get; set; }
}


public class TutorialMissionBreakOutCreateCatTimesController : TutorialMissionBaseController
{
    private TutorialMissionBreakOutCreateCatTimesModel m_ThisModel;
    public TutorialMissionBreakOutCreateCatTimesController(TutorialMissionGenerate config) : base(config)
    {
        m_ThisModel = new TutorialMissionBreakOutCreateCatTimesModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        BuildingWindow.onBreakOutCreateCat += OnEvent;
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content, m_Model.GetPlayerProgressAsInt(), m_ThisModel.NeedTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        BuildingWindow.onBreakOutCreateCat -= OnEvent;
    }

    private void OnEvent()
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }

}
