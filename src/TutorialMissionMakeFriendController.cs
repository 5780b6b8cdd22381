/// <summary>
/// Counts friends added for a tutorial mission. Each AddFriendEvent adds one to the shared player
/// progress and re-checks completion against the amount parsed from m_MissionValue1. The
/// description shows progress then target, and opening the view switches the main window to the
/// friend tab.
/// </summary>
public class TutorialMissionMakeFriendModel
{
    public int NeedAmount { get; set; }
}

public class TutorialMissionMakeFriendController : TutorialMissionBaseController
{
    TutorialMissionMakeFriendModel m_ThisModel;
    public TutorialMissionMakeFriendController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionMakeFriendModel();
        m_ThisModel.NeedAmount = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<AddFriendEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_ThisModel.NeedAmount);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Friend);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<AddFriendEvent>(OnEvent);
    }

    /// <summary>
    /// One per event regardless of its contents; the count accumulates on the shared progress
    /// string.
    /// </summary>
    void OnEvent( AddFriendEvent e, params object[] args )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
