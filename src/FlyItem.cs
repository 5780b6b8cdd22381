/*
 * Init sets the attached Image's sprite by name, keeping the current sprite when the name is null
 * or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyItem : UIBase
{
    public void Init(string showSpriteName)
    {
        if (!string.IsNullOrEmpty(showSpriteName))
        {
            UGUITool.SetImageSprite(GetComponent<Image>(), showSpriteName);
        }
    }
}
