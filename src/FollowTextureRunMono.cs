using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A texture a guide step pins to a highlighted object (the pooled "Image_FollowTexture", made a
/// child of that object so it follows it).
/// </summary>
public class FollowTextureRunMono : MonoBehaviour
{
    public void Init(string texName, Vector2 pos, Vector2 size, Vector3 rot)
    {
        Image image = GetComponent<Image>();
        UGUITool.SetImageSprite(image, texName);
        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition = pos;
        rect.sizeDelta = size;
        rect.localEulerAngles = rot;
        image.enabled = true;
    }

    public void Clear()
    {
        Image image = GetComponent<Image>();
        image.sprite = null;
        image.enabled = false;
    }
}
