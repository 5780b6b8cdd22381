/*
 * Runs the daily sign-in popup. It has seven day slots, buttons for a normal sign-in, an
 * ad-rewarded sign-in and closing, and an animated box that opens and closes. OnOpen subscribes to
 * SignInManager.OnGameSignInDataUpdate and builds the slots. If sign-in data is already present,
 * it fills the slots at once; otherwise the event fills them when data arrives. Each frame, Update
 * counts down to the next sign-in, asks for fresh data when the countdown reaches zero, and
 * redraws the countdown label once per second. OnClose unsubscribes and destroys the slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using FrameWork.SDKManager;

public class SignInWindow : UIWindowBase
{
    /// <summary>
    /// Seconds between refreshes of the countdown label.
    /// </summary>
    private const float c_countDownTime = 1;
    /// <summary>
    /// This starts at 0, so the first UpdateCountDown call drops it below zero and draws the label
    /// immediately.
    /// </summary>
    private float countDownTime = 0;
    /// <summary>
    /// Seconds left until the next sign-in, taken from the server data. After reaching zero it
    /// keeps decreasing into negative values until new data resets it.
    /// </summary>
    private double countDown;
    /// <summary>
    /// Retroactive sign-ins still available. UpdatePlane computes it as total minus used.
    /// </summary>
    public static int lostRetroactiveNum = 0;

    /// <summary>
    /// Returns the window that is already open if there is one, so the popup is never opened twice.
    /// </summary>
    public static SignInWindow OpenWindow()
    {
        SignInWindow mUI = ApplicationStatusManager.s_currentAppStatus.GetUI<SignInWindow>();
        if (mUI == null)
            mUI = ApplicationStatusManager.s_currentAppStatus.OpenUI<SignInWindow>();
        return mUI;
    }

    public override void OnOpen()
    {
        // Runs the closing transition so the box finishes in its closed state.
        OpenAnim(false);
        AddBtnEvent();
        // This subscription is paired with the removal in OnClose. Without that removal, data
        // updates would reach a closed window.
        SignInManager.OnGameSignInDataUpdate += OnGameSignInDataUpdate;
        InitSignInItems();

        // Data may not have loaded yet. In that case the slots stay unfilled until
        // OnGameSignInDataUpdate fires.
        if(SignInManager.Instance.gameSignInData != null)
        {
            UpdateSignInItem();
            UpdatePlane();
            countDown = SignInManager.Instance.gameSignInData.leftTimeNextSign;
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        SignInManager.OnGameSignInDataUpdate -= OnGameSignInDataUpdate;
        ClearSignInItems();
    }


    public override void OnRefresh()
    {
    }

    /// <summary>
    /// Slides the closed box down from above the screen with an overshoot, then opens it. The
    /// window fades in at the same time, and base.EnterAnim is started only when the fade finishes.
    /// The coroutine itself only waits one frame.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        SetActive("BoxOpen", false);
        SetActive("BoxClose", false);
        
        GetGameObject("BoxClose").transform.localPosition = pos_boxCloseOut;
        AnimSystem.UguiMove(GetGameObject("BoxClose"), null, pos_boxCloseIn, 0.3f, 0, InterpType.OutBack, false, RepeatType.Once, -1, (o) => {
            OpenAnim(true);
        });
        AnimSystem.UguiAlpha(this.gameObject, 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Closes the box first and waits 0.5 s, which is longer than the 0.3 s close scale. Only then
    /// does it slide the box off screen and fade the window. base.ExitAnim runs after the fade.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        OpenAnim(false);
        Timer.DelayCallBack(0.5f, (o) => {
            AnimSystem.UguiMove(GetGameObject("BoxClose"), null, pos_boxCloseOut, 0.3f, 0, InterpType.OutCubic, false);
            AnimSystem.UguiAlpha(this.gameObject, null, 0, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, (obj) =>
            {
                StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
            });
        });
        yield return new WaitForEndOfFrame();
    }
    private Vector3 pos_boxCloseIn = new Vector3(1.64f, -407.4f, 0);
    /// <summary>
    /// Places the box 400 units above a point one screen height up. Screen.height is read once,
    /// when the field is initialised.
    /// </summary>
    private Vector3 pos_boxCloseOut = new Vector3(1.64f, 400 + Screen.height, 0);
    List<SignInItem> allSignInItems = new List<SignInItem>(); 

    private void AddBtnEvent()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_SignIn", Btn_SignIn);
        AddOnClickListener("Btn_AD", Btn_AD);
    }

    private void Btn_AD(InputUIOnClickEvent inputEvent)
    {
        // In the editor the sign-in is confirmed straight away with mode 2, without any ad and
        // without SetSignInIndex.
        if (Application.isEditor)
        {
            SignInController.ConfirmSignIn(SignInManager.Instance.todayGameSignInItemData.index, false, 2);
            return;
        }

        if (ADManager.Instance.CanSee(ADTagEnum.SignIn.ToString()))
        {
            Debug.LogWarning("看广告签到");
            // Any earlier callback is dropped so that only this handler answers the ad. The
            // handler clears itself when it finishes.
            SDKManager.ADCallBack = null;
            SDKManager.ADCallBack += (OnADInfo adInfo) =>
            {
                bool ADIsSuccess = false;
                // Only an ad that was shown to the end records the view and confirms the sign-in.
                // Every result, success or not, is reported.
                if (adInfo.result == ADResult.Show_Finished)
                {
                    SetSignInIndex(SignInManager.Instance.todayGameSignInItemData.index);
                    ADIsSuccess = true;
                    ADManager.Instance.See(ADTagEnum.SignIn.ToString());
                    SignInController.ConfirmSignIn(SignInManager.Instance.todayGameSignInItemData.index, false, 2);
                }
                else
                {
                    ADIsSuccess = false;
                }

                Dictionary<string, string> dic = ReportController.BuildADEventData("AD_SignIn", ReportController.ADState.Play, ADIsSuccess, SDKManager.GetNowADSDKName());
                SDKManager.Log("AD_SignIn", dic);

                PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
                SDKManager.ADCallBack = null;
            };

            // Marks an ad as playing before it starts. The callback clears the mark again.
            PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
            SDKManager.PlayAD(ADType.Reward, ADTagEnum.SignIn.ToString());
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ADIsLoading"));
        }
    }

    private void Btn_SignIn(InputUIOnClickEvent inputEvent)
    {
        // Records the day index before confirming. Mode 1 here contrasts with mode 2 on the ad
        // path.
        SetSignInIndex(SignInManager.Instance.todayGameSignInItemData.index);
        SignInController.ConfirmSignIn(SignInManager.Instance.todayGameSignInItemData.index, false, 1);
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }

    /// <summary>
    /// Squashes the box that is currently visible for 0.3 s, then swaps which box is active and
    /// bounces the new one twice with a ping-pong scale.
    /// </summary>
    private void OpenAnim(bool open)
    {
        if(open)
        {
            AudioPlayManager.PlaySFX2D("SFX_OpenBox",1, 0.2f);
            AnimSystem.Scale(GetGameObject("BoxClose"), Vector3.one, new Vector3(1.05f, 0.96f, 1), 0.3f, InterpType.OutCubic, false, RepeatType.Once, -1, 0, (o) =>
            {
                // Resets the scale because the closing squash left this object at (0.96, 1.05, 1).
                GetGameObject("BoxOpen").transform.localScale = Vector3.one;
                SetActive("BoxOpen", open);
                SetActive("BoxClose", !open);
                AnimSystem.Scale(GetGameObject("BoxOpen"), null, new Vector3(1, 1.05f, 1), 0.1f, InterpType.Default, false, RepeatType.PingPang, 2);
            });
        }
        else
        {
            AnimSystem.Scale(GetGameObject("BoxOpen"), Vector3.one, new Vector3(0.96f, 1.05f, 1), 0.3f, InterpType.OutCubic, false, RepeatType.Once, -1, 0, (o) =>
            {
                AudioPlayManager.PlaySFX2D("SFX_CloseBox", 1, 0);
                GetGameObject("BoxClose").transform.localScale = Vector3.one;
                SetActive("BoxOpen", open);
                SetActive("BoxClose", !open);
                AnimSystem.Scale(GetGameObject("BoxClose"), null, new Vector3(1, 0.95f, 1), 0.05f, InterpType.Default, false, RepeatType.PingPang, 2);
            });
        }
    }

    private void OnGameSignInDataUpdate(GameSignInData data)
    {
        // Reads the new state from SignInManager.Instance rather than from the data parameter.
        countDown = SignInManager.Instance.gameSignInData.leftTimeNextSign;
        UpdateSignInItem();
        UpdatePlane();
    }

    private void InitSignInItems()
    {
        ClearSignInItems();
        // Creates six template slots under "1_6days", then appends the slot already placed in the
        // window. That pre-placed slot sits at list index 6 and is initialised with 11.
        for (int i = 0; i < 6; i++)
        {
            SignInItem newItem = (SignInItem)this.CreateItem("SignInItem", "1_6days");
            allSignInItems.Add(newItem);
        }

        SignInItem signInItem = GetGameObject("SignInItem").GetComponent<SignInItem>();
        signInItem.Init(UIEventKey,11);
        allSignInItems.Add(signInItem);
    }

    private void UpdateSignInItem()
    {
        for (int i = 0; i < allSignInItems.Count; i++)
        {
            // Slots are matched to gameItemDatas by index. With five entries, slots 5 and 6 are
            // logged as errors and left unchanged.
            if(SignInManager.Instance.gameSignInData.gameItemDatas.Count > i)
            {
                allSignInItems[i].InitItem(SignInManager.Instance.gameSignInData.gameItemDatas[i]);
            }
            else
            {
                Debug.LogError("No sigin index： " + i);
            }
        }
    }

    private void ClearSignInItems()
    {
        // Called before building and on close, so reopening never stacks duplicate slots.
        for (int i = 0; i < allSignInItems.Count; i++)
        {
            this.DestroyItem(allSignInItems[i]);
        }
        allSignInItems.Clear();
    }

    private void UpdateCountDown()
    {
        // The data request fires only on the frame the countdown crosses zero. For example, a
        // value of 0.01 with a 0.02 s frame becomes -0.01 and triggers one request, and later
        // frames take the else branch.
        if(countDown > 0)
        {
            countDown -= Time.deltaTime;
            if (countDown <= 0)
            {
                SignInController.GetSignInData();
            }
        }
        else
        {
            countDown -= Time.deltaTime;
        }

        if(countDownTime >= 0)
        {
            countDownTime -= Time.deltaTime;
            if(countDownTime < 0)
            {
                countDownTime = c_countDownTime;
                // The label is hidden once the countdown is zero or below.
                SetActive("CountDown", countDown > 0);
                if(countDown > 0)
                {
                    string timestr = TimeManager.Instance.GetHMS((int)countDown);
                    SetText("CountDown", LanguageManager.GetContentByKey("UI/SignInWindow/CountDown", timestr));
                }
            }
        }
    }

    /// <summary>
    /// Stays -1 until a sign-in is confirmed from this window. Because it is static, it outlives
    /// the window.
    /// </summary>
    public static int signInIndex = -1;
    public static void SetSignInIndex(int index)
    {
        signInIndex = index;
    }

    public void Update()
    {
        UpdateCountDown();
    }

    /// <summary>
    /// 更新面板状态
    /// </summary>
    private void UpdatePlane()
    {
        // The retroactive hint appears only when today's index is not 0 and at least one slot is
        // marked as forgotten. For example, a total of 3 with 1 used shows 2.
        SetActive("RetroactiveInfo", SignInManager.Instance.gameSignInData.todaySignInIndex != 0 && HaveForget());
        lostRetroactiveNum = SignInManager.Instance.gameSignInData.batchTotalRetroactiveTimes - SignInManager.Instance.gameSignInData.batchNowRetroactiveTimes;
        SetText("RetroactiveInfo", LanguageManager.GetContentByKey("UI/SignInWindow/RetroactiveNum", lostRetroactiveNum));

        if(SignInManager.Instance.todayGameSignInItemData != null)
        {
            // Once today has been signed, the SignedIn marker replaces the sign-in buttons.
            SetActive("SignedIn", SignInManager.Instance.todayGameSignInItemData.hasRetroactive);
            SetActive("SignInBtns", !SignInManager.Instance.todayGameSignInItemData.hasRetroactive);

            // The double badge shows when double_num is above 1. If there is no positive diamond
            // reward, generic gift text replaces the "+N" amount and the diamond image is hidden.
            bool isdouble = SignInManager.Instance.todayGameSignInItemData.extraItemData.double_num > 1;
            SetActive("DoubleBg", isdouble);

            if (isdouble)
            {
                if(SignInManager.Instance.todayGameSignInItemData.extraItemData.diamond_doubleReward <= 0)
                {
                    SetText("DoubleInfo", LanguageManager.GetContentByKey("UI/SignInWindow/DoubleGift"));
                    SetActive("DoubleDiamondImg", false);
                }
                else
                {
                    SetText("DoubleInfo", "+" + SignInManager.Instance.todayGameSignInItemData.extraItemData.diamond_doubleReward);
                    SetActive("DoubleDiamondImg", true);
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the slot list is empty.
    /// </summary>
    private bool HaveForget()
    {
        for (int i = 0; i < allSignInItems.Count; i++)
        {
            if(allSignInItems[i].isForget)
                return true;
        }
        return false;
    }

}
