/*
 * Drives the migration window, which has three tabs: Move, Space and Explore. Opening it loads
 * refresh prices and migration lists, builds a horizontal galaxy carousel and subscribes to
 * exploration changes. It then selects a first tab and shows lock overlays. ChangeTag switches the
 * panels and rebuilds the migrate list. SelectGalaxy sets nowGalaxyData and nowGalaxyInfo, which
 * the explore panel, log plane and start button all read. Each frame, Update turns mouse drags on
 * the carousel into galaxy selections and eases the scroll toward the selected galaxy. Closing
 * destroys the explore items, unsubscribes and releases the gray material.
 */
using FrameWork.SDKManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MigrateWindow : UIWindowBase
{
    /// <summary>
    /// Direction of the most recent carousel swipe. It is written when the mouse is released and is
    /// never read here.
    /// </summary>
    public MoveTo moveTo = MoveTo.None;
    /// <summary>
    /// Default refresh prices, replaced by table values in InitMigrateInfo each time the window
    /// opens. Because they are static, the loaded values are shared by every instance.
    /// </summary>
    static int c_refresh_move = 1;
    static int c_refresh_space = 5;
    List<MigrateItem> migrateItems = new List<MigrateItem>();
    List<ExploreItem> exploreItems = new List<ExploreItem>();
    List<ExploreLogItem> exploreLogItems = new List<ExploreLogItem>();
    private MigrateType migrateType = MigrateType.Move;
    /// <summary>
    /// Signed diamond change for a refresh on the current tab. The affordability check adds it to
    /// the balance and the texts show it negated, so a value of -5 displays as 5 and needs at least
    /// 5 diamonds.
    /// </summary>
    private int refreshCost;
    public int nowGlaxyIndex = 0;
    /// <summary>
    /// Number of carousel items actually created, set by InitExploreItem. GetScrollViewToPos and
    /// the swipe loops use it, not the galaxy table size.
    /// </summary>
    int c_ItemNum = 5;
    GalaxyDataGenerate nowGalaxyData;
    GalaxyInfo nowGalaxyInfo;
    List<GalaxyDataGenerate> allGalaxyDatas;
    ScrollRect scroll_Explore;
    Material mat_Gray;
    public enum MoveTo
    {
        None,
        Left,
        Right
    }
    public override void OnOpen()
    {
        // Prices and lists are loaded first because UpdateFirstTag, through ChangeTag, reads both.
        // InitExplore sets nowGalaxyInfo before the event handler, which dereferences it, is
        // subscribed.
        InitMigrateInfo();
        InitExplore();

        AddGlobalEvent();

        AddButtonEvent();
        UpdateFirstTag();
        UpdateSpaceLock();
    }
    void AddGlobalEvent()
    {
        GlobalEvent.AddTypeEvent<ExploreChangeEvent>(OnExploreChangeEvent);
    }
    void RemoveGlobalEvent()
    {
        GlobalEvent.RemoveTypeEvent<ExploreChangeEvent>(OnExploreChangeEvent);
    }
    public override void OnClose()
    {
        base.OnClose();
        ClearExploreItems();
        RemoveGlobalEvent();

        if(mat_Gray!=null)
        {
            // Hands back the material loaded in InitExplore and nulls the field, so a repeated
            // close does not release it twice.
            ResourceManager.DestoryAssetsCounter(mat_Gray, 1);
            mat_Gray = null;
        }
    }
    void UpdateSpaceLock()
    {
        // Each overlay is active exactly when its tab's MigrateManager check fails.
        SetActive("Lock_Move", !MigrateManager.Instance.CanMove());
        SetActive("Lock_Space", !MigrateManager.Instance.CanSpace());
        SetActive("Lock_Explore", !MigrateManager.Instance.CanExplore());
    }
    void UpdateFirstTag()
    {
        // Explore is preferred when unlocked; otherwise Move is the opening tab, even if Move
        // itself is locked.
        if (MigrateManager.Instance.CanExplore())
        {
            ChangeTag(MigrateType.Explore);
        }
        else
        {
            ChangeTag(MigrateType.Move);
        }
    }
    public override void OnRefresh() { }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Slides the root up from y -1200 to 0 over 0.4 s. The base enter animation, and with it
        // the completion callbacks, only starts once the slide finishes; this coroutine itself
        // only waits one frame end.
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, -1200, 0), Vector3.zero, 0.4f, 0, InterpType.OutCubic, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Mirror of EnterAnim: an InBack slide down to -1200, after which the base exit animation
        // runs.
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, -1200, 0), 0.4f, 0, InterpType.InBack, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }



    private void Update()
    {
        // OnUpdate_ExploreUI returns at once until InitExplore has assigned scroll_Explore.
        OnUpdate_ExploreUI();
        OnUpdate_Explore();
    }
    private void AddButtonEvent()
    {
        AddOnClickListener("Btn_Move", Btn_Move);
        AddOnClickListener("Btn_Space", Btn_Space);
        AddOnClickListener("Btn_Explore", Btn_Explore);
        AddOnClickListener("Btn_Refresh", Btn_Refresh);
        AddOnClickListener("Img_InfoTagSpace", Btn_InfoTagMove);
        AddOnClickListener("Img_InfoTagMove", Btn_InfoTagMove);
        AddOnClickListener("ExploreInfoBg", Btn_ExploreInfoBg);
        AddOnClickListener("Btn_ExploreInfo", Btn_ExploreInfo);
        AddOnClickListener("Btn_ExploreStart", Btn_ExploreStart);
        AddOnClickListener("Plane_ExploreLog", Plane_ExploreLog);
        AddOnClickListener("Btn_ExploreLog", Btn_ExploreLog);
    }

    private void Btn_ExploreLog(InputUIOnClickEvent inputEvent)
    {
        // The log only opens for statuses past CanExplore; see CanSeeExploreLog.
        if (!CanSeeExploreLog())
            return;

        ShowExploreLogPlane(true, true);
    }

    private void Plane_ExploreLog(InputUIOnClickEvent inputEvent)
    {
        ShowExploreLogPlane(false, true);
    }

    private void Btn_ExploreStart(InputUIOnClickEvent inputEvent)
    {
        // The button's action depends on the selected galaxy's status. Lock shows the unlock
        // requirement, CanExplore starts a run and ExploreSuccess collects the reward and logs an
        // SDK event. Exploring asks for confirmation before stopping, and Reorganize only shows a
        // hint.
        switch (nowGalaxyInfo.exploreStatus)
        {
            case ExploreStatus.Lock:
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/MigrateWindow/UnlockGalaxy", nowGalaxyInfo.Data.m_Unlock));
                break;
            case ExploreStatus.CanExplore:
                ExploreManager.Instance.StartExplore(nowGalaxyInfo);
                break;
            case ExploreStatus.ExploreSuccess:
                ExploreManager.Instance.GetExploreReward(nowGalaxyInfo);

                Dictionary<string, string> mapArgs = new Dictionary<string, string>();
                mapArgs.Add("galaxy", nowGalaxyInfo.key);
                SDKManager.Log("ExploreEnd", mapArgs);
                break;
            case ExploreStatus.Exploring:
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/MigrateWindow/ReorganizeInfo"), () =>
                {
                    ExploreManager.Instance.StopExplore(nowGalaxyInfo);
                });
                break;
            case ExploreStatus.Reorganize:
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/MigrateWindow/ExploreStatus_Reorganize"));
                break;
        }
    }

    private void Btn_ExploreInfo(InputUIOnClickEvent inputEvent)
    {
        ShowExploreInfo(true);
    }

    private void Btn_ExploreInfoBg(InputUIOnClickEvent inputEvent)
    {
        ShowExploreInfo(false);
    }

    void Btn_InfoTagMove(InputUIOnClickEvent inputEvent)
    {
        // The Move and Space info tags both open the player info window.
        ApplicationStatusManager.s_currentAppStatus.OpenUI<PlayerInfoWindow>();
    }
    void Btn_Refresh(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button", 1, 0, 1.0f);

        // Cannot afford the refresh, since the signed cost would take the balance below zero, so
        // the diamond shop opens instead of the dialog.
        if (PlayerInfoManager.Instance.GetDiamond() + refreshCost < 0)
        {
            DiamondShopWindow.OpenDiamondShopWindow();
            return;
        }
        // The text key is built from the enum name, for example
        // "UI/MigrateWindow/SureRefreshMove". The diamond change is only sent once the dialog is
        // confirmed, tagged by tab. Every non-Move tab uses the Space tag.
        DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/MigrateWindow/SureRefresh" + migrateType, refreshCost * -1), () =>
        {
            DiamondChange2Server.ChangeDiamond(refreshCost, migrateType == MigrateType.Move ? "Migrate_Move" : "Migrate_Space");
        });
    }

    void Btn_Space(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button", 1, 0, 1.0f);
        if (MigrateManager.Instance.CanSpace())
        {
            AudioPlayManager.PlaySFX2D("SFX_Button", 1, 0, 1.0f);
            ChangeTag(MigrateType.Space);
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/MigrateWindow/CantSpace"));
        }
    }
    void Btn_Move(InputUIOnClickEvent inputEvent)
    {
        if (MigrateManager.Instance.CanMove())
        {
            ChangeTag(MigrateType.Move);
            AudioPlayManager.PlaySFX2D("SFX_Button", 1, 0, 1.0f);
        }
        else
        {
            // When Move is locked, the hint names the Renaissance era from the era table as the
            // requirement.
            string age = LanguageManager.GetContentByKey(DataGenerateManager<EraDataGenerate>.GetData(Era.Renaissance.ToString()).m_Name);
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/AchieveUnlock", age));
        }
    }
    void Btn_Explore(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button", 1, 0, 1.0f);
        if (MigrateManager.Instance.CanExplore())
        {
            ChangeTag(MigrateType.Explore);
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/MigrateWindow/CantExplore"));
        }
    }
    /// <summary>
    /// Switches every tab-dependent object, then rebuilds the list. For Explore, refreshCost keeps
    /// the value from the previous tab and txt_Time is hidden. RefreshItems still runs and fills
    /// the hidden list from the space list.
    /// </summary>
    void ChangeTag(MigrateType type)
    {
        migrateType = type;
        SetActive("Img_MoveSelect", type == MigrateType.Move);
        SetActive("Img_SpaceSelect", type == MigrateType.Space);
        SetActive("Img_Explore", type == MigrateType.Explore);
        SetActive("txt_Time", type != MigrateType.Explore);

        SetActive("Img_InfoTagSpace", type == MigrateType.Space);
        SetActive("Img_InfoTagMove", type == MigrateType.Move);

        SetActive("Sky_Move", type == MigrateType.Move);
        SetActive("Sky_Space", type == MigrateType.Space);
        SetActive("Sky_Explore", type == MigrateType.Explore);
        SetActive("CloseBg_Move", type == MigrateType.Move);
        SetActive("CloseBg_Space", type == MigrateType.Space);


        SetActive("Scroll View", type != MigrateType.Explore); // list
        SetActive("ScrollView_Explore", type == MigrateType.Explore); // explore

        if (type == MigrateType.Move)
        {
            refreshCost = c_refresh_move;
            SetText("txt_Time", LanguageManager.GetContentByKey("UI/MigrateWindow/RefreshMoveTime"));
        }
        else if (type == MigrateType.Space)
        {
            refreshCost = c_refresh_space;
            SetText("txt_Time", LanguageManager.GetContentByKey("UI/MigrateWindow/RefreshSpaceTime"));
        }
        SetText("txt_Refresh", LanguageManager.GetContentByKey("UI/MigrateWindow/RefreshCost", refreshCost * -1));
        RefreshItems();
    }
    public void RefreshItems()
    {
        // Full rebuild: every existing MigrateItem is destroyed before new ones are created, so
        // duplicates never accumulate.
        ClearItems();
        CreatItems();
    }
    void ClearItems()
    {
        for (int i = 0; i < migrateItems.Count; i++)
        {
            DestroyItem(migrateItems[i]);
        }
        migrateItems.Clear();
    }
    void CreatItems()
    {
        List<MigrateInfo> migrateInfos;
        if (migrateType == MigrateType.Move)
        {
            // Every tab other than Move, including Explore, reads the space list.
            migrateInfos = MigrateManager.Instance.GetMoveList();
        }
        else
        {
            migrateInfos = MigrateManager.Instance.GetSpaceList();
        }

        for (int i = 0; i < migrateInfos.Count; i++)
        {
            // One MigrateItem is created under "Content" for each MigrateInfo, in list order.
            MigrateItem item = CreateItem("MigrateItem", "Content") as MigrateItem;
            item.InitItem(migrateInfos[i]);
            migrateItems.Add(item);
        }
    }

    void InitMigrateInfo()
    {
        // Table values override the static defaults before any tab reads them.
        c_refresh_move = DataGenerateManager<DiamondDataGenerate>.GetData("RefreshMove").m_Num;
        c_refresh_space = DataGenerateManager<DiamondDataGenerate>.GetData("RefreshSpace").m_Num;

        MigrateManager.Instance.UpdateMoveList();

        // The space list is only refreshed while Space is unlocked.
        if (MigrateManager.Instance.CanSpace())
        {
            MigrateManager.Instance.UpdateSpaceList();
        }
    }


    void InitExplore()
    {
        // Gray material used to dim the log and dex buttons; it is released in OnClose.
        mat_Gray = ResourceManager.Load<Material>("Mat_UIGray");

        scroll_Explore = GetScrollRect("ScrollView_Explore");
        // The galaxy table must be non-empty, since index 0 is read right after.
        allGalaxyDatas = DataGenerateManager<GalaxyDataGenerate>.GetAllDataList();
        InitExploreItem();
        var key = allGalaxyDatas[0].m_key;

        // Ends on the last galaxy that CanExplore accepts, falling back to 0. With galaxies 0 to 2
        // explorable, index 2 is chosen.
        for (int i = 0; i < allGalaxyDatas.Count; i++)
        {
            if (MigrateManager.Instance.CanExplore(allGalaxyDatas[i].m_key))
            {
                key = allGalaxyDatas[i].m_key;
                nowGlaxyIndex = i;
            }
        }

        // The scroll jumps straight to the chosen item. After that, the per-frame easing keeps it
        // there.
        GetScrollRect("ScrollView_Explore").horizontalNormalizedPosition = GetScrollViewToPos(nowGlaxyIndex);
        SelectGalaxy(nowGlaxyIndex);
    }

    void OnExploreChangeEvent(ExploreChangeEvent e, params object[] args)
    {
        // Events for other galaxies, or while another tab is shown, are ignored. A time-only event
        // just refreshes the countdown. Any other event redraws the whole panel but keeps the info
        // and log panels open.
        if (migrateType == MigrateType.Explore && nowGalaxyInfo.key == e.key)
        {
            if (e.isTime)
            {
                UpdateExploreTime();
            }
            else
            {
                UpdateExploreInfo(true);
            }
        }
    }

    void InitExploreItem()
    {
        ClearExploreItems();
        bool lockedShown = false;
        // Creates items up to and including the first locked galaxy, so at most one locked galaxy
        // is visible. For example, if galaxies 0 and 1 are unlocked and 2 is locked, three items
        // are created and c_ItemNum becomes 3.
        for (int i = 0; i < allGalaxyDatas.Count; i++)
        {
            if (lockedShown)
                break;

            ExploreItem item = CreateItem("ExploreItem", "Content_Explore") as ExploreItem;
            item.InitItem(allGalaxyDatas[i]);
            exploreItems.Add(item);
            if (!item.galaxyInfo.IsUnlock())
            {
                lockedShown = true;
            }
        }
        c_ItemNum = exploreItems.Count;
    }
    void ClearExploreItems()
    {
        for (int i = 0; i < exploreItems.Count; i++)
        {
            DestroyItem(exploreItems[i]);
        }
        exploreItems.Clear();
    }
    float GetScrollViewToPos(int index)
    {
        // Maps a carousel index to a normalized scroll position, spreading items evenly from 0 to
        // 1. With 5 items, index 2 gives 1/4 * 2 = 0.5. A single item sits at 0.
        return c_ItemNum <= 1 ? 0 : 1f / (c_ItemNum - 1) * index;
    }
    /// <summary>
    /// The index refers to allGalaxyDatas. Callers keep it below c_ItemNum, so it always names a
    /// created carousel item.
    /// </summary>
    void SelectGalaxy(int index)
    {
        nowGlaxyIndex = index;
        nowGalaxyData = allGalaxyDatas[index];
        nowGalaxyInfo = ExploreManager.Instance.GetGalaxyInfo(nowGalaxyData.m_key);
        UpdateExploreInfo();
    }

    void UpdateExploreInfo(bool isUpdate = false)
    {
        bool isUnlock = nowGalaxyInfo.IsUnlock();

        // Brings the stored status in line with the unlock check in both directions. A galaxy that
        // lost its unlock drops to Lock, and a newly unlocked one moves from Lock to CanExplore.
        // Other statuses are left untouched.
        if (!isUnlock && nowGalaxyInfo.exploreStatus != ExploreStatus.Lock)
            nowGalaxyInfo.ChangeStatus(ExploreStatus.Lock);

        if (isUnlock && nowGalaxyInfo.exploreStatus == ExploreStatus.Lock)
            nowGalaxyInfo.ChangeStatus(ExploreStatus.CanExplore);

        Debug.LogWarning("isUnlock " + isUnlock + "exploreStatus" + nowGalaxyInfo.exploreStatus);

        SetActive("BtnBg_Reward", nowGalaxyInfo.exploreStatus == ExploreStatus.ExploreSuccess);
        SetActive("BtnBg_Exploring", nowGalaxyInfo.exploreStatus == ExploreStatus.Exploring);

        // The button label key is built from the status name, for example
        // "UI/MigrateWindow/ExploreStatus_Exploring".
        SetText("ExploreBtnInfo", LanguageManager.GetContentByKey($"UI/MigrateWindow/ExploreStatus_{nowGalaxyInfo.exploreStatus}"));

        SetText("ExploreInfo", LanguageManager.GetContentByKey(nowGalaxyInfo.Data.m_Describe));
        // Locked galaxies show "???" instead of their name.
        string name = "???";
        if (nowGalaxyInfo.IsUnlock())
        {
            name = LanguageManager.GetContentByKey(nowGalaxyInfo.Data.m_Name);
        }
        SetText("ExploreName", name);

        SetText("ExploreUnlockInfo", LanguageManager.GetContentByKey("UI/MigrateWindow/UnlockGalaxy", nowGalaxyInfo.Data.m_Unlock));

        SetActive("ExploreUnlockInfo", !isUnlock);
        SetActive("ExploreDes", isUnlock);
        SetActive("Btn_ExploreLog", isUnlock);

        // A reward hint shows when the galaxy can grant that reward type.
        SetActive("RewardDes_Fish", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.IncreasePopulation.ToString()));
        SetActive("RewardDes_Diamond", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.GiveDiamond.ToString()));
        SetActive("RewardDes_RareMetals", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.RareMetals.ToString()));
        SetActive("ExploreEffectBg", true);

        UpdateSeeDexBtn();

        bool canSeeLog = CanSeeExploreLog();
        // A null material restores the default UI rendering. The gray material and gray text mark
        // the log as unavailable.
        GetImage("Btn_ExploreLog").material = canSeeLog ? null : mat_Gray;
        GetImage("Icon_ExploreLog").material = canSeeLog ? null : mat_Gray;
        GetText("ExploreLogInfo").color = canSeeLog ? new Color(137 / 255f, 93 / 255f, 58 / 255f) : Color.gray;

        ExploreManager.Instance.GetEndReward(nowGalaxyInfo);
        UpdateExploreTime();

        // A first selection closes any open info and log panels. Event-driven updates pass true to
        // leave them as they are.
        if (!isUpdate)
        {
            ShowExploreInfo(false);
            ShowExploreLogPlane(false, false);
        }
    }

    void UpdateExploreTime()
    {
        string time = "";

        SetActive("ExploreTime", nowGalaxyInfo.exploreStatus != ExploreStatus.Lock);
        // The total time is copied from galaxy data on every update.
        nowGalaxyInfo.allExploreTime = nowGalaxyInfo.Data.m_Time;

        // Locked galaxies hide the time and return before the text and the news badge are touched.
        // CanExplore shows the full duration. Every other status shows the remaining time,
        // converted to an int for GetHMS.
        if (nowGalaxyInfo.exploreStatus == ExploreStatus.Lock)
        {
            return;
        }
        else if (nowGalaxyInfo.exploreStatus == ExploreStatus.CanExplore)
        {
            time = LanguageManager.GetContentByKey("UI/MigrateWindow/ExploreTime_need", TimeManager.Instance.GetHMS((int)nowGalaxyInfo.allExploreTime));
        }
        else if (nowGalaxyInfo.exploreStatus != ExploreStatus.Lock)
        {
            time = LanguageManager.GetContentByKey("UI/MigrateWindow/ExploreTime_left", TimeManager.Instance.GetHMS((int)nowGalaxyInfo.residueExploreTime));
        }
        SetText("ExploreTime", time);
        SetActive("ExploreLogNew", nowGalaxyInfo.HaveNews());
    }

    /// <summary>
    /// Opening the info panel marks the dex as seen, which grays its button right away.
    /// </summary>
    void ShowExploreInfo(bool show)
    {
        SetActive("ExploreInfoBg", show);
        if (show)
        {
            nowGalaxyInfo.SeeDex();
            UpdateSeeDexBtn();
        }
    }

    void UpdateSeeDexBtn()
    {
        SetActive("Btn_ExploreInfo", nowGalaxyInfo.IsUnlock());
        GetImage("Btn_ExploreInfo").material = nowGalaxyInfo.seeDex ? mat_Gray : null;
    }

    void ShowExploreLogPlane(bool show, bool useAnim = false)
    {
        // Hiding clears the log items immediately, before any fade-out starts.
        if (show)
        {
            UpdateExploreLogPlane();
        }
        else
        {
            ClearExploreLogItems();
        }

        if (useAnim)
        {
            // On show, the plane is activated before it fades in to full alpha in 0.2 s. The log
            // background drops from one screen height above to y -79.3.
            if (show)
            {
                SetActive("Plane_ExploreLog", show);
                AnimSystem.UguiAlpha(GetGameObject("Plane_ExploreLog"), null, 1, 0.2f);
                AnimSystem.UguiMove(GetGameObject("ExploreLogBg"), Vector2.up * Screen.height, Vector2.up * -79.3f, 0.3f, 0, InterpType.OutBack);
            }
            else
            {
                AnimSystem.UguiAlpha(GetGameObject("Plane_ExploreLog"), null, 0, 0.3f);
                // On hide, deactivation waits for the move's completion callback so the fade and
                // slide stay visible.
                AnimSystem.UguiMove(GetGameObject("ExploreLogBg"), null, Vector2.up * Screen.height, 0.3f, 0, InterpType.InBack, false, RepeatType.Once, -1, (o) =>
                {
                    SetActive("Plane_ExploreLog", show);
                });
            }
        }
        else
        {
            SetActive("Plane_ExploreLog", show);
        }
    }

    void UpdateExploreLogPlane()
    {
        var endReward = ExploreManager.Instance.GetEndReward(nowGalaxyInfo);

        // Each row starts visible when the reward type is possible and starts at "+0". Any type
        // present in the end rewards then forces its row on and shows its amount. Reward types
        // outside these three are ignored.
        SetActive("Reward_Fish", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.IncreasePopulation.ToString()));
        SetActive("Reward_Diamond", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.GiveDiamond.ToString()));
        SetActive("Reward_Metals", nowGalaxyInfo.CanGetTheRewardType(EffectEnum.RareMetals.ToString()));
        SetText("Reward_Diamond_Num", "+0");
        SetText("Reward_Metals_Num", "+0");
        SetText("Reward_Fish_Num", "+0");

        for (int i = 0; i < endReward.Count; i++)
        {
            EffectEnum rewardEnum = ExploreManager.GetRewardType(endReward[i].rewardType);
            switch (rewardEnum)
            {
                case EffectEnum.IncreasePopulation:
                    SetActive("Reward_Fish", true);
                    SetText("Reward_Fish_Num", "+" + endReward[i].number);
                    break;
                case EffectEnum.GiveDiamond:
                    SetActive("Reward_Diamond", true);
                    SetText("Reward_Diamond_Num", "+" + endReward[i].number);
                    break;
                case EffectEnum.RareMetals:
                    SetActive("Reward_Metals", true);
                    SetText("Reward_Metals_Num", "+" + endReward[i].number);
                    break;
            }
        }

        // Rebuilding the items records seen news, so the badge is re-evaluated after it.
        UpdateExploreLogItems();
        SetActive("ExploreLogNew", nowGalaxyInfo.HaveNews());
    }

    void ClearExploreLogItems()
    {
        for (int i = 0; i < exploreLogItems.Count; i++)
        {
            DestroyItem(exploreLogItems[i]);
        }
        exploreLogItems.Clear();
    }
    void UpdateExploreLogItems()
    {
        ClearExploreLogItems();
        int newIndex = 0;
        // Only rewards that CanGetTheReward accepts get an item. newIndex ends as the index of the
        // last one shown, or 0 if none is, and is passed to SeeNews.
        for (int i = 0; i < nowGalaxyInfo.exploreRewards.Count; i++)
        {
            if (ExploreManager.Instance.CanGetTheReward(nowGalaxyInfo, nowGalaxyInfo.exploreRewards[i]))
            {
                ExploreLogItem item = CreateItem("ExploreLogItem", "Content_ExploreLog") as ExploreLogItem;
                item.InitItem(nowGalaxyInfo.exploreRewards[i]);
                exploreLogItems.Add(item);
                newIndex = i;
            }
        }

        nowGalaxyInfo.SeeNews(newIndex);
        // Deferred by 0.1 s. A verticalNormalizedPosition of 0 puts a Unity ScrollRect at its
        // bottom, and the layout of the content is then rebuilt.
        Timer.DelayCallBack(0.1f, (o) =>
        {
            GetScrollRect("ScrollView_ExploreLog").verticalNormalizedPosition = 0;
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Content_ExploreLog"));
        });
    }

    bool CanSeeExploreLog()
    {
        // Lock and CanExplore hide the log; Exploring, ExploreSuccess, Reorganize and any other
        // status allow it.
        switch (nowGalaxyInfo.exploreStatus)
        {
            case ExploreStatus.Lock:
            case ExploreStatus.CanExplore:
                return false;
        }
        return true;
    }

    void OnUpdate_Explore()
    {
    }

    /// <summary>
    /// Drag state. startPos is taken only on the first press of a drag, and endPos is taken on
    /// release.
    /// </summary>
    bool isMoveExplore;
    float startPos, endPos;
    /// <summary>
    /// Minimum change in normalized scroll that counts as a swipe. The easing factor is scaled by
    /// frame time.
    /// </summary>
    const float c_minMovePos = 0.02f;
    const float c_adsorbSpeed = 5;
    void OnUpdate_ExploreUI()
    {
        if (scroll_Explore == null) return;

        // A press records where the drag started and suspends the easing below.
        if (Input.GetMouseButtonDown(0))
        {
            if (!isMoveExplore)
            {
                startPos = scroll_Explore.horizontalNormalizedPosition;
            }
            isMoveExplore = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isMoveExplore = false;
            endPos = scroll_Explore.horizontalNormalizedPosition;

            // A right swipe picks the first item whose position lies beyond endPos. With 5 items
            // (0, 0.25, 0.5, 0.75, 1), a drag from 0.25 to 0.3 selects index 2. If endPos is not
            // below any position, nothing is selected.
            if (endPos > startPos + c_minMovePos && nowGlaxyIndex < c_ItemNum - 1)
            {
                moveTo = MoveTo.Right;

                for (int i = 0; i < c_ItemNum; i++)
                {
                    if (endPos < GetScrollViewToPos(i))
                    {
                        SelectGalaxy(i);
                        break;
                    }
                }
            }
            else if (endPos < startPos - c_minMovePos && nowGlaxyIndex > 0)
            {
                moveTo = MoveTo.Left;

                for (int i = 1; i < c_ItemNum; i++)
                {
                    if (endPos < GetScrollViewToPos(i))
                    {
                        SelectGalaxy(i - 1);
                        break;
                    }
                }
            }
            else
            {
                moveTo = MoveTo.None;
            }
        }

        // Outside a drag, the scroll covers deltaTime × 5 of the remaining distance each frame. At
        // 60 fps that is about 8%, so it snaps smoothly onto the selected item.
        if (!isMoveExplore)
        {
            scroll_Explore.horizontalNormalizedPosition = Mathf.Lerp(scroll_Explore.horizontalNormalizedPosition, GetScrollViewToPos(nowGlaxyIndex), Time.deltaTime * c_adsorbSpeed);
        }
    }
}
