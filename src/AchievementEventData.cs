/*
 * Holds one recorded achievement event and builds its display text. Every property setter stores
 * its value and then flags the achievement record for saving. So changing any field, including
 * through the constructor, schedules a write once AchievementManager has been initialised.
 */
using System;

/// <summary>
/// 成就大事件记录
/// 修改任意字段都会标记存档
/// </summary>
public class AchievementEventData
{
    private long m_time;

    private string m_tag;

    private string m_achievementTableKey;

    private bool m_getReward;

    private TableEnum m_achiveType;

    private string[] m_describParameter;

    private string m_otherKey;

    public long time
    {
        get { return m_time; }
        set { m_time = value; AchievementManager.SetSaveDirty(); }
    }

    public string tag
    {
        get { return m_tag; }
        set { m_tag = value; AchievementManager.SetSaveDirty(); }
    }

    public string achievementTableKey
    {
        get { return m_achievementTableKey; }
        set { m_achievementTableKey = value; AchievementManager.SetSaveDirty(); }
    }

    public bool getReward
    {
        get { return m_getReward; }
        set { m_getReward = value; AchievementManager.SetSaveDirty(); }
    }

    public TableEnum achiveType
    {
        get { return m_achiveType; }
        set { m_achiveType = value; AchievementManager.SetSaveDirty(); }
    }

    public string[] describParameter
    {
        get { return m_describParameter; }
        set { m_describParameter = value; AchievementManager.SetSaveDirty(); }
    }

    public string otherKey
    {
        get { return m_otherKey; }
        set { m_otherKey = value; AchievementManager.SetSaveDirty(); }
    }

    public AchievementEventData()
    {
    }

    public AchievementEventData(long time, string achievementFileKey, string tag)
    {
        this.time = time;
        achievementTableKey = achievementFileKey;
        this.tag = tag;
        getReward = false;
    }

    /// <summary>
    /// 获取大事件描述
    /// </summary>
    /// <returns></returns>
    public string GetDescription()
    {
        // Types that cannot be described from the table, other than None, use a language template
        // keyed by the type name, with describParameter as its arguments. Every other type reads
        // m_Description from the history table row for achievementTableKey.
        if (!AchievementManager.CanFindDesFromTable(achiveType) && achiveType != TableEnum.None)
        {
            if (describParameter != null)
            {
                for (int i = 0; i < describParameter.Length; i++)
                {
                    string parameter = describParameter[i];
                    // A parameter that is a full language key is replaced by its text inside the
                    // array itself, so the stored parameters change. This write goes through the
                    // array rather than the setter, so it flags no save.
                    if (parameter.Contains("/") && LanguageManager.ContainsFullKeyName(parameter))
                    {
                        describParameter[i] = LanguageManager.GetContentByKey(parameter);
                    }
                }
            }
            string languageKey = "Game/AchievementDescription/" + achiveType.ToString();
            object[] args = describParameter;
            return LanguageManager.GetContentByKey(languageKey, args);
        }
        string description = DataGenerateManager<AchievementHistoryDataGenerate>.GetData(achievementTableKey).m_Description;
        // A description containing "/" is treated as a language key; any other table text is shown
        // as it is.
        if (description.Contains("/"))
        {
            return LanguageManager.GetContentByKey(description);
        }
        return description;
    }
}
