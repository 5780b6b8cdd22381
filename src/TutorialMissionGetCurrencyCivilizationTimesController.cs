/// <summary>
/// Counts how many times the player gains civilization currency. Each CivilizationChangeEvent with
/// a positive ChangeNum adds one to the shared progress, whatever the amount, and re-checks
/// completion against the target parsed from m_MissionValue1. The description shows progress then
/// target, and OpenView does nothing.
/// </summary>
public class TutorialMissionGetCurrencyCivilizationTimesModel
{
    public int NeedTimes { get; set; }
}
public class TutorialMissionGetCurrencyCivilizationTimesController : TutorialMissionBaseController
{
    TutorialMissionGetCurrencyCivilizationTimesModel m_ThisModel;

    public TutorialMissionGetCurrencyCivilizationTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionGetCurrencyCivilizationTimesModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<CivilizationChangeEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ThisModel.NeedTimes);
    }

    public override void OpenView()
    {
        //无法直接打开界面，应该提示玩家玩法，这不是一个应该引导的任务，跳过
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<CivilizationChangeEvent>(OnEvent);
    }

    void OnEvent( CivilizationChangeEvent e, params object[] args )
    {
        // Zero or negative changes are ignored, so spending does not count; a gain of 500 counts
        // once, the same as a gain of 1.
        if( e.ChangeNum > 0 )
        {
            m_Model.AddPlayerProgress(1);
            CheckMissionProgressComplete(); ;
        }
    }
}
