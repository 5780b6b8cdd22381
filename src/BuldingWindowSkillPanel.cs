using System.Collections.Generic;

/// <summary>
/// The view of the building window's skill panel: Btn_SkillPanel folds and unfolds the list
/// (SkillPanelList), which holds one BuldingWindowSkillItem per skill of SkillData.
/// </summary>
public class BuldingWindowSkillPanel : UIBase
{
    private List<BuldingWindowSkillItem> m_Items = new List<BuldingWindowSkillItem>();

    public List<BuldingWindowSkillItem> Items
    {
        get { return m_Items; }
    }

    public void InitPanel()
    {
        AddOnClickListener("Btn_SkillPanel", Btn_SkillPanel);
        // Every skill has a level 1 row "<skill>_1"; that row names the skill.
        List<SkillDataGenerate> skillDatas = DataGenerateManager<SkillDataGenerate>.GetAllDataList();
        for (int i = 0; i < skillDatas.Count; i++)
        {
            if (skillDatas[i].m_key.EndsWith("_1"))
            {
                BuldingWindowSkillItem item = (BuldingWindowSkillItem)CreateItem("BuldingWindowSkillItem", "SkillPanelGrids");
                item.InitItem(SkillManager.Instance.GetSkillMainKey(skillDatas[i].m_key));
                m_Items.Add(item);
            }
        }
        TogglePanel(false);
    }

    public void TogglePanel(bool open)
    {
        SetActive("SkillPanelList", open);
    }

    public void UpdateItems()
    {
        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].UpdateItem();
        }
    }

    private void Btn_SkillPanel(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        TogglePanel(!GetGameObject("SkillPanelList").activeSelf);
    }
}
