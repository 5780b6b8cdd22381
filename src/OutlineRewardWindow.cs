/*
 * Shows the offline reward window and pays out the reward through one of two claim paths. OnOpen
 * works out the multiplier, fills the texts and moves the stamp off screen. Btn_Close grants the
 * reward after the stamp animation. Btn_AD plays a rewarded ad after the same animation, and its
 * callback grants the reward scaled by the ad result. Both paths share m_ClaimFlag, which allows
 * one claim per opening, and both pay the fish and cat bonus at click time. OnClose dispatches a
 * close event and queues several guide triggers.
 */
using FrameWork;
using FrameWork.SDKManager;
using UnityEngine;

public class OutlineRewardWindow : UIWindowBase
{
    private const float c_selaTime = 0.5f;
    /// <summary>
    /// Reset to 1 on each open and doubled once when the watched-ad flag is set. It is shown as
    /// "xN" and scales both claim paths.
    /// </summary>
    float rewardMultiple = 1;
    /// <summary>
    /// Filled by UpdateUI and set back to zero after a claim grants it.
    /// </summary>
    private BigNumber m_OffLineReward = new BigNumber(0);

    public override void OnOpen()
    {
        // The full-screen close area stays hidden until the ad callback shows it.
        SetActive("CloseAll", false);

        // UpdateReward must run before UpdateUI, which reads rewardMultiple to show the multiplier
        // and the SeeAdDouble badge.
        UpdateReward();
        UpdateUI();
        AddEventListener();
        // Moves the stamp far outside the view until a claim click places it under the pointer.
        UpdateSeal(Vector3.one * 9999);
        m_ClaimFlag = true;
        SetActive("Btn_AD", ADManager.Instance.isOpenAD);
    }

    void UpdateReward()
    {
        rewardMultiple = 1;
        // The flag is consumed here, so the double applies to only one opening of the window.
        if (PlayerInfoManager.Instance.PlayerInfo.lookedOutlineAD == true)
        {
            rewardMultiple *= 2;
            PlayerInfoManager.Instance.PlayerInfo.lookedOutlineAD = false;
        }
    }

    private void Update()
    {
        // Polled every frame, so the button label switches as soon as the ad finishes loading.
        if (SDKManager.ADIsLoaded(ADType.Reward, ADTagEnum.OutLineReward.ToString()))
        {
            SetText("txt_AD", LanguageManager.GetContentByKey(@"UI/MigrateWindow/SeeAD"));
        }
        else
        {
            SetText("txt_AD", LanguageManager.GetContentByKey(@"UI/MigrateWindow/ADLoading"));
        }
    }

    public override void OnClose()
    {
        RemoveEventListener();

        OutlineRewardWindowCloseEvent.Dispatch();

        GuideSyetem.Instance.AddTriggerGuideByStartKey("BuildingCreate");
        GuideSyetem.Instance.AddTriggerGuideByStartKey("PopuAddSpeedEvent");
        GuideSyetem.Instance.AddTriggerGuideByStartKey("CollectFish");
        GuideSyetem.Instance.AddTriggerGuideByStartKey("DevelopTreeLevelUp");
    }

    public override void OnRefresh()
    {
    }

    public override System.Collections.IEnumerator EnterAnim( UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Restores the stamp's start positions and hides the final stamp image, so each opening
        // starts unstamped.
        GetRectTransform("seal").anchoredPosition = new Vector3(445, -550, 0);
        GetRectTransform("Img_seal").anchoredPosition = new Vector3(-8, 55, 0);
        GetImage("seal").enabled = false;

        SetActive("Img_seal", true);
        GetImage("Img_seal").color = Color.white;
        AnimSystem.UguiAlpha(m_bgMask, 0, 1, 0.2f);

        AnimSystem.Scale(m_uiRoot, new Vector3(0.8f, 0.8f, 0.8f), Vector3.one, 0.4f, InterpType.OutBack);
        // base.EnterAnim starts only when the 0.4 s slide-in finishes, so its callbacks fire after
        // the motion.
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, 1200, 0), Vector3.zero, 0.4f, 0, InterpType.OutBack, true, RepeatType.Once, -1,
            delegate (object[] obj)
            {
                StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
            });

        yield return new WaitForEndOfFrame();
    }

    public override System.Collections.IEnumerator ExitAnim( UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        SetActive("Img_seal", false);
        // Realtime waits keep the exit running even when the time scale is zero.
        yield return new WaitForSecondsRealtime(0.5f);

        AnimSystem.UguiAlpha(m_bgMask, 1, 0, 0.3f, 0.4f);
        AnimSystem.Scale(m_uiRoot, Vector3.one, new Vector3(0.8f, 0.8f, 0.8f), 0.5f, InterpType.InBack);
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, 1500, 0), 0.5f, 0, InterpType.InBack);

        // 0.7 s covers the longest tween: the mask fade has a 0.4 s delay and a 0.3 s duration.
        // base.ExitAnim then finishes the close.
        yield return new WaitForSecondsRealtime(0.7f);

        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
    }

    void AddEventListener()
    {
        // A change to the maximum offline time refreshes both texts. The listener is removed in
        // OnClose.
        GlobalEvent.AddTypeEvent<OutLineTimeMaxEvent>(OutLineTimeMaxChange);
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_AD", Btn_AD);
        AddOnClickListener("Btn_Store", Btn_Store);
        // This closes the window without granting anything.
        AddOnClickListener("CloseAll", Btn_CloseAll);
    }

    void OutLineTimeMaxChange(OutLineTimeMaxEvent e, params object[] args) 
    {
        UpdateUI();
    }

    void RemoveEventListener()
    {
        GlobalEvent.RemoveTypeEvent<OutLineTimeMaxEvent>(OutLineTimeMaxChange);
    }

    void Btn_CloseAll(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }

    void Btn_Store(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.OpenUI<ShopWindow>();
    }

    void Btn_AD(InputUIOnClickEvent inputEvent)
    {
        // This is the same guard Btn_Close uses. Whichever claim button is pressed first wins, and
        // OnOpen sets it back to true.
        if (m_ClaimFlag)
        {
            // When the ad cannot be seen, the flag stays true so the player can try again or claim
            // without the ad.
            if (ADManager.Instance.CanSee(ADTagEnum.OutLineReward.ToString()))
            {
                m_ClaimFlag = false;
                UpdateSeal(ScreenPosToUIpos("Plane", Input.mousePosition));
                AudioPlayManager.PlaySFX2D("SFX_Button_02");
                SealAnim(delegate (object[] o)
                {
                    // Clearing the callback first leaves this handler as the only one. It is
                    // cleared again before the window closes.
                    SDKManager.ADCallBack = null;
                    SDKManager.ADCallBack += delegate (OnADInfo info)
                    {
                        float adMultiple = 1;
                        bool isFinish = false;
                        SetActive("CloseAll", true);
                        if (info.result == ADResult.Show_Finished)
                        {
                            isFinish = true;
                            adMultiple = 2;
                            ADManager.Instance.See(ADTagEnum.OutLineReward.ToString());
                        }
                        else
                        {
                            isFinish = false;
                        }

                        // Example: a reward of 1000, a finished ad and the watched-ad flag give
                        // 1000 × 2 × 2 = 4000. A skipped ad without the flag gives 1000.
                        BigNumber number = m_OffLineReward * adMultiple * rewardMultiple;
                        Debug.Log($"OutlineRewardWindow ad finish {m_OffLineReward} * {adMultiple} * {rewardMultiple}");
                        PlayerInfoManager.Instance.TryGetOutLinePopu(number);
                        m_OffLineReward = new BigNumber(0);
                        PlayerInfoManager.Instance.ChangeIsPlayAdTag(false);
                        var dict = ReportController.BuildADEventData("AD_OutlineReward", ReportController.ADState.Play, isFinish, SDKManager.GetNowADSDKName());
                        SDKManager.Log("AD_OutlineReward", dict);

                        SDKManager.ADCallBack = null;
                        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
                    };
                    // The play-ad tag is set just before PlayAD and cleared in the callback, so it
                    // brackets the ad.
                    PlayerInfoManager.Instance.ChangeIsPlayAdTag(true);
                    SDKManager.PlayAD(ADType.Reward, ADTagEnum.OutLineReward.ToString());

                });
                // As on the plain claim, fish and cats come at click time.
                ClaimOtherOnLineAward();
            }
            else
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ADIsLoading"));
            }
        }
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        if (m_ClaimFlag)
        {
            AudioPlayManager.PlaySFX2D("SFX_Button_02");
            m_ClaimFlag = false;
            UpdateSeal(ScreenPosToUIpos("Plane", Input.mousePosition));
            // The claim waits for SealAnim's callback, about 0.8 s after the click.
            SealAnim(delegate (object[] o)
            {
                ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
                m_OffLineReward = new BigNumber(0);
                // This grants the reward with the multiplier but without any ad factor.
                PlayerInfoManager.Instance.GetOutLinePopu(rewardMultiple);

            });
            ClaimOtherOnLineAward();
        }
    }

    void ClaimOtherOnLineAward()
    {
        var offlineSeconds = PlayerInfoManager.Instance.GetOutLineTimes();
        if (offlineSeconds > 0)
        {
            // Grants 30 speed units per whole offline minute, capped at 4 minutes. Example: 150 s
            // → 2 minutes → 60. 30 s → 0 minutes → nothing.
            int minutes = (int)(offlineSeconds / 60);
            int speedAddTime = 30 * System.Math.Min(4, minutes);
            if (speedAddTime > 0)
            {
                CatPeopleManager.Instance.AddFastCreateTime(speedAddTime);
            }
            //离线奖励鱼干
            int sec = System.Math.Min(600, (int)offlineSeconds);
            // Time is capped at 600 s and gives one fish per 60 s. Example: 600 s → 10 fish. 45 s
            // → 0.75 → 0 fish.
            float dropFishNum = sec / 30f / 2;
            int count = (int)dropFishNum;
            // Pre-decrement runs the body exactly count times, and it stops early when no active
            // building is available.
            while (--count >= 0)
            {
                BuildingItem item;
                if (!BuildingWindow.GetActiveRandomBuildingItem(out item))
                {
                    break;
                }
                item.DropItemsController.DropFishByRandomPos();
            }
            Debug.Log($"离线小鱼干，实际计算时间={sec}，创建鱼干数量{(int)dropFishNum}");

            //离线奖励喵
            int catNum = Random.Range(1, 4);
            for (int i = 0; i < catNum; i++)
            {
                BuildingItem item;
                if (BuildingWindow.GetActiveRandomBuildingItem(out item))
                {
                    item.CatCtonroller.CreatCat().MoveForward(Random.Range(0f, 1f));
                }
            }
        }

    }

    Vector3 ScreenPosToUIpos(string name, Vector3 mousePosition)
    {
        Vector2 localPos = Vector2.zero;
        // Reads Input.mousePosition directly rather than the mousePosition argument. It converts
        // the point into the local space of the named rect using the DefaultUI camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetRectTransform(name), Input.mousePosition,
            UIManager.GetCamera("DefaultUI"), out localPos);

        return localPos;
    }

    void UpdateSeal(Vector3 pos)
    {
        GetRectTransform("seal").anchoredPosition = pos;
    }

    /// <summary>
    /// Runs in two stages. First the stamp fades in and drops to (-8,55) over 0.3 s. Then the final
    /// stamp image appears, and the stamp fades out while drifting to (-25,114) after a 0.2 s
    /// delay. callBack fires at the end of that second move.
    /// </summary>
    void SealAnim(AnimCallBack callBack)
    {
        AnimSystem.UguiAlpha(GetGameObject("Img_seal"), 0.5f, 1f, 0.3f);

        AnimSystem.UguiMove(GetGameObject("Img_seal"), new Vector3(-52, 214), new Vector3(-8, 55, 0), 0.3f, 0, InterpType.OutBack, true, RepeatType.Once, -1,
            delegate (object[] o)
            {
                GetImage("seal").enabled = true;
                AnimSystem.UguiAlpha(GetGameObject("Img_seal"), 1, 0f, 0.3f, 0.2f);
                AnimSystem.UguiMove(GetGameObject("Img_seal"), new Vector3(-8, 55, 0), new Vector3(-25, 114), 0.3f, 0.2f, InterpType.OutQuad, true, RepeatType.Once, -1, callBack);
            });
    }
    void UpdateUI()
    {
        // Time is capped at maxOutLineTime and truncated to whole minutes before display. Example:
        // 3725 s → 62 minutes → shown as 3720 s.
        int nTime = (int)PlayerInfoManager.Instance.GetOutLineTimes();
        nTime = Mathf.Min(nTime, PlayerInfoManager.Instance.PlayerInfo.maxOutLineTime);
        nTime = nTime / 60;
        string offLineTimeText = LanguageManager.GetContentByKey(@"UI/MigrateWindow/OutLineTime") +
                   TimeManager.Instance.GetMTime(nTime * 60) + "/" +
                   "<color=#BBBBBB>" + TimeManager.Instance.GetMTime(PlayerInfoManager.Instance.PlayerInfo.maxOutLineTime) + "</color>";
        // Fetched fresh on every refresh, so the claim paths use the latest displayed value.
        m_OffLineReward = PlayerInfoManager.Instance.GetOutLineRewardNumber();
        string finalText = m_OffLineReward.ToScientificString();
        if (rewardMultiple > 1)
        {
            finalText += "<color=#F1A900>x" + rewardMultiple + "</color>";
        }
        SetText("txt_time", finalText);
        SetText("Text_offLineTime", offLineTimeText);
        SetActive("SeeAdDouble", rewardMultiple > 1);
    }

    /// <summary>
    /// True while a claim is still allowed. A claim click clears it, and OnOpen sets it again.
    /// </summary>
    bool m_ClaimFlag = true;
}
