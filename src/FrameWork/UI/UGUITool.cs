using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UGUITool
{
    /// <summary>
    /// Shows the sprite named spriteName (none when there is no such sprite).
    /// </summary>
    public static void SetImageSprite(this Image image, string spriteName, bool isSetNativeSize = false)
    {
        image.sprite = ResourceManager.Load<Sprite>(spriteName);
        if (isSetNativeSize && image.sprite != null)
        {
            image.SetNativeSize();
        }
    }

    /// <summary>
    /// Whether the pointer is over go or one of its children.
    /// </summary>
    public static bool IsClickGameObject(GameObject go)
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        for (int i = 0; i < results.Count; i++)
        {
            for (Transform tran = results[i].gameObject.transform; tran != null; tran = tran.parent)
            {
                if (tran.gameObject == go)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
