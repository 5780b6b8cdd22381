/// <summary>
/// Counts giant cat requests for a tutorial mission. Unlike most siblings, it hooks a delegate on
/// CatPeopleManager.Instance instead of a global typed event. Each request adds one to the shared
/// progress and re-checks completion against the target parsed from m_MissionValue1.
/// </summary>
public class TutorialMissionGetGreatnessCatRequestModel
{
    public int NeedTimes { get; set; }
}
public class TutorialMissionGetGreatnessCatRequestController : TutorialMissionBaseController
{
    TutorialMissionGetGreatnessCatRequestModel m_ThisModel;

    public TutorialMissionGetGreatnessCatRequestController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionGetGreatnessCatRequestModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        CatPeopleManager.Instance.OnGiantCatRequest += OnEvent;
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
        CatPeopleManager.Instance.OnGiantCatRequest -= OnEvent;
    }

    /// <summary>
    /// The key and request data are ignored, so each request counts as one.
    /// </summary>
    void OnEvent( string key, GiantCatRequestData data )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
