/*
 * Offers a choice after a roulette spin: close to take the prize as it is, or pay diamonds or
 * watch a rewarded ad to double it. InitWindow must run first, since it stores the prize and the
 * owning RouletteWindow that the buttons and OnClose rely on. Each path ends in
 * rouletteWindow.GetRewardGoods with a multiplier of 1 or 2, also kept in the static mulDiamond.
 * The diamond path waits for a server reply through GlobalEvent, the ad path for SDKManager's
 * callback, while Update keeps the ad label in step with whether an ad is loaded.
 */
using FrameWork.SDKManager;
using System.Collections;
using UnityEngine;

public class RouletteADWindowWindow : UIWindowBase
{
    /// <summary>
    /// Multiplier paid by both the diamond path and the finished-ad path.
    /// </summary>
    private const int c_mulDiamond = 2;
    //需要双倍奖励钻石数量
    private int doubleDiamond;
    private RouletteDataGenerate rewardData;
    /// <summary>
    /// Static, so the last chosen multiplier stays readable after this window closes; each path
    /// sets it before paying.
    /// </summary>
    public static int mulDiamond = 1;
    RouletteWindow rouletteWindow;
    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnOpen()
    {
    }

    public override void OnClose()
    {
        // Reads rewardData, so the window must have gone through InitWindow before it closes.
        if (rewardData.m_Effect == RouletteData.People)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/RouletteWindow/LotsCatsAppear"));
        }
    }

    public override void OnRefresh()
    {

    }

    private void Update()
    {
        UpdateAD();
    }
    #region 动画播放相关
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(GetGameObject("ADBg"), new Vector3(-18, Screen.height), new Vector3(-18, 0, 0), 0.5f, 0, InterpType.OutBack);
        // Base EnterAnim starts only when the 0.2 s fade completes, so its callbacks fire after
        // the dialog is visible.
        AnimSystem.UguiAlpha(GetGameObject("ADDialog"), 0, 1, 0.2f, 0, InterpType.Default, false, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(GetGameObject("ADBg"), null, new Vector3(-18, Screen.height), 0.5f, 0, InterpType.Default);
        // Same order as on entry: base ExitAnim waits for the fade-out to finish.
        AnimSystem.UguiAlpha(GetGameObject("ADDialog"), null, 0, 0.2f, 0, InterpType.Default, false, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }
    #endregion
    public void InitWindow(RouletteDataGenerate l_rewardData, RouletteWindow l_rouletteWindow)
    {
        rewardData = l_rewardData;
        rouletteWindow = l_rouletteWindow;
        InitAdDialog();
    }
    /// <summary>
    /// 初始化语言包
    /// </summary>
    private void InitAdDialog()
    {
        AddOnClickListener("BtnCloseAD", BtnCloseAD);
        AddOnClickListener("BtnUseDiamond", BtnUseDiamond);
        AddOnClickListener("BtnSeeAD", BtnSeeAD);
        // Added to the balance in BtnUseDiamond, so a negative value acts as a cost; it is shown
        // negated here, so -20 reads as 20.
        doubleDiamond = DataGenerateManager<DiamondDataGenerate>.GetData("RouletteDouble").m_Num;
        SetText("txt_diamond", LanguageManager.GetContentByKey("UI/RouletteADWindow/UseDiamond", new object[] { doubleDiamond * -1 }));
        string rewardName = LanguageManager.GetContentByKey(rewardData.m_Name);
        // For example, a prize with power 3 gets its name followed by X3.
        rewardName += "X" + rewardData.m_MultiplyingPower;
        SetText("Name", rewardName);
        SetImageSprite("Icon", rewardData.m_Icon, false);
        // The ad button is hidden when ads are switched off.
        SetActive("BtnSeeAD", ADManager.Instance.isOpenAD);

    }

    #region 网络事件
    private void AddNetEvent()
    {
        GlobalEvent.AddTypeEvent<DiamondChange2Client>(OnDiamondChange);
    }

    private void RemoveNetEvent()
    {
        GlobalEvent.RemoveTypeEvent<DiamondChange2Client>(OnDiamondChange);
    }

    private void OnDiamondChange(DiamondChange2Client e, params object[] args)
    {
        // Diamond changes made for other reasons are ignored.
        if (e.reason == "RouletteCost")
        {
            // Unsubscribes on the first matching reply, success or not, so one spend pays at most
            // once.
            RemoveNetEvent();
            if (e.code == 0)
            {
                mulDiamond = c_mulDiamond;
                rouletteWindow.GetRewardGoods(rewardData, mulDiamond);
            }
            else
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/Error", e.code));
            }
        }
    }
    #endregion
    #region 用户交互事件
    /// <summary>
    /// 看广告
    /// </summary>
    /// <param name="inputEvent"></param>
    private void BtnSeeAD(InputUIOnClickEvent inputEvent)
    {
        if (ADManager.Instance.CanSee(ADTagEnum.Roulette.ToString()))
        {
            // Closes before the ad plays; the prize is paid later from the callback.
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
            // Cleared before adding so only this handler runs, and cleared again inside it once it
            // has run.
            SDKManager.ADCallBack = null;
            SDKManager.ADCallBack += (adInfo) =>
            {
                bool isSuccess = false;
                if (FrameWork.SDKManager.ADResult.Show_Finished == adInfo.result)
                {

                    isSuccess = true;
                    mulDiamond = c_mulDiamond;
                }
                else
                {
                    isSuccess = false;
                    mulDiamond = 1;
                }
                // The prize is doubled only when the ad finished.
                rouletteWindow.GetRewardGoods(rewardData, mulDiamond);
                // Clears the playing-ad flag set just before PlayAD.
                PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
                ADManager.Instance.See(ADTagEnum.Roulette.ToString());
                Debug.Log("AD End " + ADTagEnum.Roulette.ToString());
                var dict = ReportController.BuildADEventData("AD_MiaoMiaoDouble", ReportController.ADState.Success, isSuccess, SDKManager.GetNowADSDKName());
                SDKManager.Log("AD_MiaoMiaoDouble", dict);
                SDKManager.ADCallBack = null;
            };
            PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
            Debug.Log("SeeAD " + ADTagEnum.Roulette.ToString());
            SDKManager.PlayAD(ADType.Reward, ADTagEnum.Roulette.ToString());
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/RouletteADWindow/LoadingADWaiting"));
        }
    }
    /// <summary>
    /// 使用钻石
    /// </summary>
    /// <param name="inputEvent"></param>
    private void BtnUseDiamond(InputUIOnClickEvent inputEvent)
    {
        // With 50 diamonds and a cost of -20, 50 + -20 = 30 passes; with 10 the sum is -10 and the
        // shop opens instead.
        if (PlayerInfoManager.Instance.GetDiamond() + doubleDiamond >= 0)
        {
            // Subscribed only while this spend is pending, so the reply is caught even after the
            // dialog has closed itself and pays this dialog's prize once.
            AddNetEvent();
            DiamondChange2Server.ChangeDiamond(doubleDiamond, "RouletteCost");
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
        }
        else
        {
            DiamondShopWindow.OpenDiamondShopWindow();
        }
    }
    /// <summary>
    /// 关闭广告选择界面
    /// </summary>
    /// <param name="inputEvent"></param>
    private void BtnCloseAD(InputUIOnClickEvent inputEvent)
    {
        mulDiamond = 1;
        // Closing pays the prize undoubled.
        rouletteWindow.GetRewardGoods(rewardData, 1);
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }
    #endregion

    /// <summary>
    /// 刷新广告状态
    /// </summary>
    private void UpdateAD()
    {
        // Polled every frame from Update, so the label changes as soon as an ad finishes loading.
        if (SDKManager.ADIsLoaded(ADType.Reward, ADTagEnum.Roulette.ToString()))
        {
            SetText("txt_ad", LanguageManager.GetContentByKey("UI/RouletteADWindow/See"));
        }
        else
        {
            SetText("txt_ad", LanguageManager.GetContentByKey("UI/RouletteADWindow/LoadingAD"));
        }
    }
}
