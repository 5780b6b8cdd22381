/// <summary>
/// Tracks a sign-in mission whose progress is set to 1 rather than accumulated. The constructor
/// sets progress to 1 if today's sign-in item already has hasRetroactive set. Each received sign-in
/// data does the same when today is signed and then re-checks completion against m_MissionValue1,
/// e.g. target 1 completes on the first signed day.
/// </summary>
public class TutorialMissionSignModel
{
    public int NeedTimes { get; set; }
}

public class TutorialMissionSignController : TutorialMissionBaseController
{
    TutorialMissionSignModel m_ThisModel;

    public TutorialMissionSignController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionSignModel();
        m_ThisModel.NeedTimes = int.Parse(config.m_MissionValue1);

        GameSignInItemData todayItem = SignInManager.Instance.GetTodayItemData();
        // A null item for today leaves progress as it was; the constructor runs no completion
        // check.
        if( todayItem != null && todayItem.hasRetroactive )
        {
            m_Model.SetPlayerProgress("1");
        }
    }

    public override void AddEvent()
    {
        SignInController.OnReceiveSignInData += OnEvent;
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ThisModel.NeedTimes);
    }

    public override void OpenView()
    {
        SignInWindow.OpenWindow();
    }

    public override void RemoveEvent()
    {
        SignInController.OnReceiveSignInData -= OnEvent;
    }

    void OnEvent( SignInData data )
    {
        // Only a page with today signed counts; a plain data refresh does not.
        if( SignInManager.Instance.GetTodayItemData()?.hasRetroactive != true )
        {
            return;
        }
        // Set rather than added, so repeated data pushes on a signed day keep progress at 1.
        m_Model.SetPlayerProgress("1");
        CheckMissionProgressComplete();
    }
}
