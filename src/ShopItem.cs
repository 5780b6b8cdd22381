/// <summary>
/// One good of the shop: icon, name, description and diamond price; Btn_Buy buys one.
/// </summary>
public class ShopItem : UIBase
{
    private GoodsDataGenerate m_data;

    public void InitItem(GoodsDataGenerate data)
    {
        m_data = data;
        SetImageSprite(GetImage("Icon"), data.m_Icon);
        SetText("txt_Name", LanguageManager.GetContentByKey(data.m_Name));
        SetText("txt_Description", LanguageManager.GetContentByKey(data.m_Description));
        SetText("txt_Price", data.m_Price.ToString());
        AddOnClickListener("Btn_Buy", Btn_Buy);
    }

    void Btn_Buy(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        BuyProp2Server.BuyGood(m_data.m_key, 1);
    }
}
