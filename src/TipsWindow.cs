/*
 * Shows a tip message on a panel that slides down from above the screen while the window fades in,
 * and closes when the panel is clicked. OpenWindow opens it through the current application
 * status, then sets the text; each animation override calls the base animation only from its own
 * tween's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipsWindow : UIWindowBase
{
    public static TipsWindow OpenWindow(string info)
    {
        var window = ApplicationStatusManager.s_currentAppStatus.OpenUI<TipsWindow>();
        window.SetInfo(info);
        return window;
    }

    public override void OnOpen()
    {
        AddButtonEvent();
    }

    private void AddButtonEvent()
    {
        // Any click on the panel closes the window.
        AddOnClickListener("Panel", OnClose);
    }

    void OnClose(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        SetActive("Panel", true);
        AnimSystem.UguiMove(GetGameObject("Panel"),
            new Vector3(0, Screen.height, 0), Vector3.zero, 0.4f, 0, InterpType.OutBack, false, RepeatType.Once, -1, obj =>
        {
            // The base enter animation starts only once the 0.4 second slide finishes.
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });

        AnimSystem.UguiAlpha(gameObject, 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, obj => { });
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(GetGameObject("Panel"), null,
            new Vector3(0, Screen.height, 0), 0.5f, 0, InterpType.InBack, false, RepeatType.Once, -1, obj =>
            {
                SetActive("Panel", false);
            });
        AnimSystem.UguiAlpha(gameObject, null, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1, obj =>
        {
            // The base exit animation waits for the 0.5 second fade, which ends together with the
            // slide that hides the panel.
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    public void SetInfo(string info)
    {
        SetText("Text_Content", info);
    }

}
