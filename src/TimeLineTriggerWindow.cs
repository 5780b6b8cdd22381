/*
 * Shows a short timeline notice. OpenWindow opens the window and fills in the description, an
 * optional reward line, an icon and a background. The panel slides in from above, and 3 seconds
 * after the slide ends it closes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TimeLineTriggerWindow : UIWindowBase
{
    public override void OnOpen()
    {
    }

    public override void OnRefresh()
    {
    }

    /// <summary>
    /// Set during EnterAnim and cleared by the first Btn_Close call, so later calls for the same
    /// opening do nothing.
    /// </summary>
    private bool isOpen = false;
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(m_bgMask, 0, 0.5f, 0.5f);
        isOpen = true;
        // The panel starts Screen.width units above its resting place. When the slide completes,
        // base.EnterAnim runs and the 3-second auto-close timer is scheduled.
        AnimSystem.UguiMove(m_uiRoot, Vector3.up * Screen.width, Vector3.zero, 0.5f, 0, InterpType.Default, false, RepeatType.Once, -1, (o) =>
         {
             StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
             Timer.DelayCallBack(3,(o2) =>
             {
                 Btn_Close(null);
             });
         });
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(m_bgMask, 0.5f, 0, 0.5f);
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, Vector3.up * Screen.width, 0.5f, 0, InterpType.Default, false, RepeatType.Once, -1, (o) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    public override void OnClose()
    {
    }


    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        if (isOpen)
        {
            isOpen = false;
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
        }
    }


    public static TimeLineTriggerWindow OpenWindow(string value, string effect, string icon, string bgName)
    {
        // InitUI runs on the window that OpenUI returns, after it has opened.
        TimeLineTriggerWindow mUI = ApplicationStatusManager.s_currentAppStatus.OpenUI<TimeLineTriggerWindow>();
        mUI.InitUI(value, effect, icon, bgName);
        return mUI;
    }

    private void InitUI(string title, string effect, string icon, string bgName)
    {
        SetText("txt_Describe", title);
        // A null or empty effect hides the reward background entirely.
        if (string.IsNullOrEmpty(effect))
        {
            SetActive("RewardBg", false);
        }
        else
        {
            SetActive("RewardBg", true);
            SetText("txt_Reward", effect);
        }
        SetImageSprite(GetImage("Icon"), icon);
        SetImageSprite(GetImage("BgColor"), bgName);
    }
}
