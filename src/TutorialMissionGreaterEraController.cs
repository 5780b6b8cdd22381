/*
 * Tracks a tutorial mission that asks the player to reach an era. The constructor finds the era
 * config whose m_Index matches m_MissionValue1, seeds the shared progress with the current era
 * index and checks completion at once. So a mission already met is Complete on creation. After
 * that, each unlocked era replaces the progress with that era's m_Index.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialMissionEraGreaterModel
{
    public int NeedEraIndex { get; set; }
    public EraDataGenerate NeedEraConfig;
}
public class TutorialMissionEraGreaterController : TutorialMissionBaseController
{
    private TutorialMissionEraGreaterModel m_ThisModel;

    public TutorialMissionEraGreaterController( TutorialMissionGenerate config ) : base( config )
    {
        m_ThisModel = new TutorialMissionEraGreaterModel();
        int needIndex;
        // TryParse leaves 0 on empty or non-numeric text, so such a value looks up index 0 instead
        // of throwing.
        int.TryParse(config.m_MissionValue1, out needIndex );
        List<EraDataGenerate> findIndexData = DataGenerateManager<EraDataGenerate>.GetAllDataListByMatch(x => x.m_Index == needIndex);

        // On no match it only logs; NeedEraConfig stays null and NeedEraIndex stays 0.
        if( findIndexData.Count == 0 )
        {
            Debug.LogError($"引导任务：时代，配置异常，config.m_MissionValue1={needIndex},无法从配置表正常获取对应时代m_Index={needIndex}的配置");
        }
        else
        {
            m_ThisModel.NeedEraConfig = findIndexData[0];
            m_ThisModel.NeedEraIndex = m_ThisModel.NeedEraConfig.m_Index;
        }
        // The base check compares this index with m_MissionValue1, e.g. now at index 4 with target
        // 3 marks Complete.
        m_Model.SetPlayerProgress(EraManager.Instance.GetNowEraIndex().ToString());
        CheckMissionProgressComplete();
    }

    public override void AddEvent()
    {
        EraManager.OnUnlockEra += OnEvent;
    }

    public override string GetDescriptionContent()
    {
        // Dereferences NeedEraConfig, so this throws when the constructor found no matching
        // config.
        string eraName = LanguageManager.GetContentByKey( m_ThisModel.NeedEraConfig.m_Name );
        return TutorialMissionLanguage.ToLanguageCustom(m_Model.Config.m_Content,
                 eraName,
                m_Model.GetPlayerProgressAsInt(),
                m_ThisModel.NeedEraIndex);
    }

    public override void OpenView()
    {
        UIManager.GetUI<MainWindow>().ChangeTag(MainWindow.Tag.Building);
    }

    public override void RemoveEvent()
    {
        EraManager.OnUnlockEra -= OnEvent;
    }

    /// <summary>
    /// Looks up the config by the enum's name; eras with no config entry leave progress unchanged.
    /// </summary>
    void OnEvent(Era era )
    {
        var configData = DataGenerateManager<EraDataGenerate>.GetData(era.ToString());
        
        if(configData != null )
        {
            m_Model.SetPlayerProgress(configData.m_Index.ToString());
            CheckMissionProgressComplete();
        }
    }
}
