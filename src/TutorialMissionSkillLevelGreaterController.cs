/// <summary>
/// Tracks a mission that asks a skill to reach a level. The model keeps the skill key from
/// m_MissionValue2 and the target from m_MissionValue1. It resolves the display name from the
/// level-1 skill config and reads the current level from SkillManager. The controller seeds the
/// shared progress with that level, and on each unlock or level-up of the same key replaces it and
/// re-checks. OpenView switches to the building tab and, after a delay, highlights the skill's
/// item.
/// </summary>
public class TutorialMissionSkillLevelGreaterModel
{
    public string MissionKey { get; set; }
    public string NeedSkillKey { get; set; }
    public int NeedLevel { get; set; }

    /// <summary>
    /// Throws when no level-1 config exists for the key, so a bad key breaks the description text
    /// rather than construction.
    /// </summary>
    public string GetSkillName()
    {
        if( !SkillManager.Instance.GetSkillConfig( NeedSkillKey, 1, out SkillDataGenerate config ) )
        {
            throw new System.NullReferenceException("引导任务获取技能名字显示时，无法找到 key=" + NeedSkillKey + " Lv=1 的配置");
        }

        return LanguageManager.GetContentByKey(config.m_Name);
    }

    //获得技能等级（如果没有获得技能，则0）
    public int GetSkillLevel()
    {
        // Guards against use before the key is set; the constructor sets it from m_MissionValue2
        // just before calling this, so an empty value throws there.
        if( string.IsNullOrEmpty(NeedSkillKey) )
        {
            throw new System.Exception("引导任务 技能升级任务 NeedSkillKey 没有正确初始化，但是尝试获取技能等级");
        }

        if( !SkillManager.Instance.GetSkillInfo(NeedSkillKey, out SkillInfo info) )
        {
            return 0;
        }

        return info.level;
    }
}
public class TutorialMissionSkillLevelGreaterController : TutorialMissionBaseController
{
    private TutorialMissionSkillLevelGreaterModel m_SkillLevelModel;

    public TutorialMissionSkillLevelGreaterController( TutorialMissionGenerate config ) : base( config )
    {
        m_SkillLevelModel = new TutorialMissionSkillLevelGreaterModel();
        m_SkillLevelModel.MissionKey = config.m_key;
        m_SkillLevelModel.NeedLevel = int.Parse(config.m_MissionValue1);
        m_SkillLevelModel.NeedSkillKey = config.m_MissionValue2;

        // Progress starts at the current level, e.g. owning the skill at level 2 with target 4
        // gives 2/4; no completion check runs here.
        m_Model.SetPlayerProgress(m_SkillLevelModel.GetSkillLevel().ToString());
    }

    public override void AddEvent()
    {
        SkillManager.Instance.onSkillUnlockOrLevelUp += OnSkillEvent;
    }

    public override string GetDescriptionContent()
    {
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
            m_SkillLevelModel.GetSkillName(),
            m_Model.GetPlayerProgressAsInt(),
            m_SkillLevelModel.NeedLevel
            );
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);

        // Runs 0.5 seconds after the tab switch is requested; if the panel controller, the skill
        // item or an active view is missing, the hint is silently skipped.
        Timer.DelayCallBack(0.5f, ( args ) =>
        {
            BuldingWindowSkillPanelController buildingWind = SkillManager.Instance.BuildingWindowSkillPanelController;
            if( buildingWind != null )
            {
                if( buildingWind.GetSkillItem(m_SkillLevelModel.NeedSkillKey, out BuldingWindowSkillItem skillItem) )
                {
                    if( buildingWind.View && buildingWind.View.gameObject.activeInHierarchy )
                    {
                        buildingWind.View.TogglePanel(true);
                        Singleton<WeakGuideController>.Instance.ShowClickHint(skillItem.transform);
                    }
                }
            }
        }  );
    }

    public override void RemoveEvent()
    {
        SkillManager.Instance.onSkillUnlockOrLevelUp -= OnSkillEvent;
    }

    /// <summary>
    /// Events for other skills are ignored; the reported level replaces progress instead of adding
    /// to it.
    /// </summary>
    void OnSkillEvent( string skillKey, int level )
    {
        if( m_SkillLevelModel.NeedSkillKey != skillKey )
        {
            return;
        }

        m_Model.SetPlayerProgress(level.ToString());
        CheckMissionProgressComplete();
    }
}
