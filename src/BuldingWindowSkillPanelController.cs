/// <summary>
/// The skill panel of the building window: one entry per skill, each opening the skill's level-up
/// window. The panel is put into the building window (under SkillPanelRoot) while it is open, and
/// its entries refresh twice a second.
/// </summary>
public class BuldingWindowSkillPanelController
{
    private const float c_refreshTime = 0.5f;

    private float m_RefreshTimer;

    public BuldingWindowSkillPanel View { get; private set; }

    public void UpdateView(float deltaTime)
    {
        if (View == null)
        {
            BuildingWindow buildingWindow = UIManager.GetUI<BuildingWindow>();
            if (buildingWindow == null)
            {
                return;
            }
            View = (BuldingWindowSkillPanel)buildingWindow.CreateItem("BuldingWindowSkillPanel", "SkillPanelRoot");
            View.InitPanel();
            m_RefreshTimer = 0;
        }

        m_RefreshTimer -= deltaTime;
        if (m_RefreshTimer <= 0)
        {
            m_RefreshTimer = c_refreshTime;
            View.UpdateItems();
        }
    }

    public bool GetSkillItem(string skillKey, out BuldingWindowSkillItem skillItem)
    {
        skillItem = null;
        if (View == null)
        {
            return false;
        }
        string mainKey = SkillManager.Instance.GetSkillMainKey(skillKey);
        for (int i = 0; i < View.Items.Count; i++)
        {
            if (View.Items[i].skillKey == mainKey)
            {
                skillItem = View.Items[i];
                break;
            }
        }
        return skillItem != null;
    }
}
