/*
 * Shows one prebuilt bonus line as given in its label.
 */
using UnityEngine;

public class PlayerTxtItem : UIBase
{
    public void InitItem(string info)
    {
        SetText("txt", info);
    }
}
