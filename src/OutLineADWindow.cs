/*
 * Offers a rewarded ad for the next-login reward. While the window is open it checks about once a
 * second whether the ad has loaded, and swaps the AD icon and the loading text to match. The
 * static s_isOpened flag is set when the entry animation starts and cleared on close, so other
 * code can tell whether the window is showing. When the ad is played, a one-shot SDK callback
 * records the result after this window has already closed.
 */
using System.Collections;
using FrameWork.SDKManager;
using UnityEngine;

public class OutLineADWindow : UIWindowBase
{
    public static bool s_isOpened = false;

    private const float c_adTimer = 1;
    private bool adIsLoad;
    private float adTimer = 0;

    public override void OnOpen()
    {
        ChangeADBtn();
        AddButtonEvent();
    }

    public override void OnClose()
    {
        base.OnClose();
        s_isOpened = false;
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        s_isOpened = true;
        AnimSystem.UguiAlpha(GetGameObject("Alpha"), 0.0f, 1.0f, 0.3f, 0.0f, InterpType.Default, true, false, RepeatType.Once, -1,
        obj =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        // The root grows from 0.2 scale to full size with an overshoot while the alpha fades in.
        // The base entry animation runs when the fade completes.
        AnimSystem.Scale(m_uiRoot, new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, 0.4f, InterpType.OutBack, false, RepeatType.Once, -1, 0f);
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiAlpha(GetGameObject("Alpha"), null, 0.0f, 0.3f, 0.3f, InterpType.Default, true, false, RepeatType.Once, -1,
        obj =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        AnimSystem.Scale(m_uiRoot, Vector3.one, new Vector3(0.2f, 0.2f, 0.2f), 0.5f, InterpType.InBack, false, RepeatType.Once, -1, 0f);
        yield return new WaitForEndOfFrame();
    }

    private void Update()
    {
        UpdateAD();
    }

    void AddButtonEvent()
    {
        AddOnClickListener("Btn_OK", Btn_OK);
        AddOnClickListener("Btn_Cancel", Btn_Cancel);
        // The OK button is only shown when ads are switched on, so the player may only be able to
        // cancel.
        SetActive("Btn_OK", ADManager.Instance.isOpenAD);
    }

    void Btn_Cancel(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    void Btn_OK(InputUIOnClickEvent inputEvent)
    {
        // If the ad cannot be shown yet, only a loading hint appears and the window stays open.
        if (ADManager.Instance.CanSee(ADTagEnum.NextLoginReward.ToString()))
        {
            Debug.LogWarning("看离线奖励广告");
            // The shared callback is cleared before subscribing, so only this handler runs when
            // the ad ends. The handler clears it again afterwards.
            SDKManager.ADCallBack = null;
            SDKManager.ADCallBack += (adInfo) =>
            {
                bool isFinished = false;
                // Only a finished showing sets lookedOutlineAD and counts the ad as seen. Any
                // other result is still reported, but with isFinished set to false.
                if (adInfo.result == ADResult.Show_Finished)
                {
                    isFinished = true;
                    PlayerInfoManager.Instance.PlayerInfo.lookedOutlineAD = true;
                    ADManager.Instance.See(ADTagEnum.NextLoginReward.ToString());
                }
                else
                {
                    isFinished = false;
                }
                var reportData = ReportController.BuildADEventData("AD_NextLoginReward", ReportController.ADState.Play, isFinished, SDKManager.GetNowADSDKName());
                SDKManager.Log("AD_NextLoginReward", reportData);
                PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
                SDKManager.ADCallBack = null;
            };
            // The play-ad tag is set before the ad starts and cleared in the callback, so it marks
            // the time while the ad is playing.
            PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
            SDKManager.PlayAD(ADType.Reward, ADTagEnum.NextLoginReward.ToString());
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ADIsLoading"));
        }
    }

    /// <summary>
    /// adTimer starts at 0, so the first frame drops it below zero, refreshes the button and sets
    /// it to 1. After that the refresh runs again each time about one second of scaled time has
    /// passed.
    /// </summary>
    private void UpdateAD()
    {
        if (adTimer >= 0)
        {
            adTimer -= Time.deltaTime;
            if (adTimer < 0)
            {
                ChangeADBtn();
                adTimer = c_adTimer;
            }
        }
        else
        {
            adTimer = c_adTimer;
        }
    }

    private void ChangeADBtn()
    {
        adIsLoad = SDKManager.ADIsLoaded(ADType.Reward, ADTagEnum.NextLoginReward.ToString());
        SetActive("Image_AD", adIsLoad);
        SetActive("Text_ADLoading", !adIsLoad);
    }

}
