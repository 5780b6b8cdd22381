using System.Collections.Generic;

/// <summary>
/// The goods shop: one ShopItem per GoodsData row; buying asks the server, which spends the
/// diamonds (MainMenuStatus applies the good's effect from its reply).
/// </summary>
public class ShopWindow : UIWindowBase
{
    private List<ShopItem> m_items = new List<ShopItem>();

    public override void OnOpen()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        foreach (GoodsDataGenerate data in DataGenerateManager<GoodsDataGenerate>.GetAllDataList())
        {
            ShopItem item = (ShopItem)CreateItem("ShopItem", "Content");
            item.InitItem(data);
            m_items.Add(item);
        }
    }

    public override void OnClose()
    {
        foreach (ShopItem item in m_items)
        {
            DestroyItem(item);
        }
        m_items.Clear();
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
