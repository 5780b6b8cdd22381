/*
 * A confirmation window. OpenDialog opens it through the current app status, stores an OK callback
 * and a close callback on the instance, and writes the message text. The enter and exit animations
 * slide the root panel 1200 units vertically while fading the background mask, and start the base
 * animation only when the slide finishes. Each button runs its own stored callback, if there is
 * one, and then closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FrameWork;

public class DialogWindow : UIWindowBase
{
    /// <summary>
    /// Run by Btn_OK before the window closes. OpenDialog sets it on each call, and it may be null.
    /// </summary>
    CallBack callBack;
    CallBack closeCallBack;

    public override void OnOpen()
    {
        AddButtonEvent();
    }

    public override void OnRefresh()
    {

    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(m_bgMask, 0, 1, 0.2f);
        // Base EnterAnim starts only from the slide's finish callback, so it runs after the
        // 0.4-second drop, not when this coroutine ends a frame later.
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, 1200, 0), Vector3.zero, 0.4f, 0, InterpType.OutBack, false, RepeatType.Once, -1, (o) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });

        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(m_bgMask, 1, 0, 0.2f, 0.2f);
        // As on entry, base ExitAnim waits for the 0.4-second slide back up to finish.
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, 1200, 0), 0.4f, 0, InterpType.InBack, false, RepeatType.Once, -1, (o) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    private void AddButtonEvent()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_OK", Btn_OK);
    }

    void Btn_OK(InputEvent inputEvent)
    {
        if (callBack != null) callBack();
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    void Btn_Close(InputEvent inputEvent)
    {
        if(closeCallBack != null) closeCallBack();
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    public static DialogWindow OpenDialog(string describe, CallBack l_callBack = null, CallBack l_closeCallBack = null)
    {
        // Both callbacks are assigned on each call, null included, so the window only ever runs
        // the callbacks passed in this call.
        DialogWindow w = ApplicationStatusManager.s_currentAppStatus.OpenUI<DialogWindow>();
        w.callBack = l_callBack;
        w.closeCallBack = l_closeCallBack;
        w.InitDescribe(describe);
        return w;
    }

    public void InitDescribe(string value)
    {
        SetText("txt_describe", value);
    }
}
