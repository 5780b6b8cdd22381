/*
 * Loads one row of the "TutorialMission" table into a mission's name, text, two value strings,
 * award type and amount, mission type and required era. LoadData(key) fetches the table and throws
 * if the key is missing; LoadData(table, key) reads from a given table without checking.
 */
using System;
using UnityEngine;
public class TutorialMissionGenerate: DataGenerateBase
{
    public string m_key;
    public string m_Name;//任务名称
    public string m_Content;//描述
    public string m_MissionValue1;//描述完成条件所需参数1
    public string m_MissionValue2;//描述完成条件所需参数2
    /// <summary>
    /// The award type reuses EffectEnum, read through GetEnum like the mission type and era.
    /// </summary>
    public EffectEnum m_AwardType = 0;//类型
    /// <summary>
    /// The amount is kept as text; no number parsing happens here.
    /// </summary>
    public string m_AwardAmount;//数量
    public TutorialMissionTypeEnum m_MissionType = 0;//任务类型
    /// <summary>
    /// Has no initializer, but an enum field still starts at 0 until LoadData assigns it.
    /// </summary>
    public Era m_NeedEra;//需时代


    public override void LoadData(string key) {
        DataTable table = DataManager.GetData("TutorialMission");
        if(!table.ContainsKey(key)) {
            throw new System.Exception("TutorialMissionGenerate LoadData Exception Not Fond key ->" + key + "<-");
        }

        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Content = data.GetString("Content");
        this.m_MissionValue1 = data.GetString("MissionValue1");
        this.m_MissionValue2 = data.GetString("MissionValue2");
        this.m_AwardType = data.GetEnum<EffectEnum>("AwardType");
        this.m_AwardAmount = data.GetString("AwardAmount");
        this.m_MissionType = data.GetEnum<TutorialMissionTypeEnum>("MissionType");
        this.m_NeedEra = data.GetEnum<Era>("NeedEra");
    }

    public override void LoadData(DataTable table,string key) {
        SingleData data = table[key];
        this.m_key = key;
        this.m_Name = data.GetString("Name");
        this.m_Content = data.GetString("Content");
        this.m_MissionValue1 = data.GetString("MissionValue1");
        this.m_MissionValue2 = data.GetString("MissionValue2");
        this.m_AwardType = data.GetEnum<EffectEnum>("AwardType");
        this.m_AwardAmount = data.GetString("AwardAmount");
        this.m_MissionType = data.GetEnum<TutorialMissionTypeEnum>("MissionType");
        this.m_NeedEra = data.GetEnum<Era>("NeedEra");
    }

}
