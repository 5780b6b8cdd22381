/*
 * Shows a modal waiting screen with an info text and an animated cat, opened and closed through
 * static helpers on the current application status. On open it toggles the Healthy object from a
 * logo status flag and plays the cat's DragonBones animation. On close it stops that animation and
 * the window's AnimSystem tweens. Entering pops the cat in and fades the window in, and the base
 * enter coroutine starts once the fade ends.
 */
using UnityEngine;

public class WaitingWindow : UIWindowBase
{
	DragonBones.UnityArmatureComponent armatureComponent;

    public override void OnOpen()
    {
        SetActive("Healthy", LogoStatus.openHealthWindow);

        armatureComponent = GetGameObject("Cat").GetComponent<DragonBones.UnityArmatureComponent>();
        if (armatureComponent.animation != null)
        {
            armatureComponent.animation.Play();
        }
    }

    public override void OnClose()
    {
        if (armatureComponent.animation != null)
        {
            armatureComponent.animation.Stop();
        }

        AnimSystem.StopAnim(gameObject);
    }

    public override void OnRefresh()
    {

    }

    #region Anim
    public override System.Collections.IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        GetGameObject("Cat").transform.localScale = Vector3.zero;
        // Scale is reset to zero first so the OutBack tween grows the cat from nothing up to 100
        // on every axis.
        AnimSystem.Scale(GetGameObject("Cat"), null, Vector3.one * 100, 0.3f, InterpType.OutBack, false, RepeatType.Once, -1, 0.2f);

        AnimSystem.UguiAlpha(gameObject, 0f, 1, 1f, 0.2f, 
            callBack: (obj) => StartCoroutine(base.EnterAnim(animComplete, callBack, objs)));

        yield return new WaitForEndOfFrame();
    }

    public override System.Collections.IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // The window and cat tweens are stopped first so a half-finished enter animation does not
        // keep running while the base exit proceeds.
        AnimSystem.StopAnim(gameObject);

        AnimSystem.StopAnim(GetGameObject("Cat"));

        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));

        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region OpenScene
    public static WaitingWindow OpenWindow(string title)
    {
        var waitingWindow = ApplicationStatusManager.s_currentAppStatus.OpenUI<WaitingWindow>();

        waitingWindow.SetText("Info", title);

        return waitingWindow;
    }
    #endregion

    #region CloseScene
    public static void CloseWindow()
    {
        // Nothing happens when no waiting window is open, so a second call does no harm.
        if (ApplicationStatusManager.s_currentAppStatus.IsUIOpen<WaitingWindow>())
            ApplicationStatusManager.s_currentAppStatus.CloseUI<WaitingWindow>(true);
    }
    #endregion
}
