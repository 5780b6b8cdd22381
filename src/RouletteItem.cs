/*
 * Draws one wheel sector for a prize, filled to its share of the wheel, turned to its start and
 * given a random color.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteItem : UIBase
{
    RouletteDataGenerate data;
    float start;
    float ratio;

    public void InitItem(RouletteDataGenerate l_data, float l_start, float l_ratio)
    {
        data = l_data;
        start = l_start;
        ratio = l_ratio;
        UpdateUI();
    }
    void UpdateUI()
    {
    
        Vector3 rand;
        rand = Random.insideUnitSphere;
        GetImage("img_sector").fillAmount = ratio;
        // start is a fraction of a turn: 0.25 gives -90 degrees.
        transform.localEulerAngles = new Vector3(0, 0, -360* start);
        GetImage("img_sector").color = new Color(rand.x, rand.y, rand.z);
        SetText("txt_name", LanguageManager.GetContentByKey(data.m_Name) + "X" + MiaoMiaoOutPutManager.GetMiaoMiaoPower(data.m_EconomyKey, data.m_MultiplyingPower));
        // Turns the label half across the sector: ratio 0.2 gives -36 of its 72 degrees.
        GetGameObject("txt_name").transform.localEulerAngles = new Vector3(0, 0, -180 * ratio);
    }
    
}
