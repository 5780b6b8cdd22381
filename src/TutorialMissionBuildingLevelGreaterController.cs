/*
 * Tracks a mission that needs the building keyed by m_MissionValue2 to reach the level in
 * m_MissionValue1. Progress is seeded from the building's current level, then overwritten, not
 * added to, by unlock, build-start and build-complete events for that key. Each overwrite rechecks
 * completion. The description shows the building's localised name, its progress and the target
 * level.
 */
using UnityEngine;

public class TutorialMissionBuildingLevelGreaterModel
{
    public string NeedBuildingKey { get; set; }
    public int NeedBuildingLevel { get; set; }

    public string GetName()
    {
        // Localises the name of the first build config whose key matches NeedBuildingKey.
        return LanguageManager.GetContentByKey(DataGenerateManager<BuildDataGenerate>.GetAllDataListByMatch(x => x.m_key == NeedBuildingKey)[0].m_Name);
    }
}
public class TutorialMissionBuildingLevelGreaterController : TutorialMissionBaseController
{
    TutorialMissionBuildingLevelGreaterModel m_BuildingModel;
    public TutorialMissionBuildingLevelGreaterController(TutorialMissionGenerate config) : base(config)
    {
        m_BuildingModel = new TutorialMissionBuildingLevelGreaterModel();
        m_BuildingModel.NeedBuildingKey = config.m_MissionValue2;
        m_BuildingModel.NeedBuildingLevel = int.Parse(config.m_MissionValue1);
        //依赖等级的要求不能配置时代none
        if (config.m_NeedEra == Era.None)
        {
            Debug.LogWarning($"[引导任务]配置异常，key={config.m_key} " +
            $"BuildingLevelGreater类型原则上需要配置Era不为none");
        }
        // Seeding from the current level counts levels already built; for example, a level 3
        // building against a target of 5 starts at 3/5.
        m_Model.SetPlayerProgress(BuildingInfoManager.Instance.GetBuidingLevel(m_BuildingModel.NeedBuildingKey).ToString());
    }

    public override void AddEvent()
    {
        BuildingInfoManager.Instance.OnUnlockBuildingEvent += OnBuildUnlockEvent;
        BuildingInfoManager.Instance.onBuildingStart += OnBuildStartEvent;
        BuildingInfoManager.Instance.OnBuildComplete += OnBuildCopmleteEvent;
    }



    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content, m_BuildingModel.GetName(), m_Model.GetPlayerProgressAsInt(), m_BuildingModel.NeedBuildingLevel);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        BuildingInfoManager.Instance.OnUnlockBuildingEvent -= OnBuildUnlockEvent;
        BuildingInfoManager.Instance.onBuildingStart -= OnBuildStartEvent;
        BuildingInfoManager.Instance.OnBuildComplete -= OnBuildCopmleteEvent;
    }


    private void SetProgress(string key, int level)
    {
        // Events for any other building, or with a null key, leave progress untouched.
        if (key == m_BuildingModel.NeedBuildingKey)
        {
            m_Model.SetPlayerProgress(level.ToString());
            CheckMissionProgressComplete();
        }
    }


    private void OnBuildUnlockEvent(BuildingInfo info)
    {
        // An unlocked building counts as level 1.
        SetProgress(info?.Key, 1);
    }

    private void OnBuildStartEvent(BuildingInfo info)
    {
        int level = info.Num;
        // Starting a build counts as the next level, so Num 2 sets progress to 3 and the target
        // can be met as soon as the final upgrade begins.
        SetProgress(info?.Key, level + 1);
    }

    private void OnBuildCopmleteEvent(BuildingInfo info)
    {
        // Completion uses Num as it is; a null info gives level 0 and a null key, which matches no
        // building.
        int level = info?.Num ?? 0;
        SetProgress(info?.Key, level);
    }
}
