/// <summary>
/// One skill of the building window's skill panel: icon, name and level (or locked); a tap opens
/// the skill's level-up window.
/// </summary>
public class BuldingWindowSkillItem : UIBase
{
    public string skillKey;

    public void InitItem(string mainKey)
    {
        skillKey = mainKey;
        AddOnClickListener("Btn_Skill", Btn_Skill);
        UpdateItem();
    }

    public void UpdateItem()
    {
        SkillInfo skillInfo;
        bool isUnlock = SkillManager.Instance.GetSkillInfo(skillKey, out skillInfo) && skillInfo.unlock;
        SkillDataGenerate config;
        SkillManager.Instance.GetSkillConfig(skillKey, isUnlock ? skillInfo.level : 1, out config);
        SetImageSprite("Btn_Skill", config.m_Icon);
        SetText("Txt_Name", LanguageManager.GetContentByKey(config.m_Name));
        SetText("Txt_Level", isUnlock
            ? LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/CurLv_Args1", skillInfo.level)
            : LanguageManager.GetContentByKey("UI/SkillLevelUpWindow/Locked"));
        SetActive("Img_Lock", !isUnlock);
    }

    private void Btn_Skill(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        SkillManager.Instance.OpenSkillLevelUpView(skillKey);
    }
}
