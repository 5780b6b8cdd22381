/*
 * Asks the player to confirm or cancel covering a shortfall of fish or civilization, with a button
 * whose AD icon and "loading" text swap depending on whether an ad is ready. The caller passes the
 * OK and Cancel actions through InitView and the missing amount through SetDiffPrice, and the
 * window only forwards clicks to those actions.
 */
using System.Collections;
using UnityEngine;

public class NotEnoughADWindow : UIWindowBase
{
    private System.Action m_OnClickOK;
    private System.Action m_OnClickCancel;

    public enum NoticeStyleEnum
    {
        NotEnough_Fish,
        NotEnough_Civilization,
    }

    public override void OnOpen()
    {
        AddButtonEvent();
    }

    /// <summary>
    /// The panel fades in while the content drops from y 1385 to its resting place with an
    /// overshoot. The base entry animation starts only after the fade has finished.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(gameObject, 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1,
            obj =>
            {
                StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
            });
        AnimSystem.UguiMove(GetGameObject("Content"), new Vector3(0, 1385, 0), Vector3.zero, 0.3f, 0, InterpType.OutBack, false);
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(gameObject, null, 0, 0.3f, 0.2f, InterpType.Default, true, false, RepeatType.Once, -1,
            obj =>
            {
                StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
            });
        AnimSystem.UguiMove(GetGameObject("Content"), null, new Vector3(0, 1385, 0), 0.3f, 0, InterpType.InBack, false);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Marked obsolete with error set to true, so any call to it fails to compile.
    /// </summary>
    [System.Obsolete("Use NotEnoughADWindowController.Instance.OpenWindow", true)]
    public static void OpenWindow(BigNumber price)
    {
    }

    /// <summary>
    /// Stores the actions that the two buttons run. If this is never called, clicks do nothing, and
    /// clicking does not close the window.
    /// </summary>
    public void InitView(System.Action onClickOK, System.Action onClickCancel)
    {
        m_OnClickOK = onClickOK;
        m_OnClickCancel = onClickCancel;
    }

    void AddButtonEvent()
    {
        AddOnClickListener("Btn_Cancel", Btn_Cancel);
        AddOnClickListener("Btn_OK", Btn_OK);
    }

    void Btn_Cancel(InputUIOnClickEvent inputEvent)
    {
        m_OnClickCancel?.Invoke();
    }

    void Btn_OK(InputUIOnClickEvent inputEvent)
    {
        m_OnClickOK?.Invoke();
    }

    /// <summary>
    /// Picks the message key for the style and formats the amount into it in scientific notation,
    /// then shows only the matching currency icon. Any style without a case throws
    /// NotImplementedException.
    /// </summary>
    public void SetDiffPrice(BigNumber diffPrice, NoticeStyleEnum style)
    {
        string shortfall = BigNumberExtend.ToScientificString(diffPrice);
        string textKey = "";
        switch (style)
        {
            case NoticeStyleEnum.NotEnough_Fish:
                textKey = "UI/NotEnoughADWindow/Short";
                break;
            case NoticeStyleEnum.NotEnough_Civilization:
                textKey = "UI/NotEnoughADWindow/Short_Civilization";
                break;
            default:
                throw new System.NotImplementedException(string.Format("补足差价界面尚未实现效果 style:{0}", style));
        }
        SetText("Num", LanguageManager.GetContentByKey(textKey, shortfall));
        SetActive("Fish", style == NoticeStyleEnum.NotEnough_Fish);
        SetActive("Civilization", style == NoticeStyleEnum.NotEnough_Civilization);
    }
    /// <summary>
    /// Shows the AD icon when an ad is loaded, and the loading text when it is not.
    /// </summary>
    public void ChangeADBtn(bool adIsLoaded)
    {
        SetActive("Image_AD", adIsLoaded);
        SetActive("Text_ADLoading", !adIsLoaded);
    }
}
