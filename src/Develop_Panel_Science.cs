using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The research page of the develop tree window: one ShowScienceItem card for every item of the
/// Culture, Science and Economy trees whose era is reached. A levelled card is redrawn; an era
/// unlock rebuilds the list.
/// </summary>
public class Develop_Panel_Science : UIBase
{
    private static readonly DevelopTreeType[] treeTypes = { DevelopTreeType.Culture, DevelopTreeType.Science, DevelopTreeType.Economy };

    private Dictionary<DevelopTreeItemLevelUpData2, ShowScienceItem> scienceItems = new Dictionary<DevelopTreeItemLevelUpData2, ShowScienceItem>();

    public void Init()
    {
        DevelopTreeManager2.OnLevelUp -= OnLevelUp;
        DevelopTreeManager2.OnLevelUp += OnLevelUp;
        EraManager.OnUnlockEra -= OnUnlockEra;
        EraManager.OnUnlockEra += OnUnlockEra;
        UpdateItems();
    }

    /// <summary>
    /// Opens the detail dialog of a card at the card's height.
    /// </summary>
    public void ShowItemDetailDialog(Vector3 worldPos, DevelopTreeItemLevelUpData2 item)
    {
        ShowResearchInfoDialogWindow window = ShowResearchInfoDialogWindow.OpenWindow(item, true);
        Vector3 pos = window.dialog.transform.position;
        pos.y = worldPos.y;
        window.dialog.transform.position = pos;
    }

    private void UpdateItems()
    {
        ClearItems();
        foreach (DevelopTreeType type in treeTypes)
        {
            foreach (var group in DevelopTreeManager2.GetDevelopTreeItemByType(type))
            {
                foreach (DevelopTreeItemLevelUpData2 data in group.Value)
                {
                    if (data.IsLock)
                    {
                        continue;
                    }
                    ShowScienceItem item = (ShowScienceItem)CreateItem("ShowScienceItem", "Content_Science");
                    item.Init(this, data);
                    scienceItems.Add(data, item);
                }
            }
        }
    }

    private void ClearItems()
    {
        foreach (ShowScienceItem item in scienceItems.Values)
        {
            DestroyItem(item);
        }
        scienceItems.Clear();
    }

    private void OnLevelUp(Era era, DevelopTreeItemLevelUpData2 data)
    {
        ShowScienceItem item;
        if (scienceItems.TryGetValue(data, out item))
        {
            item.Init(this, data);
        }
    }

    private void OnUnlockEra(Era era)
    {
        UpdateItems();
    }

    protected override void OnUIDestroy()
    {
        DevelopTreeManager2.OnLevelUp -= OnLevelUp;
        EraManager.OnUnlockEra -= OnUnlockEra;
        ClearItems();
    }
}
