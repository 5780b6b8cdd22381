/*
 * Switches a wonder's UI between its locked and unlocked looks, using two lists set in the
 * inspector. In both states the lock items stay enabled; when unlocked, lock images are made fully
 * transparent. Unlock items have their GameObjects active only in the unlocked state.
 */
using FrameWork;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowWonderLockOrUnlockState : MonoBehaviour
{
    [SerializeField]
    List<UIBehaviour> lockshowUI = new List<UIBehaviour>();

    [SerializeField]
    List<UIBehaviour> unlockshowUI = new List<UIBehaviour>();

    public string prefabName;

    RawImage rawImage;
    Button currentButton;

    public void ShowLockState(bool isLock)
    {
        if (rawImage == null) rawImage = GetComponentInChildren<RawImage>();

        if (isLock)
        {
            foreach (var o in lockshowUI)
            {
                // Lock images get back the alpha the unlocked branch takes away.
                if (o is Image)
                {
                    Image t = (Image)o;
                    Color c = t.color;
                    c.a = 1;
                    t.color = c;
                }
                // Enabled again here, because ShowAllState(false) can disable it.
                o.enabled = true;
            }
            foreach (var o in unlockshowUI) o.gameObject.SetActive(false);  
        }
        else
        {
            foreach (var o in lockshowUI)
            {
                if (o is Image)
                {
                    Image t = (Image)o;
                    Color c = t.color;
                    c.a = 0;
                    t.color = c;
                }
                o.enabled = true;
            }
            foreach (var o in unlockshowUI) o.gameObject.SetActive(true);
        }
    }

    public void ShowAllState(bool isShow)
    {
        // Lock items are disabled as components and unlock items deactivated as objects. Alpha set
        // by ShowLockState is left as it was.
        foreach (var o in lockshowUI) o.enabled = isShow;
        foreach (var o in unlockshowUI) o.gameObject.SetActive(isShow);
    }

    public void Clear()
    {
    }
}
