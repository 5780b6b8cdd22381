/*
 * Shows one prize as a list row with name, multiplier, optional icon and background; UpdateUI
 * switches the select and OK markers off, and UpdateSelect and UpdateOK turn them on or off
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
public class RouletteLineItem : UIBase
{
    public RouletteDataGenerate data;

    public void InitItem(RouletteDataGenerate l_data, float l_start, float l_ratio)
    {
        data = l_data;
        UpdateUI();
    }
    public void UpdateUI()
    {
        SetText("Txt_dec", LanguageManager.GetContentByKey(data.m_Name) + $" X{MiaoMiaoOutPutManager.GetMiaoMiaoPower(data.m_EconomyKey, data.m_MultiplyingPower)}");
        // The icon is hidden when no sprite name is set.
        if (!string.IsNullOrEmpty(data.m_Icon))
        {
            SetActive("Img_Icon", true);
            UGUITool.SetImageSprite(GetImage("Img_Icon"), data.m_Icon, true);
        }
        else
        {
            SetActive("Img_Icon", false);
        }
        UGUITool.SetImageSprite(GetImage("Img_bg"), data.m_BG, false);
        UpdateSelect(false);
        UpdateOK(false);
    }

    public void UpdateSelect(bool select)
    {
        SetActive("Img_Select", select);
    }

    public void UpdateOK(bool select)
    {
        SetActive("Img_OK", select);
    }
}
