/// <summary>
/// Counts how many times the player gains rare metal. Each RareMetalChangeEvent with a positive
/// ChangeNum adds one to the shared progress, whatever the amount, and re-checks completion against
/// the target parsed from m_MissionValue1. OpenView does nothing.
/// </summary>
public class TutorialMissionGetCurrencyMetalTimesModel
{
    public int NeedTimes { get; set; }
}
public class TutorialMissionGetCurrencyMetalTimesController : TutorialMissionBaseController
{
    TutorialMissionGetCurrencyMetalTimesModel m_ThisModel;

    public TutorialMissionGetCurrencyMetalTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionGetCurrencyMetalTimesModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<RareMetalChangeEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        // Passes the target first and the current progress second, the reverse of the sibling
        // controllers, so the localized string's placeholders must follow that order.
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_ThisModel.NeedTimes,
            m_Model.GetPlayerProgressAsInt());
    }

    public override void OpenView()
    {
        //无法直接打开界面，应该提示玩家玩法，这不是一个应该引导的任务，跳过
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<RareMetalChangeEvent>(OnEvent);
    }

    void OnEvent( RareMetalChangeEvent e, params object[] args )
    {
        // Losses and zero changes are skipped; a gain of any size adds exactly one.
        if( e.ChangeNum > 0 )
        {
            m_Model.AddPlayerProgress(1);
            CheckMissionProgressComplete();
        }
    }
}
