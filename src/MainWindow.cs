/*
 * Runs the main tab bar. Each tab button calls ChangeTag, which slides a shared highlight
 * background to the chosen slot and then, in the animation callback, closes the previous tab's
 * window and opens the new one. Update polls the space button, the roulette lock, the guide
 * triggers and the red "new" badges, the badges being refreshed at most every c_updateNewTimer
 * seconds. Global events also raise badges, open the naming window and show real-name limit
 * dialogs. OnOpen registers every listener and selects the Building tab; OnClose removes the
 * listeners and releases both gray materials.
 */
using System.Collections;
using System.Collections.Generic;
using FrameWork.SDKManager;
using UnityEngine;
using UnityEngine.UI;

public class MainWindow : UIWindowBase
{
    /// <summary>
    /// The tabs ChangeTag can switch to. nowTag starts at None, so the first ChangeTag(Building)
    /// from OnOpen is not dropped by the "already on this tab" check.
    /// </summary>
    public enum Tag
    {
        None,
        Building,
        Develop,
        Space,
        Friend,
        Rank,
        TimeLine,
        Roulette,
    }

    /// <summary>
    /// Civilization point thresholds. UnlockRankCivilizationPoint gates the roulette button, its
    /// badge and the EndDevelopTree guide. UnlockSjillCivilizationPoint gates the UnlockSkill
    /// guide.
    /// </summary>
    const int UnlockSjillCivilizationPoint = 20;
    const int UnlockRankCivilizationPoint = 10;

    /// <summary>
    /// Gray material loaded on first use in UpdateRouletteButton, shared with UpdateSpaceButton,
    /// and released with a count of 1 in OnClose.
    /// </summary>
    Material m_grayMat;
    Image m_btImage;

    /// <summary>
    /// Last icon name and visibility applied by UpdateSpaceBtn, kept so the per-frame call only
    /// rewrites the image when one of them changes.
    /// </summary>
    private string spaceBtnImg = "";

    private bool spaceIsShow = false;

    /// <summary>
    /// Backing field of Mat_Gray, loaded separately from m_grayMat; OnClose releases each of them.
    /// </summary>
    private Material mat_Gray = null;

    /// <summary>
    /// Set while a real-name dialog is open so further RealNameLimitEvents do not stack more
    /// dialogs; both dialog callbacks clear it.
    /// </summary>
    private bool isOpenRealNameWindow = false;


    #region private timer

    DebugInfo debugInfo;

    bool isShowNewReport = false; //外案船长报告

    /// <summary>
    /// Offset applied to the selected tab icon. Together with c_TagScale it lifts that icon 50
    /// units and enlarges it 1.2 times; closing a tab restores scale one and position zero.
    /// </summary>
    private readonly Vector3 c_TagMove = new Vector3(0, 50, 0);

    const float c_TagScale = 1.2f;

    /// <summary>
    /// Also the delay OnOpen waits before selecting the first tab.
    /// </summary>
    const float c_tagBgAnimTime = 0.1f; //背景动画时间

    /// <summary>
    /// Only changed inside the ChangeTag animation callback, after the old page has been closed.
    /// </summary>
    public Tag nowTag = Tag.None; //当前页签状态

    /// <summary>
    /// True from the start of a tab switch until its background animation calls back; ChangeTag
    /// ignores requests while it is set.
    /// </summary>
    bool isAnim = false;

    /// <summary>
    /// UpdateNew runs its checks, sets updateNewTimer to 0.25 and then only counts it down by
    /// Time.deltaTime. The badges are therefore rechecked about four times a second rather than
    /// every frame.
    /// </summary>
    const float c_updateNewTimer = 0.25f; //new刷新间隔
    float updateNewTimer = 0;

    #endregion

    #region 生命周期


    /// <summary>
    /// Hides the timeline button when Player.isExamine is set. Then it registers the button, event
    /// and real-name listeners and starts the announcements. It schedules the switch to the
    /// Building tab on a Timer and sets up the debug panel, the space button and the tutorial
    /// entrance button.
    /// </summary>
    public override void OnOpen()
    {
        
        SetActive("Btn_TimeLine", !Player.isExamine);

        UpdateShowInfo(true);
        AddButtonListener();
        AddEventListener();
        InitRealName();

        // The AnnouncementEndEvent raised after this drives OnAnnouncementEndEvent, which handles
        // the offline reward and naming step.
        AnnouncementManager.Instance.StartShow(true);

        Timer.DelayCallBack(c_tagBgAnimTime, (o) =>
        {
            ChangeTag(Tag.Building);
        });

        UpdateDebug();
        UpdateSpaceBtn(true);
        ((TutorialEntranceButton)CreateItem("TutorialEntranceButton", "TutorialEntranceRoot")).InitButton();
    }


    /// <summary>
    /// Must mirror OnOpen. It removes the listeners from AddEventListener and InitRealName, then
    /// releases each gray material and sets it to null so a later open loads it again.
    /// </summary>
    public override void OnClose()
    {
        RemoveEventListener();
        ClearRealName();

        if (Mat_Gray != null)
        {
            ResourceManager.DestoryAssetsCounter(Mat_Gray, 1);
            Mat_Gray = null;
        }
        if (m_grayMat != null)
        {
            ResourceManager.DestoryAssetsCounter(m_grayMat, 1);
            m_grayMat = null;
        }
    }

    public override void OnRefresh()
    {

    }


    /// <summary>
    /// Starts the base enter animation as its own coroutine and finishes after one end-of-frame
    /// wait, without waiting for the base animation to complete.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack = null,
        params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Same pattern as EnterAnim: the base exit animation runs as a separate coroutine.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack = null,
        params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    #endregion

    #region Update

    /// <summary>
    /// Per-frame polling. UpdateRouletteButton loads m_grayMat before UpdateSpaceButton uses it,
    /// and UpdateSpaceButton runs after UpdateSpaceBtn, so its material is what img_space keeps at
    /// the end of the frame.
    /// </summary>
    void Update()
    {
        UpdateSpaceBtn(false);
        UpdateNew();
        UpdateRouletteButton();
        TriggerGuide();
        UpdateSpaceButton();
    }

    /// <summary>
    /// Queues progression guides, but never while a guide is running. EndDevelopTree is queued once
    /// HistoricalFigures is passed and civilization points reach 10. UnlockSkill follows
    /// EndDevelopTree at 20 points and 2000 population. Example: with 15 points, 3000 population
    /// and only HistoricalFigures passed, only EndDevelopTree is queued.
    /// </summary>
    void TriggerGuide()
    {
        if (GuideSyetem.Instance.IsStart)
        {
            return;
        }

        if (!GuideSyetem.Instance.IsPassGuideByStartKey("EndDevelopTree") &&
            GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures") &&
            PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= UnlockRankCivilizationPoint)
        {
            GuideSyetem.Instance.AddTriggerGuideByStartKey("EndDevelopTree");
        }

        if (!GuideSyetem.Instance.IsPassGuideByStartKey("UnlockSkill") &&
            GuideSyetem.Instance.IsPassGuideByStartKey("EndDevelopTree") &&
            PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= UnlockSjillCivilizationPoint &&
            PlayerInfoManager.Instance.PlayerInfo.population >= 2000)
        {
            GuideSyetem.Instance.AddTriggerGuideByStartKey("UnlockSkill");
        }
    }
    #endregion

    #region 按钮点击事件

    /// <summary>
    /// Every handler plays the button sound and goes through ChangeTag. The roulette and space
    /// buttons check their unlock state first.
    /// </summary>
    void AddButtonListener()
    {
        AddOnClickListener("Btn_Building", Btn_Buildings);
        AddOnClickListener("Btn_Develop", Btn_Develop);
        AddOnClickListener("Btn_Space", Btn_Space);
        AddOnClickListener("Btn_Friend", Btn_Friend);
        AddOnClickListener("Btn_Roulette", Btn_Roulette);
        AddOnClickListener("Btn_TimeLine", Btn_TimeLine);
    }

    /// <summary>
    /// Example: with 9 civilization points the hint is shown, with 10 passed as its format
    /// argument. With 10 or more points the Roulette tab opens.
    /// </summary>
    void Btn_Roulette(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        if (PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= UnlockRankCivilizationPoint)
        {
            ChangeTag(Tag.Roulette);
        }
        else
        {
            HintWindow.ShowHint(
                LanguageManager.GetContentByKey("UI/MainWindow/RouletteUnlockHint", UnlockRankCivilizationPoint));
        }
    }

    void Btn_TimeLine(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        ChangeTag(Tag.TimeLine);
    }

    /// <summary>
    /// Loads the material and image once, then each frame applies the default material (null) when
    /// roulette is unlocked or the gray one when it is below the threshold.
    /// </summary>
    void UpdateRouletteButton()
    {
        if (m_grayMat == null)
        {
            m_grayMat = ResourceManager.Load<Material>("Mat_UIGray");
        }

        if (m_btImage == null)
        {
            m_btImage = GetImage("Image_Roulette");
        }

        if (PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= UnlockRankCivilizationPoint)
        {
            m_btImage.material = null;
        }
        else
        {
            m_btImage.material = m_grayMat;
        }
    }

    /// <summary>
    /// The button counts as available when CanMove or CanExplore is true. The icon is the Space
    /// sprite when CanSpace or CanExplore is true, otherwise the Move sprite. Example: with only
    /// CanSpace true, the button is unavailable but shows the Space icon. Passing update = true
    /// forces the material and sprite to be rewritten even when nothing changed.
    /// </summary>
    public void UpdateSpaceBtn(bool update)
    {
        bool spaceIsShowCache = MigrateManager.Instance.CanMove() || MigrateManager.Instance.CanExplore();

        string imgName = "CLT_Main_Tag_Move";
        if (MigrateManager.Instance.CanSpace() || MigrateManager.Instance.CanExplore())
        {
            imgName = "CLT_Main_Tag_Space";
        }

        if (update || spaceIsShowCache != spaceIsShow || spaceBtnImg != imgName)
        {
            spaceIsShow = spaceIsShowCache;
            if (spaceIsShow)
            {
                GetImage("img_space").material = null;
            }
            else
            {
                GetImage("img_space").material = Mat_Gray;
            }

            spaceBtnImg = imgName;
            SetImageSprite("img_space", imgName);
        }
    }

    /// <summary>
    /// Assigns m_grayMat to img_space every frame.
    /// </summary>
    void UpdateSpaceButton()
    {
        GetImage("img_space").material = m_grayMat;
    }

    void Btn_Friend(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        ChangeTag(Tag.Friend);
    }

    /// <summary>
    /// Uses spaceIsShow as cached by the last UpdateSpaceBtn call; when it is false, only the hint
    /// text is shown.
    /// </summary>
    void Btn_Space(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        if (spaceIsShow)
        {
            ChangeTag(Tag.Space);
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/MainWindow/OnBuilding"));
        }
    }

    void Btn_Develop(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        ChangeTag(Tag.Develop);
    }

    /// <summary>
    /// A null inputEvent means the call came from code, not from a click. Only in that case is the
    /// building window's sky cleared before switching tabs.
    /// </summary>
    public void Btn_Buildings(InputUIOnClickEvent inputEvent)
    {
        //按返回键调用的（BuildingWindow，检测背景）
        if (inputEvent == null)
        {
            BuildingWindow buildingWindow = ApplicationStatusManager.s_currentAppStatus.GetUI<BuildingWindow>();
            if (buildingWindow != null)
            {
                buildingWindow.ClearSky();
            }
        }

        AudioPlayManager.PlaySFX2D("SFX_Button",1,0,1);
        ChangeTag(Tag.Building);
    }

    /// <summary>
    /// Loads Mat_UIGray on first read. OnClose uses the setter to drop the reference after
    /// releasing it.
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

    void Button_economics(InputUIOnClickEvent inputEvent)
    {
        PlayerInfoManager.Instance.MulAddSpeed(10);

    }

    #endregion


    #region 监听

    /// <summary>
    /// Keep this paired entry for entry with RemoveEventListener. A subscription missing from
    /// removal would keep calling this window after OnClose.
    /// </summary>
    void AddEventListener()
    {
        GlobalEvent.AddTypeEvent<AddFriend2Client>(OnAddFriend);
        GlobalEvent.AddTypeEvent<AskFriendHelp2Client>(OnAskHelp);
        GlobalEvent.AddTypeEvent<PlayerInfoChangeEvent>(OnPlayerInfoChange);
        GlobalEvent.AddTypeEvent<PhyChangeEvent>(OnPhyChange);

        AchievementManager.OnAchievementHistory += OnTimeLineChange;
        GlobalEvent.AddTypeEvent<AnnouncementEndEvent>(OnAnnouncementEndEvent);
    }

    void RemoveEventListener()
    {
        GlobalEvent.RemoveTypeEvent<AddFriend2Client>(OnAddFriend);
        GlobalEvent.RemoveTypeEvent<AskFriendHelp2Client>(OnAskHelp);
        GlobalEvent.RemoveTypeEvent<PlayerInfoChangeEvent>(OnPlayerInfoChange);
        GlobalEvent.RemoveTypeEvent<PhyChangeEvent>(OnPhyChange);

        AchievementManager.OnAchievementHistory -= OnTimeLineChange;
        GlobalEvent.RemoveTypeEvent<AnnouncementEndEvent>(OnAnnouncementEndEvent);
    }

    /// <summary>
    /// Refreshes online info, then either grants the offline reward or queues the new-player
    /// guides. When renameTimes is 0, it logs the two events and opens the naming window. It then
    /// unsubscribes itself, so it runs at most once per opening of this window.
    /// </summary>
    private void OnAnnouncementEndEvent(AnnouncementEndEvent e, params object[] args)
    {
        //弹出弹窗
        PlayerInfoManager.Instance.UpdateOnLineInfo();
        GrantOffLineReward();
        if (Player.userData.renameTimes == 0)
        {
            SDKManager.Log("Game_Loading", new Dictionary<string, string>());
            SDKManager.Log("Game_Login", new Dictionary<string, string>());
            ApplicationStatusManager.s_currentAppStatus.OpenUI<ChangeNameWindow>().InitWindow(false);
        }

        GlobalEvent.RemoveTypeEvent<AnnouncementEndEvent>(OnAnnouncementEndEvent);
    }

    private void OnPlayerInfoChange(PlayerInfoChangeEvent e, params object[] args)
    {
        UpdateShowInfo(false);
    }

    /// <summary>
    /// Only raises the roulette badge, when stamina is at or above its maximum and the roulette
    /// window is not open. UpdateNew is what clears it.
    /// </summary>
    private void OnPhyChange(PhyChangeEvent e, params object[] args)
    {
        RouletteWindow rouletteWindow = UIManager.GetUI<RouletteWindow>();
        if (PlayerInfoManager.Instance.PlayerInfo.phy >= PlayerInfoManager.Instance.PlayerInfo.maxPhy &&
            rouletteWindow == null)
        {
            ShowNew(Tag.Roulette, true);
        }
    }

    /// <summary>
    /// Every achievement history entry raises the timeline badge; switching to that tab clears it.
    /// </summary>
    private void OnTimeLineChange(AchievementEventData eventData, AchievementHistoryDataGenerate historyData)
    {
        ShowNew(Tag.TimeLine, true);
    }

    /// <summary>
    /// No badge while the friend window is open, since its contents are already visible.
    /// </summary>
    private void OnAskHelp(AskFriendHelp2Client e, params object[] args)
    {
        var friendWindow = UIManager.GetUI<FriendWindow>();
        if (friendWindow != null)
        {
            return;
        }

        ShowNew(Tag.Friend, true);
    }

    /// <summary>
    /// Same rule as OnAskHelp, and a response whose code is not 0 raises no badge.
    /// </summary>
    private void OnAddFriend(AddFriend2Client e, params object[] args)
    {
        
        var friendWindow = UIManager.GetUI<FriendWindow>();
        if (friendWindow != null)
        {
            return;
        }

        if (e.code != 0)
        {
            return;
        }

        ShowNew(Tag.Friend, true);
    }


    void UpdateShowInfo(bool coerce)
    {
        var info = PlayerInfoManager.Instance.PlayerInfo;
    }


    #endregion

    #region 实名制监测

    /// <summary>
    /// Registered apart from AddEventListener and removed by ClearRealName in OnClose. Resetting
    /// the flag lets a reopened window show the dialog again.
    /// </summary>
    public void InitRealName()
    {
        GlobalEvent.AddTypeEvent<RealNameLimitEvent>(OnRealNameLimit);
        isOpenRealNameWindow = false;
    }

    /// <summary>
    /// Ignored while a dialog is open or when canPlay is true. On confirm, the child night and time
    /// limits quit the application, NoRealNameMaxTimeLimit starts attestation, and other types just
    /// close. On cancel, it always quits.
    /// </summary>
    private void OnRealNameLimit(RealNameLimitEvent e, params object[] args)
    {
        if (isOpenRealNameWindow)
        {
            return;
        }

        if (e.realNameData.canPlay)
        {
            return;
        }

        string descrb = e.describ;
        isOpenRealNameWindow = true;
        DialogWindow.OpenDialog(descrb, () =>
        {
            switch (e.realNameLimitType)
            {
                case RealNameLimitType.ChildNightLimit:
                    SDKManager.QuitApplication();
                    break;
                case RealNameLimitType.ChildTimeLimit:
                    SDKManager.QuitApplication();
                    break;
                case RealNameLimitType.NoRealNameMaxTimeLimit:
                    RealNameManager.GetInstance().StartRealNameAttestation();
                    break;
            }

            isOpenRealNameWindow = false;
        }, () =>
        {
            SDKManager.QuitApplication();
            isOpenRealNameWindow = false;
        });
    }

    public void ClearRealName()
    {
        GlobalEvent.RemoveTypeEvent<RealNameLimitEvent>(OnRealNameLimit);
    }


    #endregion

    //获取离线时赠送主角的奖励
    void GrantOffLineReward()
    {
        // offLineTime of -1 marks a new player. Every guide registered below carries the named
        // condition.
        if (PlayerInfoManager.Instance.PlayerInfo.offLineTime == -1)
        {
            // A new player has no offline reward window, whose closing starts the first guides;
            // they start once the player is named (not when a logout closes the naming window).
            CallBackR<bool> named = () => LoginGameController.IsLogin && !ApplicationStatusManager.s_currentAppStatus.IsUIOpen<ChangeNameWindow>();
            GuideSyetem.Instance.AddTriggerGuideByStartKey("BuildingCreate", named);
            GuideSyetem.Instance.AddTriggerGuideByStartKey("PopuAddSpeedEvent", named);
            GuideSyetem.Instance.AddTriggerGuideByStartKey("CollectFish", named);
            GuideSyetem.Instance.AddTriggerGuideByStartKey("DevelopTreeLevelUp", named);
            return;
        }

        // For returning players, the reward window is skipped during a guide or when the computed
        // reward is 0 or less.
        if (GuideSyetem.Instance.IsStart)
        {
            //新手引导中不弹离线奖励
            return;
        }

        if (PlayerInfoManager.Instance.GetOutLineRewardNumber() <= 0)
        {
            Debug.Log("离线获得的小鱼干 小于0不弹出奖励");
            return;
        }

        ApplicationStatusManager.s_currentAppStatus.OpenUI<OutlineRewardWindow>();
    }


    /// <summary>
    /// Reads an integer factor and resets the field to "1". A factor of 0 or more multiplies
    /// popuAddSpeed; a negative one divides it by the factor's absolute value. Example: "3" triples
    /// the speed, "-4" quarters it, "0" zeroes it. Text that is not an integer makes int.Parse
    /// throw before the field is reset.
    /// </summary>
    public void AddSpeed(InputUIOnClickEvent inputEvent)
    {
        var input = GetInputField("InputField_TimeSpeed");
        float factor = int.Parse(input.text);
        input.text = "1";
        if (factor >= 0)
        {
            PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed *= factor;
        }
        else
        {
            PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed /= -factor;
        }
    }

    #region debug

    /// <summary>
    /// Loads the saved DebugInfo record, or starts a new one when none exists, then shows its
    /// counter.
    /// </summary>
    public void UpdateDebug()
    {
        SetActive("Debug", ApplicationManager.AppMode != AppMode.Release);

        SetActive("Debug", false);

        debugInfo = MirrorSaveManager.standard.GetRecord("DebugInfo", "DebugInfo", typeof(DebugInfo)) as DebugInfo;
        if (debugInfo == null)
        {
            debugInfo = new DebugInfo();
        }

        UpdateDebugShow();
    }

    public void UpdateDebugShow()
    {
        // Label format is "S" followed by the number, e.g. "S5" for SNum 5.
        SetText("txt_debug_sNum", "S" + debugInfo.SNum);
    }

    /// <summary>
    /// Saves the debug record under the same names UpdateDebug reads it from.
    /// </summary>
    void OnApplicationQuit()
    {
        if (debugInfo != null)
        {
            MirrorSaveManager.standard.SaveRecord("DebugInfo", "DebugInfo", debugInfo);
        }
    }

    /// <summary>
    /// Needs UpdateDebug to have run first so debugInfo is set. Setting the value refreshes the
    /// label at once.
    /// </summary>
    public int Debug_SNum
    {
        get { return debugInfo.SNum; }
        set
        {
            debugInfo.SNum = value;
            UpdateDebugShow();
        }
    }

    /// <summary>
    /// Keeps the flag in step with the Img_newReport object so GetNewReport can return it without
    /// reading the UI.
    /// </summary>
    public void ShowNewReport(bool show)
    {
        SetActive("Img_newReport", show);
        isShowNewReport = show;
    }

    public bool GetNewReport()
    {
        return isShowNewReport;
    }

    #endregion

    #region 页签状态相关

    /// <summary>
    /// 切换页签(移动标签背景或播开窗动画)
    /// </summary>
    public void ChangeTag(Tag l_tag)
    {
        // The badge of the requested tab is cleared even when the switch below is rejected.
        ShowNew(l_tag, false);

        // Reselecting the current tab, or clicking during a running switch, does nothing. This
        // keeps one switch at a time and stops a window from being opened twice.
        if (nowTag == l_tag || isAnim)
        {
            return;
        }

        isAnim = true;

        // Old and new pages are swapped only when the background animation finishes. nowTag still
        // names the old tab in the first switch, and is updated before the second.
        PlayTagBgPosAnim(l_tag, (o) =>
        {
            isAnim = false;
            //关闭当前页面
            switch (nowTag)
            {
                // Building is hidden rather than closed, so its window instance is kept and reused
                // by the Building case below.
                case Tag.Building:

                    SetActive("Img_TagBg_Building", false);
                    UIManager.HideUI("BuildingWindow");
                    GetGameObject("Img_Building").transform.localScale = Vector3.one;
                    GetGameObject("Img_Building").transform.localPosition = Vector3.zero;
                    break;
                case Tag.Develop:

                    SetActive("Img_TagBg_Develop", false);
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<DevelopTree2Window>();
                    GetGameObject("Img_Develop").transform.localScale = Vector3.one;
                    GetGameObject("Img_Develop").transform.localPosition = Vector3.zero;
                    break;
                case Tag.Space:
                    UpdateSpaceBtn(true);
                    SetActive("Img_TagBg_Space", false);
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<MigrateWindow>();
                    GetGameObject("Img_Space").transform.localScale = Vector3.one;
                    GetGameObject("Img_Space").transform.localPosition = Vector3.zero;
                    break;
                case Tag.Friend:

                    SetActive("Img_TagBg_Friend", false);
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<FriendWindow>();
                    GetGameObject("Img_Friend").transform.localScale = Vector3.one;
                    GetGameObject("Img_Friend").transform.localPosition = Vector3.zero;
                    break;
                // The Rank tab has no icon to reset, and Roulette uses the Img_Rank icon.
                case Tag.Rank:

                    SetActive("Img_TagBg_Rank", false);
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<RankWindow>();
                    break;
                case Tag.TimeLine:
                    SetActive("Img_TagBg_TimeLine", false);
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<TimelineWindow>();
                    GetGameObject("Img_TimeLine").transform.localScale = Vector3.one;
                    GetGameObject("Img_TimeLine").transform.localPosition = Vector3.zero;
                    break;
                case Tag.Roulette:
                    ApplicationStatusManager.s_currentAppStatus.CloseUI<RouletteWindow>();
                    GetGameObject("Img_Rank").transform.localScale = Vector3.one;
                    GetGameObject("Img_Rank").transform.localPosition = Vector3.zero;
                    break;
            }

            nowTag = l_tag;


            //打开要到达的页面
            switch (l_tag)
            {
                case Tag.Building:
                    // When the hidden building window still exists, it is moved to the last
                    // sibling index to draw above the other windows and then shown. Otherwise a
                    // new one is opened.
                    var buildingWindow = (BuildingWindow) UIManager.GetUI("BuildingWindow");
                    if (buildingWindow != null)
                    {
                        var max = buildingWindow.transform.parent.childCount;
                        buildingWindow.GetComponent<RectTransform>().SetSiblingIndex(max - 1);
                        UIManager.ShowUI("BuildingWindow");
                    }
                    else
                    {
                        ApplicationStatusManager.s_currentAppStatus.OpenUI<BuildingWindow>();
                    }

                    GetGameObject("Img_Building").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_Building").transform.localPosition = c_TagMove;

                    break;
                case Tag.Develop:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<DevelopTree2Window>();
                    GetGameObject("Img_Develop").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_Develop").transform.localPosition = c_TagMove;
                    break;
                case Tag.Space:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<MigrateWindow>();
                    GetGameObject("Img_Space").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_Space").transform.localPosition = c_TagMove;
                    break;
                case Tag.Friend:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<FriendWindow>();
                    GetGameObject("Img_Friend").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_Friend").transform.localPosition = c_TagMove;
                    break;
                case Tag.Rank:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<RankWindow>();
                    break;
                case Tag.TimeLine:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<TimelineWindow>();
                    GetGameObject("Img_TimeLine").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_TimeLine").transform.localPosition = c_TagMove;
                    break;
                case Tag.Roulette:
                    ApplicationStatusManager.s_currentAppStatus.OpenUI<RouletteWindow>();
                    GetGameObject("Img_Rank").transform.localScale = Vector3.one * c_TagScale;
                    GetGameObject("Img_Rank").transform.localPosition = c_TagMove;
                    break;
            }
        });
    }

    /// <summary>
    /// 移动背景(返回背景位置)
    /// </summary>
    /// <param name="tag"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    Vector3 PlayTagBgPosAnim(Tag tag, AnimCallBack callBack)
    {
        // Stops any running move on the background, then animates it over c_tagBgAnimTime to the
        // world position of the target tab's slot, with callBack firing at the end. Roulette uses
        // the Rank slot. Rank hides the background and invokes callBack at once with an empty
        // array. The return value is the target position, or zero for Rank.
        AnimSystem.StopAnim(GetGameObject("Img_TagBg"), false);

        var pos = Vector3.zero;
        SetActive("Img_TagBg", tag != Tag.Rank
        ); //页签位置是挡住背景, 要挡住的话这个要去掉. 显示背景用SetActive(gameObject, true), 不要用Alpha。
        switch (tag)
        {
            case Tag.Building:

                pos = GetGameObject("Img_TagBg_Building").transform.position;
                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
            case Tag.Develop:

                pos = GetGameObject("Img_TagBg_Develop").transform.position;
                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
            case Tag.Friend:

                pos = GetGameObject("Img_TagBg_Friend").transform.position;
                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
            case Tag.Rank:
                callBack(new object[0]);
                break;
            case Tag.Space:
                pos = GetGameObject("Img_TagBg_Space").transform.position;

                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
            case Tag.TimeLine:
                pos = GetGameObject("Img_TagBg_TimeLine").transform.position;

                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
            case Tag.Roulette:
                pos = GetGameObject("Img_TagBg_Rank").transform.position;

                AnimSystem.Move(GetGameObject("Img_TagBg"), null, pos, 0
                    , c_tagBgAnimTime, false, InterpType.Default, false
                    , RepeatType.Once, -1, null, callBack, null);
                break;
        }

        return pos;
    }

    /// <summary>
    /// Space and Rank have no badge. The Roulette badge is the object named New_Rank.
    /// </summary>
    public void ShowNew(Tag tag, bool show)
    {
        switch (tag)
        {
            case Tag.Building:
                SetActive("New_Building", show);
                break;
            case Tag.Develop:
                SetActive("New_Develop", show);
                break;
            case Tag.Space:
                break;
            case Tag.Friend:
                SetActive("New_Friend", show);
                break;
            case Tag.Rank:
                break;
            case Tag.TimeLine:
                SetActive("New_TimeLine", show);
                break;
            case Tag.Roulette:
                SetActive("New_Rank", show);
                break;
        }
    }

    /// <summary>
    /// Per tab: Building is cleared when its window is missing or visible. While it is hidden,
    /// Building is raised if the last building item can be unlocked. Develop is cleared while its
    /// window is open, otherwise it follows AnyCanLevelUpItem. Friend is only ever raised here.
    /// Roulette needs the window closed, full stamina and at least 10 civilization points.
    /// </summary>
    public void UpdateNew()
    {
        if (updateNewTimer > 0)
        {
            updateNewTimer -= Time.deltaTime;
            return;
        }

        var buildingWindow = UIManager.GetUI<BuildingWindow>();
        if (buildingWindow == null || (buildingWindow != null && buildingWindow.isActiveAndEnabled))
        {
            ShowNew(Tag.Building, false);
        }
        else
        {
            // Only the last entry of buildingItems is checked, and this branch never clears the
            // badge.
            if (buildingWindow.buildingItems != null && buildingWindow.buildingItems.Count > 0)
            {
                if (buildingWindow.buildingItems[buildingWindow.buildingItems.Count - 1].CanUnlock())
                {
                    ShowNew(Tag.Building, true);
                }
            }
        }

        var develop2Window = UIManager.GetUI<DevelopTree2Window>();
        if (develop2Window != null)
        {
            ShowNew(Tag.Develop, false);
        }
        else
        {
            if (DevelopTreeManager2.AnyCanLevelUpItem())
            {
                ShowNew(Tag.Develop, true);
            }
            else
            {
                ShowNew(Tag.Develop, false);
            }
        }

        var friendWindow = UIManager.GetUI<FriendWindow>();
        if (friendWindow == null)
        {
            if (FriendWindow.HaveNewFriendInfo())
            {
                ShowNew(Tag.Friend, true);
            }
        }

        var rouletteWindow = UIManager.GetUI<RouletteWindow>();
        if (rouletteWindow == null)
        {
            if (PlayerInfoManager.Instance.PlayerInfo.phy >= PlayerInfoManager.Instance.PlayerInfo.maxPhy &&
                PlayerInfoManager.Instance.PlayerInfo.civilizationPoint >= UnlockRankCivilizationPoint)
            {
                ShowNew(Tag.Roulette, true);
            }
            else
            {
                ShowNew(Tag.Roulette, false);
            }
        }
        else
        {
            ShowNew(Tag.Roulette, false);
        }

        // Restarting the timer only after a full pass means the checks run on this call and then
        // after 0.25 seconds more.
        updateNewTimer = c_updateNewTimer;
    }

    #endregion
}
