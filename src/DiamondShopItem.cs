/*
 * Drives one entry of the diamond shop. The config key picks one of three kinds: a rewarded ad
 * ("ad"), the first-purchase reward ("firstBuyAward"), or a paid store item. InitItem binds config
 * and parent, draws through UpdateShow and subscribes to the reward reply and the payment result;
 * OnDestroy undoes both and releases the gray material if it was loaded. Btn_Buy branches by kind:
 * it plays an ad and grants diamonds on a finished view, sends a claim request, or confirms and
 * starts a payment behind a waiting window that PayEnd closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FrameWork;
using FrameWork.SDKManager;

/// <summary>
/// 钻石界面的单个模块
/// </summary>
public class DiamondShopItem : UIBase
{
    /// <summary>
    /// 看完广告后等待时间（秒）
    /// </summary>
    const float c_adTime = 150;

    /// <summary>
    /// 广告冷却时间的刷新间隔（秒）
    /// </summary>
    const float c_updateADTimer = 1;

    /// <summary>
    /// 父窗口对象
    /// </summary>
    public DiamondShopWindow diamondShopWindow;

    /// <summary>
    /// 单个item的策划配置
    /// </summary>
    public DiamondShopDataGenerate data;

    /// <summary>
    /// 本对象是否是看广告获取钻石
    /// </summary>
    bool isAd;

    /// <summary>
    /// 本对象是否为首次充值奖励
    /// </summary>
    bool isFirstBuyReward;

    /// <summary>
    /// 等待窗口
    /// </summary>
    WaitingWindow waitingWindow;

    /// <summary>
    /// Loaded only on first read, so entries that never gray a button never load it. OnDestroy
    /// releases it only when this field is set.
    /// </summary>
    public Material Mat_Gray
    {
        get
        {
            if (mat_Gray == null)
            {
                mat_Gray = ResourceManager.Load<Material>("Mat_UIGray");
            }
            return mat_Gray;
        }
        set { mat_Gray = value; }
    }
    /// <summary>
    /// 变灰材质
    /// </summary>
    Material mat_Gray;
    /// <summary>
    /// 广告刷新计时器
    /// </summary>
    float updateADTimer;
    /// <summary>
    /// 当前钻石界面单个对象，用于展示的标价价格
    /// </summary>
    string price;

    /// <summary>
    /// 初始化一个item
    /// </summary>
    /// <param name="l_data"></param>
    /// <param name="l_diamondShopWindow"></param>
    public void InitItem(DiamondShopDataGenerate l_data, DiamondShopWindow l_diamondShopWindow)
    {
        // An alpha tween from 1 to 1 puts the entry at full opacity.
        AnimSystem.UguiAlpha(gameObject, 1, 1, 0.01f, 0);
        diamondShopWindow = l_diamondShopWindow;
        data = l_data;
        UpdateShow();

        // Clears earlier click handlers, so a repeated InitItem does not stack Btn_Buy on the
        // buttons.
        RemoveAllListener();

        AddOnClickListener("Btn_Buy", Btn_Buy);
        //是钻石的广告节点
        AddOnClickListener("Btn_AD", Btn_Buy);

        // Removed before they are added again, so a repeated InitItem binds each handler once;
        // OnDestroy removes both.
        GlobalEvent.RemoveTypeEvent<GetFirstBuyAward2Client>(OnGetFirstBuyReward);
        GlobalEvent.AddTypeEvent<GetFirstBuyAward2Client>(OnGetFirstBuyReward);

        //添加支付回调
        StorePayController.OnPayCallBack -= PayEnd;
        // The event is reached through the class, so every live entry hears every payment result.
        // PayEnd only closes a waiting window the entry opened itself.
        StorePayController.OnPayCallBack += PayEnd;
    }

    /// <summary>
    /// 响应：发放首充大礼包
    /// </summary>
    /// <param name="e"></param>
    /// <param name="args"></param>
    private void OnGetFirstBuyReward(GetFirstBuyAward2Client e, object[] args)
    {
        // The hint shows only on the first-reward entry and only for code 0. Every subscribed
        // entry still redraws on any reply.
        if (e.code == 0 && isFirstBuyReward)//发放成功
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/DiamondShop/GetSuccess"));
        }
        UpdateShow();
    }

    /// <summary>
    /// 根据本对象信息更新UI绘制
    /// </summary>
    void UpdateShow()
    {
        // The localized price is read for every kind, but only the plain store entry shows it, on
        // its button text.
        price = SDKManager.GetGoodsInfo(data.m_key).localizedPriceString;

        isAd = (data.m_key == "ad");
        isFirstBuyReward = (data.m_key == "firstBuyAward");

        SetText("name", LanguageManager.GetContentByKey(data.m_name));

        SetText("num", "x" + data.m_num);
        SetActive("Btn_AD", isAd);

        UGUITool.SetImageSprite(GetImage("Icon"), data.m_Icon, true);

        // Reset to the normal look first. Only the Geted and NotEnough cases below set the gray
        // material again.
        GetImage("Btn_Buy").material = null;

        SetActive("price", false);
        if (isAd)
        {
            // Writes the two ADManager counts for the FreeDiamond tag joined by a slash, for
            // example 3/5.
            SetText("txt_ADNum", ADManager.Instance.GetSeeTime(ADTagEnum.FreeDiamond.ToString()) + "/" + ADManager.Instance.GetMaxTime(ADTagEnum.FreeDiamond.ToString()));
        }
        else
        {
            if (isFirstBuyReward)
            {
                switch (Player.firstChargeAwardStatus)
                {
                    case FirstChargeAwardType.CanGet:
                        SetText("txt_buy", LanguageManager.GetContentByKey("UI/DiamondShop/Get"));
                        GetImage("Btn_Buy").material = null;
                        break;
                    case FirstChargeAwardType.Geted:
                        SetText("txt_buy", LanguageManager.GetContentByKey("UI/DiamondShop/Geted"));
                        GetImage("Btn_Buy").material = Mat_Gray;
                        break;
                    case FirstChargeAwardType.NotEnough:
                        SetText("txt_buy", LanguageManager.GetContentByKey("UI/DiamondShop/NotEnough"));
                        GetImage("Btn_Buy").material = Mat_Gray;
                        break;
                }
            }
            else
            {
                SetText("txt_buy", price);
            }
        }
        // The firstBuy badge depends only on whether the key is in Player.firstBuyDouble, whatever
        // the entry kind.
        SetActive("firstBuy", Player.firstBuyDouble.Contains(data.m_key));
    }

    /// <summary>
    /// 更新每帧对象绘制
    /// </summary>
    private void Update()
    {
        string adTime = "";
        float cooldown = PlayerInfoManager.Instance.GetDiamondAdTime();
        // While the cooldown is positive, the label shows mm:ss every frame. Once the cooldown
        // ends, the ready text is redrawn about once a second instead of every frame.
        if (isAd)
        {
            if (cooldown > 0)
            {
                adTime = SecondToTime(cooldown);
                PlayerInfoManager.Instance.SetDiamondAdTime(cooldown);
                SetText("txt_AD", adTime);
            }
            else if (updateADTimer >= 0)
            {
                // The timer starts at 0, so the first frame without a cooldown takes it below 0.
                // That frame writes the label at once and rearms the timer to c_updateADTimer.
                // Later frames count it down again, rewriting the label after about one second.
                updateADTimer -= Time.deltaTime;
                if (updateADTimer < 0)
                {
                    adTime = LanguageManager.GetContentByKey("UI/DiamondShop/SeeAD");
                    // The loading text replaces the ready text while the rewarded FreeDiamond ad
                    // is not loaded.
                    if (SDKManager.ADIsLoaded(ADType.Reward, ADTagEnum.FreeDiamond.ToString()) == false)
                    {
                        adTime = LanguageManager.GetContentByKey("UI/DiamondShop/LoadingAD"); ;
                    }
                    SetText("txt_AD", adTime);
                    updateADTimer = c_updateADTimer;
                }
            }
            else
            {
                updateADTimer = c_updateADTimer;
            }
        }
    }

    /// <summary>
    /// 点击购买按钮的响应
    /// </summary>
    /// <param name="inputEvent"></param>
    private void Btn_Buy(InputEvent inputEvent)
    {
        if (isAd)
        {
            // Checks run in order: the per-tag limit first, then the cooldown. When the limit
            // blocks, a GetSeeTime count of 0 or less gives the max-limit hint; otherwise the ad
            // is treated as still loading.
            if (ADManager.Instance.CanSee(ADTagEnum.FreeDiamond.ToString()) == false)
            {
                if (ADManager.Instance.GetSeeTime(ADTagEnum.FreeDiamond.ToString()) <= 0)
                {
                    HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/SeeADMaxLimit"));
                }
                else
                {
                    HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/DiamondShop/LoadingAD"));
                }
                return;
            }
            if (PlayerInfoManager.Instance.GetDiamondAdTime() > 0.0f)
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/SeeADLater"));
                return;
            }

            SDKManager.Log("AD_DiamondStart", new Dictionary<string, string>());
            // The slot is reached through the class. Clearing it before adding leaves only this
            // handler to answer the ad, and the handler clears the slot again when done.
            SDKManager.ADCallBack = null;
            SDKManager.ADCallBack += (OnADInfo adInfo) =>
            {
                bool isSuccess = false;
                if (adInfo.result == ADResult.Show_Finished)
                {
                    isSuccess = true;
                    // Only a finished view counts. It records the view, applies GiveDiamond with
                    // data.m_num, and sets the 150-second cooldown, which Update shows as 02:30.
                    ADManager.Instance.See(ADTagEnum.FreeDiamond.ToString());
                    EffectAddManager.AddEffect(EffectEnum.GiveDiamond, data.m_num.ToString(), "AD");
                    PlayerInfoManager.Instance.SetDiamondAdTime(c_adTime);
                }
                else
                {
                    isSuccess = false;
                }
                // The report is logged for every outcome; isSuccess tells a finished view apart
                // from any other result.
                Dictionary<string, string> reportData = ReportController.BuildADEventData("AD_Diamond", ReportController.ADState.Play, isSuccess, SDKManager.GetNowADSDKName());
                SDKManager.Log("AD_Diamond", reportData);

                PlayerInfoManager.Instance.ChangeIsPlayAdTag(false); //广告播放停止

                UpdateShow();
                SDKManager.ADCallBack = null;
            };

            // Flagged as playing before PlayAD. The callback clears the flag whatever the result.
            PlayerInfoManager.Instance.ChangeIsPlayAdTag(true); //广告开始播放

            SDKManager.PlayAD(ADType.Reward, ADTagEnum.FreeDiamond.ToString());
        }
        else
        {
            if (isFirstBuyReward)
            {
                // Clicks in the Geted or NotEnough states do nothing. The reply arrives through
                // OnGetFirstBuyReward.
                if (Player.firstChargeAwardStatus == FirstChargeAwardType.CanGet)
                {
                    Debug.LogWarning("领取首充奖励");
                    GetFirstBuyAward2Server.SendMsg(data.m_key);
                    SDKManager.Log("Game_FirstPurchaseReward", new Dictionary<string, string>());
                }
            }
            else
            {
                // The shop stays open unless the remote property reads exactly "false"; if the
                // property is missing, it defaults to "true".
                if (SDKManager.GetProperties("OpenShop", "true") == "false")
                {
                    HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ShopIsClose"));
                    return;
                }
                // Payment starts only from the dialog's OK callback, since no close callback is
                // passed. The waiting window opened there stays open until PayEnd.
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/HintWindow/PayAsk", price, LanguageManager.GetContentByKey(data.m_name)), () =>
                {
                    waitingWindow = WaitingWindow.OpenWindow(LanguageManager.GetContentByKey("UI/WaitingWindow/WaitingPay"));
                    StorePayController.Pay(data.m_key);
                });
            }
        }
    }

    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="payResult"></param>
    private void PayEnd(PayResult payResult)
    {
        Debug.Log("支付界面返回：" + payResult.code);
        // Any result closes this entry's waiting window, whatever its code. Entries that started
        // no payment hold null and skip the close.
        if (waitingWindow != null) ApplicationStatusManager.s_currentAppStatus.CloseUI(waitingWindow);
        waitingWindow = null;
    }

    /// <summary>
    /// 广告冷却时间转换形式
    /// </summary>
    /// <param name="second"></param>
    /// <returns></returns>
    string SecondToTime(float second)
    {
        //换算成分钟 
        float nMinute = Mathf.FloorToInt(second / 60);
        //换算成剩余秒数
        float nSecond = Mathf.FloorToInt(second - nMinute * 60);

        // Floors to whole minutes and seconds, for example 150 gives 02:30 and 59.9 gives 00:59.
        // Minutes above 99 print with more digits.
        return nMinute.ToString("00") + ":" + nSecond.ToString("00");
    }

    /// <summary>
    /// 析构本对象
    /// </summary>
    private void OnDestroy()
    {
        // Undoes both InitItem subscriptions. The class-level events would otherwise keep calling
        // this destroyed entry.
        GlobalEvent.RemoveTypeEvent<GetFirstBuyAward2Client>(OnGetFirstBuyReward);
        StorePayController.OnPayCallBack -= PayEnd;

        if (mat_Gray != null)
        {
            // Released through ResourceManager's counter, and only when the getter has loaded the
            // material.
            ResourceManager.DestoryAssetsCounter(mat_Gray);
            mat_Gray = null;
        }
    }
}
