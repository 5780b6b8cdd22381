/// <summary>
/// Counts fish pickups for a tutorial mission. While subscribed, each PickupFishEvent adds one to
/// the shared player progress and re-checks completion against the target parsed from
/// m_MissionValue1 at construction. The description shows progress then target, and opening the
/// view switches the main window to the building tab.
/// </summary>
public class TutorialMissionCollectionFishTimesController : TutorialMissionBaseController
{
    TutorialMissionCollectionFishTimesModel m_CollectionFishModel;
    public TutorialMissionCollectionFishTimesController( TutorialMissionGenerate config ) : base( config )
    {
        m_CollectionFishModel = new TutorialMissionCollectionFishTimesModel();
        m_CollectionFishModel.NeedCollectionTimes = int.Parse(config.m_MissionValue1);
    }

    public override void AddEvent()
    {
        GlobalEvent.AddTypeEvent<PickupFishEvent>(OnEvent);
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_Model.GetPlayerProgressAsInt(),
            m_CollectionFishModel.NeedCollectionTimes);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<PickupFishEvent>(OnEvent);
    }

    /// <summary>
    /// Adds one per event without reading it; nothing is counted before AddEvent runs.
    /// </summary>
    void OnEvent( PickupFishEvent e, params object[] args )
    {
        m_Model.AddPlayerProgress(1);
        CheckMissionProgressComplete();
    }
}
