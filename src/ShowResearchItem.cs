/*
 * Draws one research preview tile: a lock background for locked items, and otherwise the item's
 * icon, greyed out when DevelopTreeManager2.IsShowGrayUI says so. A click hands the item to the
 * owning ShowPanel_Research to open its info dialog.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 研究预览项
/// </summary>
public class ShowResearchItem : UIBase
{
    private DevelopTreeItemLevelUpData2 item;

    private ShowPanel_Research panel;
    private Material grayMaterial;

    public void Init(ShowPanel_Research panel, DevelopTreeItemLevelUpData2 item)
    {
        this.item = item;
        this.panel = panel;
        // Clearing listeners first keeps a repeated Init from stacking several click handlers.
        RemoveAllListener();
        AddOnClickListener("ButtonClick", OnButtonClick);

        SetActive("Image_BG_Lock", item.IsLock);

        // Locked items skip the icon and material setup, so a reused tile keeps whatever icon and
        // material it had before.
        if (!item.IsLock)
        {
            string icon = "", effect = "", name = "", content = "";
            int maxLevel = 0;
            Color color = Color.white;
            int civilizationPoint = 0;
            DevelopTreeManager2.GetDatasByDevelopTree(item, out icon, out effect, out name, out content, out maxLevel, out color, out civilizationPoint);

            var image = GetImage("Image_Icon");
            if (!string.IsNullOrEmpty(icon) && icon != "null")
            {
                SetImageSprite(image, icon);
            }

            // The grey material is loaded at most once per tile and kept across later Init calls
            // until OnDestroy releases it.
            if (grayMaterial == null)
            {
                grayMaterial = ResourceManager.Load<Material>("Mat_UIGray");
            }
            var unLockImage = GetImage("Image_BG_Unlock");
            if (DevelopTreeManager2.IsShowGrayUI(item))
            {
                unLockImage.material = grayMaterial;
                image.material = grayMaterial;
            }
            else
            {
                // A null material puts both images back on the default UI material after an
                // earlier grey state.
                unLockImage.material = null;
                image.material = null;
            }
        }
    }

    private void OnButtonClick(InputUIOnClickEvent inputEvent)
    {
        panel.ShowInfoDialog(item);
    }

    private void OnDestroy()
    {
        // Gives back the one counted load of Init.
        if (grayMaterial != null)
        {
            ResourceManager.DestoryAssetsCounter(grayMaterial, 1);
            grayMaterial = null;
        }
    }
}
