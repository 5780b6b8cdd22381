/// <summary>
/// Counts successful purchases for a tutorial mission. The controller listens for BuyProp2Client
/// replies, skips failed ones, adds one per success to the shared progress and re-checks completion
/// against the amount parsed from m_MissionValue1. OpenView opens the shop window through the
/// current application status.
/// </summary>
public class TutorialMissionShoppingModel
{
    public int NeedAmount { get; set; }
}

public class TutorialMissionShoppingController : TutorialMissionBaseController
{
    TutorialMissionShoppingModel m_ThisModel;
    public TutorialMissionShoppingController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionShoppingModel();
        m_ThisModel.NeedAmount = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<BuyProp2Client>(OnBuyReturn);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ThisModel.NeedAmount);
    }

    public override void OpenView()
    {
        ApplicationStatusManager.s_currentAppStatus.OpenUI<ShopWindow>();
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<BuyProp2Client>(OnBuyReturn);
    }

    /// <summary>
    /// Counts each successful purchase reply, one per event, regardless of item or quantity.
    /// </summary>
    void OnBuyReturn( BuyProp2Client e, params object[] args )
    {
        // Only code 0 advances progress; any other reply code returns before touching it.
        if( e.code != 0 )
        {
            return;
        }
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
