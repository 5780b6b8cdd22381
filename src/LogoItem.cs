/*
 * Resolves a language key to an image name and shows that sprite on the item's Image child.
 */
using UnityEngine.UI;

public class LogoItem : UIBase
{
    private string imageName;

    public void InitItem(string imageLanguageKey)
    {
        this.imageName = LanguageManager.GetContentByKey(imageLanguageKey);

        this.UpdateShow();
    }


    public void UpdateShow()
    {
        this.SetImageSprite("Image", imageName,true);
    }
}
