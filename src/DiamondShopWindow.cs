/*
 * Opening the window wires the close button and builds a card for each shown row into Content.
 * Closing destroys the cards, so each open starts from the current table and ad setting.
 */
using System.Collections.Generic;

/// <summary>
/// The diamond shop: one DiamondShopItem per DiamondShopData row (the free-diamond ad row only
/// while ads are on).
/// </summary>
public class DiamondShopWindow : UIWindowBase
{
    private List<DiamondShopItem> m_items = new List<DiamondShopItem>();

    public static DiamondShopWindow OpenDiamondShopWindow()
    {
        return ApplicationStatusManager.s_currentAppStatus.OpenUI<DiamondShopWindow>();
    }

    public override void OnOpen()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        CreateItems();
    }

    public override void OnClose()
    {
        ClearItems();
    }

    void CreateItems()
    {
        // Clearing first stops a second build from adding cards beside the old ones.
        ClearItems();
        foreach (DiamondShopDataGenerate data in DataGenerateManager<DiamondShopDataGenerate>.GetAllDataList())
        {
            // The row keyed "ad" is left out whenever ADManager reports ads off.
            if (data.m_key == "ad" && !ADManager.Instance.isOpenAD)
            {
                continue;
            }
            DiamondShopItem item = (DiamondShopItem)CreateItem("DiamondShopItem", "Content");
            item.InitItem(data, this);
            m_items.Add(item);
        }
    }

    void ClearItems()
    {
        foreach (DiamondShopItem item in m_items)
        {
            DestroyItem(item);
        }
        m_items.Clear();
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        // Plays the button sound, then closes this window.
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
