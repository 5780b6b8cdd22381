/// <summary>
/// Counts how many times the player gains diamonds. Each DiamondChangeEvent with a positive
/// changeNum adds one to the shared progress, whatever the amount, and re-checks completion against
/// the target parsed from m_MissionValue1. The description shows progress then target, and OpenView
/// does nothing.
/// </summary>
public class TutorialMissionGetCurrencyDiamondTimesModel
{
    public int NeedTimes { get; set; }
}
public class TutorialMissionGetCurrencyDiamondTimesController : TutorialMissionBaseController
{
    TutorialMissionGetCurrencyDiamondTimesModel m_ThisModel;

    public TutorialMissionGetCurrencyDiamondTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionGetCurrencyDiamondTimesModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<DiamondChangeEvent>(OnEvent);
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
        GlobalEvent.RemoveTypeEvent<DiamondChangeEvent>(OnEvent);
    }

    void OnEvent( DiamondChangeEvent e, params object[] args )
    {
        // Only positive changes count, each as one, e.g. gains of 10 and 3 give progress 2.
        if( e.changeNum > 0 )
        {
            m_Model.AddPlayerProgress(1);
            CheckMissionProgressComplete(); ;
        }
    }
}
