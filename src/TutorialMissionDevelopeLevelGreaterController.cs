/*
 * Tracks a tutorial mission that asks a development tree item to reach a level. The constructor
 * reads the item key from m_MissionValue2 and the target level from m_MissionValue1. It looks the
 * item up in the Culture, Economy and Science trees in that order, copies its display data into
 * the model, and seeds the shared progress with the item's current level. After that, each
 * level-up event for that key replaces the progress with the new level and re-checks completion.
 */
using UnityEngine;

/// <summary>
/// Holds the target key and level plus display data filled by the controller's constructor; GetName
/// returns showName from that data.
/// </summary>
public class TutorialMissionDevelopeLevelGreaterModel
{
    public string NeedDevKey { get; set; }
    public int NeedDevLevel { get; set; }
    public string iconName;
    public string effectDescription;
    public string showName;
    public string description;
    public int maxLevel;
    public Color nameColor;
    public int civilizationPoint;
    public string GetName()
    {
        return showName;
    }
}
public class TutorialMissionDevelopeLevelGreaterController : TutorialMissionBaseController
{
    private TutorialMissionDevelopeLevelGreaterModel m_DevModel;

    public TutorialMissionDevelopeLevelGreaterController( TutorialMissionGenerate config ) : base( config )
    {
        m_DevModel = new TutorialMissionDevelopeLevelGreaterModel();
        m_DevModel.NeedDevKey = config.m_MissionValue2;
        m_DevModel.NeedDevLevel = int.Parse(config.m_MissionValue1);

        DevelopTreeItemLevelUpData2 itemData;
        Era era;
        // The ?? chain stops at the first tree that returns data, so a key found in several trees
        // resolves to Culture, then Economy, then Science.
        itemData = DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(DevelopTreeType.Culture, m_DevModel.NeedDevKey), out era) ??
            DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(DevelopTreeType.Economy, m_DevModel.NeedDevKey), out era) ??
            DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(DevelopTreeType.Science, m_DevModel.NeedDevKey), out era);

        // A key missing from all three trees aborts construction, so the factory call throws too.
        if( itemData == null )
        {
            throw new System.NullReferenceException("[引导任务：科技] 配置异常，key=" + config.m_key + " 配置的任务类型为 科技等级，但是 无法找到 科技数据：key=" + m_DevModel.NeedDevKey );
        }

        // Only warns; construction continues with no era requirement.
        if( config.m_NeedEra == Era.None )
        {
            Debug.LogWarning("[引导任务]配置异常，key=" + config.m_key + " DevelopeLevelGreater类型原则上需要配置Era不为none");
        }

        DevelopTreeManager2.GetDatasByDevelopTree(itemData, out m_DevModel.iconName, out m_DevModel.effectDescription, out m_DevModel.showName, out m_DevModel.description, out m_DevModel.maxLevel, out m_DevModel.nameColor, out m_DevModel.civilizationPoint);


        // Progress is replaced, not added, so it starts at the item's current level, e.g. level 3
        // with target 5 shows 3/5.
        m_Model.SetPlayerProgress(itemData.Level.ToString());
    }

    public override void AddEvent()
    {
        DevelopTreeManager2.OnLevelUp += OnEvent;
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_DevModel.GetName(),
            m_Model.GetPlayerProgressAsInt(),
            m_DevModel.NeedDevLevel);
    }

    public override void OpenView()
    {
        //打开科技界面
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Develop);
    }

    public override void RemoveEvent()
    {
        DevelopTreeManager2.OnLevelUp -= OnEvent;
    }

    /// <summary>
    /// Events for other keys are ignored; progress becomes the reported level rather than growing
    /// by one.
    /// </summary>
    void OnEvent( Era era, DevelopTreeItemLevelUpData2 e )
    {
        if( e.Key == m_DevModel.NeedDevKey )
        {
            m_Model.SetPlayerProgress(e.Level.ToString());
            CheckMissionProgressComplete();
        }
    }
}
