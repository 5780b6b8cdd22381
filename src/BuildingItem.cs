/*
 * Drives one building slot in the building list: it shows the building's picture, sky and info
 * panel, handles building and upgrading from the player's population, and spawns floating items on
 * random timers. Setup goes through one of the two InitItem overloads, for a built building or a
 * locked key; both end in PubicInit and InitBuilding, which hook the global events, the manager
 * callbacks and the per-frame controller update. After setup, Update runs the throttled gray-out
 * check, the floating-item countdowns, the description auto-close and the sibling sort each frame.
 * UpdateShow is the common refresh that event handlers call, and OnUIDestroy removes every hook
 * that setup added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using FrameWork.SDKManager;

public class BuildingItem : UIBase
{
    /// <summary>
    /// Slots whose list index is below this count start with their close-range floating items and
    /// info panel visible; see InitInScreen.
    /// </summary>
    private const int c_inScreenNum = 7;

    /// <summary>
    /// Holds the data this slot shows. For a locked slot it is a placeholder built with level -1,
    /// so every check on Num &lt;= 0 treats it as not built.
    /// </summary>
    public BuildingInfo buildingInfo;
    /// <summary>
    /// Child panel with the build button, the lock cover, the texts and the construction plates,
    /// created once and reused when InitItem runs again.
    /// </summary>
    private BuildInfoItem buildInfoItem;
    public BuildingItemCatsController CatCtonroller { get; private set; }
    private BuildingGraph buildingGraph;
    public GameObject sky;
    public BuildingItemDropItemsController DropItemsController { get; private set; }

    /// <summary>
    /// Gray material put on buttons that cannot be used; it is released in OnUIDestroy.
    /// </summary>
    Material mat_UIGray;
    /// <summary>
    /// Remembers whether the last UpdateScreen saw a built building (Num &gt; 0), so the open
    /// animation plays only on the change from locked to built.
    /// </summary>
    bool isShow = false;

    /// <summary>
    /// True once the building exists. CreateBuildingByPopu uses it to choose between the unlock
    /// path and the timed upgrade path.
    /// </summary>
    bool isUnlock = false;//未解锁打开单独放进去

    readonly Color c_skyColor = new Color(1f, 1f, 1f, 0.4f);

    /// <summary>
    /// 屏幕框内
    /// </summary>
    [NonSerialized]
    public bool isInScreen = true;

    //升降级的材质
    bool isGray_build = false;
    /// <summary>
    /// Cache the gray state last applied to the build button and the lock cover, so the material is
    /// only assigned when that state changes.
    /// </summary>
    bool isGray_lock = false;

    /// <summary>
    /// UpdateGray reruns its price check at most once per this many seconds, unless it is forced.
    /// </summary>
    const float c_timer_updateGray = 0.5f;
    float timer_updateGray;

    bool showDec = false;

    Color color_discount = new Color(0, 0.7169812f, 0.1299221f);

    List<Transform> m_SortItemList = new List<Transform>();

    StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Hour limits for day and night floating items: day covers hours 7 to 17, night covers 0 to 6
    /// and 18 to 23.
    /// </summary>
    const int c_amStart = 6;
    const int c_pmStart = 18;

    /// <summary>
    /// Countdown in seconds until the next floating item spawns at each depth. A value of zero or
    /// below means the countdown is stopped until ReRandomFlotage sets a new one.
    /// </summary>
    public float flotageTimer_Sky;
    public float flotageTimer_Middle;
    public float flotageTimer_Close;

    /// <summary>
    /// Floating-item key chosen for each depth. Empty or null means nothing is chosen there yet.
    /// </summary>
    public string flotageKey_Sky;
    public string flotageKey_Middle;
    public string flotageKey_Close;

    FlotageItem flotageItemTest;

    /// <summary>
    /// Multiplies the floating-item countdowns. InitFlotage forces it to 1 in Release mode.
    /// </summary>
    float debugTimeScale = 1f;

    /// <summary>
    /// Floating-item keys allowed at each depth. InitFlotage rebuilds them from the data table, and
    /// ReRandomFlotage picks from them at random.
    /// </summary>
    List<string> flotageList_Sky = new List<string>();
    List<string> flotageList_Middle = new List<string>();
    List<string> flotageList_Close = new List<string>();

    /// <summary>
    /// Building key for which the floating items were last set up. InitFlotage skips its work while
    /// this still matches, unless a refresh is forced.
    /// </summary>
    string lastBuildingKey = "";

    /// <summary>
    /// Setup for a building that already exists. The graph is built from the passed info before
    /// buildingInfo is assigned. Listeners are cleared and then added again, so calling this a
    /// second time does not double the click handlers.
    /// </summary>
    public void InitItem(BuildingInfo l_buildingInfo)
    {
        CatCtonroller = new BuildingItemCatsController(this);
        DropItemsController = new BuildingItemDropItemsController(this);

        isUnlock = true;
        if (buildInfoItem == null)
        {
            buildInfoItem = (BuildInfoItem)CreateItem("BuildInfoItem", "InfoBG");
        }

        UpdateBuildingGraph(l_buildingInfo.Key, l_buildingInfo.Num);
        mat_UIGray = ResourceManager.Load<Material>("Mat_UIGray");

        // Sets the whole slot to full alpha, so the slot stays visible if it was faded out
        // earlier.
        AnimSystem.UguiAlpha(gameObject, 1, 1f, 0.01f, 0);
        buildingInfo = l_buildingInfo;
        if (buildingInfo == null)
        {
            Debug.LogError("BuildingInfo is null!");
        }

        RemoveAllListener();

        SetBtn_InfoShowState();

        buildInfoItem.RemoveAllListener();
        buildInfoItem.AddOnClickListener("Img_LockBG", Btn_Build);
        buildInfoItem.AddOnClickListener("Btn_Build", Btn_Build);
        buildInfoItem.AddOnClickListener("Btn_Hide", Btn_Hide);
        buildInfoItem.AddOnClickListener("Button_RewardDiamod", OnButton_RewardDiamod);
        // The reward button stays hidden once the description reward has been claimed.
        buildInfoItem.SetActive("Button_RewardDiamod", !l_buildingInfo.IsRewardByReadDescription);

        GlobalEvent.AddTypeEvent<BuildingInfoChangeEvent>(OnBuildingInfoChange);
        GlobalEvent.AddTypeEvent<CreatNewBuildingEvent>(OnNewBuilding);
        EraManager.OnUnlockEra += OnUnlockEra;

        ShowDec(false);
        // Refreshes without the open animation, since a slot being set up is not changing from
        // locked to built.
        UpdateShow(false);
        PlayScene();
        InitHide(false);
        PubicInit();

        InitBuilding();
    }

    /// <summary>
    /// Setup for a building not yet built. A placeholder BuildingInfo with level -1 is used and the
    /// graph is drawn at level 1. Cat and drop controllers are not created on this path.
    /// </summary>
    public void InitItem(string key)
    {
        Debug.Log("初始化建筑 未解锁：" + key);

        isUnlock = false;
        RemoveAllListener();

        if (buildInfoItem == null)
        {
            buildInfoItem = (BuildInfoItem)CreateItem("BuildInfoItem", "InfoBG");
        }

        UpdateBuildingGraph(key, 1);
        mat_UIGray = ResourceManager.Load<Material>("Mat_UIGray");
        buildingInfo = new BuildingInfo(key, -1);

        buildInfoItem.RemoveAllListener();
        buildInfoItem.AddOnClickListener("Img_LockBG", Btn_Build);
        buildInfoItem.AddOnClickListener("Btn_Build", Btn_Build);
        buildInfoItem.AddOnClickListener("Btn_Hide", Btn_Hide);
        UpdateShow();
        buildInfoItem.SetActive("Raw_EFX", false);

        InitHide(false);
        PubicInit();
        InitBuilding();
    }

    /// <summary>
    /// 公共初始化
    /// </summary>
    void PubicInit()
    {
        ApplicationManager.s_OnApplicationUpdate -= UpdateController;
        ApplicationManager.s_OnApplicationUpdate += UpdateController;

        buildInfoItem.AddOnClickListener("Btn_Info", Btn_Dec);
        buildInfoItem.SetActive("Raw_EFX", false);
        AddEvent();
        // Sets the sky tint after a short delay instead of at once, so it is applied after setup
        // has finished.
        Timer.DelayCallBack(0.2f, o => { GetImage("Sky").color = c_skyColor; });

        UpdateBuildingLine();
        buildInfoItem.GetImage("Btn_Build").material = null;
        isGray_build = false; ;
        isGray_lock = false;

        GlobalEvent.RemoveTypeEvent<FlotageCDChangeEvent>(OnFlotageCDChange);
        GlobalEvent.AddTypeEvent<FlotageCDChangeEvent>(OnFlotageCDChange);
    }

    /// <summary>
    /// Grays the info button once the reading reward has been taken, as a sign that nothing is left
    /// to claim.
    /// </summary>
    void SetBtn_InfoShowState()
    {
        if (buildingInfo.IsRewardByReadDescription)
            buildInfoItem.GetImage("Btn_Info").material = mat_UIGray;
        else
            buildInfoItem.GetImage("Btn_Info").material = null;
    }

    /// <summary>
    /// Removes every hook added by InitItem, PubicInit, InitBuilding and InitFlotage, then frees
    /// the cats, the sky, the gray material and the info panel.
    /// </summary>
    protected override void OnUIDestroy()
    {
        ApplicationManager.s_OnApplicationUpdate -= UpdateController;
        EraManager.OnUnlockEra -= OnUnlockEra;
        GlobalEvent.RemoveTypeEvent<BuildingInfoChangeEvent>(OnBuildingInfoChange);
        GlobalEvent.RemoveTypeEvent<CreatNewBuildingEvent>(OnNewBuilding);
        GlobalEvent.RemoveTypeEvent<FlotageCDChangeEvent>(OnFlotageCDChange);
        GlobalEvent.RemoveTypeEvent<FlogateTestEvent>(OnFlogateTestEvent);

        CatCtonroller?.ClearCats();
        CatCtonroller = null;
        ClearSky();
        ResourceManager.DestoryAssetsCounter(mat_UIGray, 1);
        mat_UIGray = null;
        RemoveEvent();
        lastBuildingKey = null;

        if (buildInfoItem != null)
        {
            DestroyItem(buildInfoItem);
            buildInfoItem.RemoveAllListener();
            buildInfoItem = null;
        }

        BuildingInfoManager.Instance.OnBuildFinished -= OnBuildFinished;
        BuildingInfoManager.Instance.OnBuildComplete -= OnBuildComplete;
        BuildingInfoManager.Instance.OnBuildingProgressTicks -= OnBuildingProgressTicks;
    }

    public void OnDestroyItem()
    {
        CatCtonroller.ClearCats();
        if (buildingGraph != null && !string.IsNullOrEmpty(buildingGraph.key))
        {
            DestroyItem(buildingGraph);
            buildingGraph = null;
        }
    }

    /// <summary>
    /// Sets the first visibility state from the slot's list index. Index 3: isInScreen is set
    /// false, then ChangeInScreen(true) sees a change and turns the close floating items and the
    /// panel on. Index 9: isInScreen keeps its current value and ChangeInScreen(false) turns them
    /// off if they were on.
    /// </summary>
    public void InitInScreen(int index)
    {
        bool isIn = index < c_inScreenNum;
        if (isIn)
        {
            isInScreen = false;
        }
        ChangeInScreen(isIn);
    }

    void OnNewBuilding(CreatNewBuildingEvent e, object[] args)
    {
        CatCtonroller.AllCatPlayAnim("hail", 3);
    }

    void OnUnlockEra(Era t)
    {
        CatCtonroller.AllCatPlayAnim("Encore", 3);
        InitFlotage(true);
    }

    /// <summary>
    /// 建造信息改变
    /// </summary>
    /// <param name="e"></param>
    /// <param name="args"></param>
    void OnBuildingInfoChange(BuildingInfoChangeEvent e, object[] args)
    {
        // An event with an empty key refreshes every slot; otherwise only the slot that matches
        // the key refreshes.
        if (e.key == buildingInfo.Key || string.IsNullOrEmpty(e.key))
        {
            UpdateShow();
        }
    }

    /// <summary>
    /// Reuses the current graph when the key is the same and only passes the new level to it. A new
    /// key destroys the old graph and loads "BuildingGraph_" plus the key, falling back to the Cave
    /// graph when that resource is missing.
    /// </summary>
    void UpdateBuildingGraph(string key, int level) {

        if (buildingGraph != null && buildingGraph.key != key) {
            DestroyItem(buildingGraph);
            buildingGraph = null;
        }

        if (buildingGraph == null) {
            string name = "BuildingGraph_" + key;
            if (!ResourceManager.GetResourceIsExist(name)) {
                name = "BuildingGraph_Cave";
            }
            buildingGraph = (BuildingGraph)CreateItem(name, gameObject, true);
            // Stretches the graph over the whole slot and moves it to the first sibling, so it
            // draws behind the other children.
            buildingGraph.RectTransform.anchorMin = Vector2.zero;
            buildingGraph.RectTransform.anchorMax = Vector2.one;
            buildingGraph.RectTransform.sizeDelta = Vector2.zero;
            buildingGraph.transform.SetAsFirstSibling();
        }
        buildingGraph.Init(key, level);
    }

    #region BuildingInFo


    /// <summary>
    /// Wires the construction plate and the BuildingInfoManager callbacks. Each callback is removed
    /// before it is added, so repeated setup does not double them; then the plate is shown to match
    /// the current build progress.
    /// </summary>
    private void InitBuilding()
    {
        buildInfoItem.SetActive("Effect", false);
        buildInfoItem.AddOnClickListener("Image_Plate", OnShowBuildingProgress);

        BuildingInfoManager.Instance.OnBuildFinished -= OnBuildFinished;
        BuildingInfoManager.Instance.OnBuildComplete -= OnBuildComplete;
        BuildingInfoManager.Instance.OnBuildingProgressTicks -= OnBuildingProgressTicks;
        BuildingInfoManager.Instance.OnBuildFinished += OnBuildFinished;
        BuildingInfoManager.Instance.OnBuildComplete += OnBuildComplete;
        BuildingInfoManager.Instance.OnBuildingProgressTicks += OnBuildingProgressTicks;
        ShowBuildingStateUI();
    }
    

    /// <summary>
    /// Runs when the timed build for this key finishes: plays the construction effect for 2 seconds
    /// and switches the plate to its finished state. The player then confirms the build by tapping
    /// the plate.
    /// </summary>
    void OnBuildFinished(BuildingInfo info)
    {
        if (info.Key == buildingInfo.Key)
        {
            AudioPlayManager.PlaySFX2D("SFX_UI_BuildingFinish");
            SetActive("Effect_UI_Construction", true);
            Timer.DelayCallBack(2, o => { SetActive("Effect_UI_Construction", false); });
            ShowBuildingStateUI();
        }
    }

    /// <summary>
    /// Runs after the finished build is confirmed. A building at the maximum level gets fireworks;
    /// any other level gets a 2-second effect. The plates slide out to ±650, the graph redraws at
    /// the new level, and the level-up is logged.
    /// </summary>
    void OnBuildComplete(BuildingInfo info) {
        if (info.Key == buildingInfo.Key) {
            Debug.Log("建造完成：" + info.Key);

            if (info.Num >= BuildingInfoManager.MaxBuildLevel) {
                PlayLevelMaxBuildingCompleteEffect();
                AudioPlayManager.PlaySFX2D("SFX_EraUP");
            } else {
                //显示特效
                buildInfoItem.SetActive("Effect", true);
                Timer.DelayCallBack(2, o => { buildInfoItem.SetActive("Effect", false); });
                AudioPlayManager.PlaySFX2D("SFX_UnlockEffect");
            }

            buildInfoItem.SetActive("Image_Plate", false);
            AnimSystem.UguiMove(buildInfoItem.GetGameObject("Image_Left"), null, new Vector3(-650, 0), 0.3f, 0f,
                InterpType.OutCubic);
            AnimSystem.UguiMove(buildInfoItem.GetGameObject("Image_Right"), null, new Vector3(650, 0), 0.3f, 0f,
                InterpType.OutCubic);
            UpdateBuildingGraph(info.Key, info.Num);

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("key", buildingInfo.Key);
            dict.Add("Level", buildingInfo.Num.ToString());
            dict.Add("index", GetBuildingIndex(buildingInfo.Key));
            SDKManager.Log("Game_EndBuilding_LevelUp", dict);
        }
    }
    
    /// <summary>
    /// Turns the remaining seconds into hh:mm:ss. For 3725 seconds: hour 1, minute (3725 - 3600) /
    /// 60 = 2, second 3725 - 3600 - 120 = 5, giving "01:02:05". PadLeft adds zeros but never cuts,
    /// so 100 hours or more shows three hour digits.
    /// </summary>
    void OnBuildingProgressTicks(BuildingInfo info, int leftTime)
    {
        if (info.Key == buildingInfo.Key)
        {
            int hour = leftTime / 3600;

            int minute = (leftTime - (hour * 60 * 60)) / 60;
            int second = leftTime - (hour * 60 * 60) - (minute * 60);


            builder.Clear();
            builder.Append(hour.ToString().PadLeft(2, '0'));
            builder.Append(':');
            builder.Append(minute.ToString().PadLeft(2, '0'));
            builder.Append(':');
            builder.Append(second.ToString().PadLeft(2, '0'));

            buildInfoItem.SetText("Text_BuildingTime", builder.ToString());
        }
    }

    /// <summary>
    /// A tap on the plate confirms a finished build. While the build is still running, the tap
    /// opens the build-time window for this building instead.
    /// </summary>
    void OnShowBuildingProgress(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        if (buildingInfo.BuildingProgress.BuildingFinished)
        {
            BuildingInfoManager.Instance.ConfirmBuildingComplete(buildingInfo);
        }
        else
        {
            var window = ApplicationStatusManager.s_currentAppStatus.OpenUI<CreateBuildingTimeWindow>();
            window.Init(buildingInfo);
        }
    }

    /// <summary>
    /// Shows the construction plates for a new timed build: the two halves slide in from ±650 to
    /// ±5, and after a 0.25-second delay the plate fades in over 0.3 seconds.
    /// </summary>
    void StartBuilding()
    {
        buildInfoItem.SetActive("Building", true);
        AnimSystem.UguiMove(buildInfoItem.GetGameObject("Image_Left"), new Vector3(-650, 0), new Vector3(-5, 0), 0.3f, 0f, InterpType.OutCubic);
        AnimSystem.UguiMove(buildInfoItem.GetGameObject("Image_Right"), new Vector3(650, 0), new Vector3(5, 0), 0.3f, 0f, InterpType.OutCubic);
        buildInfoItem.SetActive("Image_Plate", true);
        buildInfoItem.SetActive("buildingState", true);
        buildInfoItem.SetActive("buildingFinishedState", false);
        AnimSystem.UguiAlpha(buildInfoItem.GetGameObject("Image_Plate"), 0, 1f, 0.3f, 0.25f, InterpType.InCubic);
    }

    /// <summary>
    /// Sets the plate from the stored progress with no animation. A null BuildingProgress means no
    /// build is running, and the whole construction group is hidden.
    /// </summary>
    void ShowBuildingStateUI()
    {
        if (buildingInfo == null || buildingInfo.BuildingProgress == null)
        {
            buildInfoItem.SetActive("Building", false);
        }
        else
        {
            buildInfoItem.SetActive("Building", true);
            buildInfoItem.SetActive("Image_Plate", true);
            buildInfoItem.GetRectTransform("Image_Left").anchoredPosition = new Vector2(-5, 0);
            buildInfoItem.GetRectTransform("Image_Right").anchoredPosition = new Vector2(5, 0);

            if (buildingInfo.BuildingProgress.BuildingFinished)
            {
                buildInfoItem.SetActive("buildingState", false);
                buildInfoItem.SetActive("buildingFinishedState", true);
            }
            else
            {
                buildInfoItem.SetActive("buildingState", true);
                buildInfoItem.SetActive("buildingFinishedState", false);
            }
        }
    }

    /// <summary>
    /// Hides the divider line under every fifth built building, counting from 1: an index of 4 from
    /// the manager becomes 5, and 5 % 5 == 0 hides the line. Locked slots always show it, and so
    /// does an index of -1 from the manager, which becomes 0.
    /// </summary>
    void UpdateBuildingLine() {
        int index = BuildingInfoManager.Instance.GetBuildingIndex(buildingInfo.Key) + 1;
        if (isUnlock && buildingInfo.Num > 0)
        {
            if (index == 0 || index % 5 != 0)
            {
                buildInfoItem.SetActive("img_Line", true);
            }
            else
            {
                buildInfoItem.SetActive("img_Line", false);
            }
        }
        else
        {
            buildInfoItem.SetActive("img_Line", true);
        }
    }

    #endregion

    /// <summary>
    /// Unity calls this while the object is being rendered. It only sets the flag back to true and
    /// does not call ChangeInScreen.
    /// </summary>
    private void OnWillRenderObject()
    {
        if (!isInScreen)
        {
            isInScreen = true;
        }
    }

    /// <summary>
    /// The close floating items and the info panel change only when visibility really changes. The
    /// cats are told the state on every call.
    /// </summary>
    void ChangeInScreen(bool isIn)
    {
        if (isInScreen != isIn)
        {
            SetActive("FlotageRoot_Close", isIn);
            buildInfoItem.SetActive("InfoBg", isIn);
        }
        CatCtonroller.TurnCatsVisible(isIn);
        isInScreen = isIn;
    }

    /// <summary>
    /// Grays the build button when the next level costs more than the player's population, or when
    /// the building's era has not been reached (grayControl stays true). The check runs every 0.5
    /// seconds; must = true skips the wait, re-applies the material and also runs while the gray
    /// material is not loaded.
    /// </summary>
    void UpdateGray(bool must = false)
    {
        bool grayControl = true;

        if (timer_updateGray > 0 && !must) {
            timer_updateGray -= Time.deltaTime;
            return;
        }

        timer_updateGray = c_timer_updateGray;

        if (!must && mat_UIGray == null) {
            return;
        }

        if (BuildingInfoManager.Instance.JudgeBuildEra(buildingInfo.Key)) {
            BigNumber price = BuildingInfoManager.Instance.GetBuildingPrice(buildingInfo.Key,
                BuildingInfoManager.Instance.GetBuidingLevel(buildingInfo.Key) + 1);
            grayControl = PlayerInfoManager.Instance.PlayerInfo.population < price;
        }

        if (grayControl) {
            if (!isGray_build || must)
                buildInfoItem.GetImage("Btn_Build").material = mat_UIGray;

            isGray_build = true;
        } else {
            if (isGray_build || must)
                buildInfoItem.GetImage("Btn_Build").material = null;

            isGray_build = false;
        }

        // For an unbuilt slot, the lock cover follows the same gray state. When the slot becomes
        // affordable while the player owns exactly one building, the second-building guide starts,
        // but only if the first build guide is done, this guide is not, and the slot is active.
        if (buildingInfo.Num <= 0) {
            if (grayControl) {
                if (!isGray_lock)
                    buildInfoItem.GetImage("Img_LockBG").material = mat_UIGray;

                isGray_lock = true;
            } else {
                if (isGray_lock) {
                    buildInfoItem.GetImage("Img_LockBG").material = null;
                }
                isGray_lock = false;

                PlayerInfo playerInfo = PlayerInfoManager.Instance.PlayerInfo;
                if (playerInfo.buildingInfos != null && playerInfo.buildingInfos.Count == 1) {
                    if (GuideSyetem.Instance.IsPassGuideByStartKey("BuildingCreate")) {
                        if (!GuideSyetem.Instance.IsPassGuideByStartKey("UnlockSecondBuilding")) {
                            if (gameObject && gameObject.activeInHierarchy) {
                                GuideSyetem.Instance.AddTriggerGuideByStartKey("UnlockSecondBuilding");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新数据显示
    /// </summary>
    /// <param name="playShowAnims"></param>
    public void UpdateShow(bool playShowAnims = true) {

        if (buildingInfo == null) {
            return;
        }

        buildInfoItem.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        buildInfoItem.SetActive("Raw_EFX", false);

        // Unbuilt: shows the lock panel. When the era has been reached it shows the level-1 price
        // and the name; otherwise it shows an empty price and the "not unlocked" text.
        if (buildingInfo.Num <= 0) {
            isShow = false;
            buildInfoItem.gameObject.SetActive(true);
            buildInfoItem.SetActive("lock", true);

            // Uses the era's line sprite when the resource exists, and the Ancient one otherwise;
            // the built branch below does the same.
            if (ResourceManager.GetResourceIsExist("SPR_EraBuild_" + buildingInfo.Data.m_Era)) {
                UGUITool.SetImageSprite(buildInfoItem.GetImage("img_Line"),
                    "SPR_EraBuild_" + buildingInfo.Data.m_Era);
            } else {
                UGUITool.SetImageSprite(buildInfoItem.GetImage("img_Line"), "SPR_EraBuild_Ancient");
            }

            if (BuildingInfoManager.Instance.JudgeBuildEra(buildingInfo.Key)) {
                buildInfoItem.SetText("txt_LockCost",
                    BuildingInfoManager.Instance.GetBuildingPrice_Scientific(buildingInfo.Key, 1));
                buildInfoItem.SetText("txt_LockName", LanguageManager.GetContentByKey(buildingInfo.Data.m_Name));
            } else {
                buildInfoItem.SetText("txt_LockCost", "");
                buildInfoItem.SetText("txt_LockName", LanguageManager.GetContentByKey("UI/DevelopTreeWindow/NoUnlock"));
            }
        } else {
            buildInfoItem.SetText("txt_Name", LanguageManager.GetContentByKey(buildingInfo.Data.m_Name));

            if (buildingInfo.Num >= BuildingInfoManager.MaxBuildLevel) {
                buildInfoItem.SetText("txt_Num", LanguageManager.GetContentByKey("UI/BuildingWindow/BuildingItemLevelMax", buildingInfo.Num));
            }  else  {
                buildInfoItem.SetText("txt_Num", LanguageManager.GetContentByKey("UI/BuildingWindow/BuildingItemLevel", buildingInfo.Num));
            }
            
            // Shows the price of the next level, which is the current level + 1.
            buildInfoItem.SetText("txt_Cost",
                BuildingInfoManager.Instance.GetBuildingPrice_Scientific(buildingInfo.Key,
                    BuildingInfoManager.Instance.GetBuidingLevel(buildingInfo.Key) + 1));
            buildInfoItem.SetText("Txt_Dec", "　　" + LanguageManager.GetContentByKey(buildingInfo.Data.m_Description));

            if (ResourceManager.GetResourceIsExist(buildingInfo.Data.m_Image) &&
                GetGameObject("Btn_Add").GetComponent<Image>() != null) {
                UGUITool.SetImageSprite(GetImage("Btn_Add"), buildingInfo.Data.m_Image);
            }

            if (ResourceManager.GetResourceIsExist("SPR_EraBuild_" + buildingInfo.Data.m_Era)) {
                UGUITool.SetImageSprite(buildInfoItem.GetImage("img_Line"),
                    "SPR_EraBuild_" + buildingInfo.Data.m_Era);
            } else {
                UGUITool.SetImageSprite(buildInfoItem.GetImage("img_Line"), "SPR_EraBuild_Ancient");
            }
        }

        // The speed text is the output for one level times the current level, so it reads "+0" at
        // level 0.
        buildInfoItem.SetText("txt_Speed",
            "+" + (PlayerInfoManager.Instance.GetBuildingAddNum(buildingInfo.Key, 1) *
            (BigNumber)buildingInfo.Num).ToScientificString());

        UpdateScreen(playShowAnims);
        InitFlotage();
        UpdateSkyPerfab();
        UpdateOutPutColor();
    }

    /// <summary>
    /// A text turns green when a floating-item bonus is active: an output multiplier above 1 or a
    /// cost multiplier below 1. Otherwise it goes back to white for output and brown for cost.
    /// </summary>
    void UpdateOutPutColor()
    {
        if (BuildingInfoManager.Instance.GetFlotageEffect_OutPut(buildingInfo.Key) > 1)
        {
            buildInfoItem.GetText("txt_Speed").color = color_discount;
        }
        else
        {
            buildInfoItem.GetText("txt_Speed").color = Color.white;
        }

        if (BuildingInfoManager.Instance.GetFlotageEffect_Cost(buildingInfo.Key) < 1)
        {
            buildInfoItem.GetText("txt_Cost").color = color_discount;
        }
        else
        {
            buildInfoItem.GetText("txt_Cost").color = new Color(0.443f, 0.25f, 0.188f);
        }
    }

    /// <summary>
    /// 是否显示左右
    /// </summary>
    /// <param name="playAnim"></param>
    public void UpdateScreen(bool playAnim) {
        buildInfoItem.GetRectTransform("Right").anchoredPosition = Vector2.zero;
        buildInfoItem.GetRectTransform("Left").anchoredPosition = Vector2.zero;
        if (playAnim) {
            if (!isShow && buildingInfo.Num > 0) {
                Debug.LogWarning("播放动画");
                CreatNewBuildingEvent.Dispatch();
                AnimSystem.UguiMove(buildInfoItem.GetGameObject("Right"), null,
                    new Vector3(Screen.width * 0.5f, 0), 0.23f, 0f, InterpType.Default, false,
                    RepeatType.Once, -1, null, null);
                AnimSystem.UguiMove(buildInfoItem.GetGameObject("Left"), null, new Vector3(-Screen.width * 0.5f, 0),
                    0.23f, 0f, InterpType.Default, false, RepeatType.Once, -1, o => {
                        buildInfoItem.SetActive("lock", buildingInfo.Num <= 0);
                    }, null);
            }
        } else {
            buildInfoItem.SetActive("lock", buildingInfo.Num <= 0);
            if (buildingInfo.Num <= 0) {
                buildInfoItem.GetRectTransform("Right").anchoredPosition = Vector2.zero;
                buildInfoItem.GetRectTransform("Left").anchoredPosition = Vector2.zero;
            }
        }

        isShow = buildingInfo.Num > 0;
        buildInfoItem.SetActive("Img_LockBG", !isShow);
    }

    void Update()
    {
        if (buildingInfo != null)
        {
            // The build button is hidden every frame while the building is at its maximum level.
            if (BuildingInfoManager.Instance.IsBuildingMaxLevel(buildingInfo.Key))
            {
                buildInfoItem.SetActive("Btn_Build", false);
            }
            else
            {
                buildInfoItem.SetActive("Btn_Build", true);
            }
        }

        UpdateGray();
        UpdateFlotage();
        UpdateBuildingDec();
        UpdateSortByDic();
    }

    /// <summary>
    /// Ticked through ApplicationManager.s_OnApplicationUpdate rather than Update; PubicInit
    /// subscribes it and OnUIDestroy unsubscribes it.
    /// </summary>
    void UpdateController()
    {
        CatCtonroller?.Update(Time.deltaTime);
        DropItemsController?.Update(Time.deltaTime);
    }

    #region 废弃代码
    /// <summary>
    /// These members are kept only so that any call to them fails to compile; the attributes name
    /// the controller method to use instead.
    /// </summary>
    [Obsolete("Use BuildingItemCatsController.SetCatIndex", true)]
    void SetCatIndex(CatBase cat)
    {
        
    }

    [Obsolete("Use DropItemsController.DropFish", true)]
    public void DropFish(Vector3 startPos, Vector3 endPos)
    {
        
    }

    [Obsolete("Use DropItemsController.CollectAllFish", true)]
    public void CollectAllFish()
    {
        
    }

    [Obsolete("Use DropItemsController.RemoveFishAtPos", true)]
    public void RemoveFish(FishItem fishItem)
    {
        
    }
    #endregion

    /// <summary>
    /// Tries to start a build to toLevel and returns true only after the population has been spent.
    /// Checks run in this order: maximum level; the limit on builds running at the same time (shows
    /// a hint); price (opens the ad offer window); a build already running for this key.
    /// </summary>
    public bool CreateBuildingByPopu(string key, int toLevel)
    {
        if (BuildingInfoManager.Instance.IsBuildingMaxLevel(key))
            return false;

        BigNumber price = BuildingInfoManager.Instance.GetBuildingPrice(key, toLevel);

        if (BuildingInfoManager.Instance.GetNowBuildingNum() >= BuildingInfoManager.MaxBuildNumSameTime)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/NoJudgeBuildEra"));
            return false;
        }

        if (!(price <= PlayerInfoManager.Instance.PlayerInfo.population))
        {
            Singleton<NotEnoughADWindowController>.Instance.OpenWindow_Get5MinReward(price, ADTagEnum.Get5MinutesReward, "AD_NotEnough");
            return false;
        }

        if (BuildingInfoManager.Instance.IsBuilding(key))
        {
            return false;
        }

        PlayerInfoManager.Instance.ChangePopulation(-price);

        // A locked slot is unlocked at once, with no timer, and the production speed is
        // recalculated. A built slot starts a timed build instead, after collecting its dropped
        // fish and removing its cats.
        if (!isUnlock)
        {
            BuildingInfoManager.Instance.UnlockBuilding(key);
            UpdateScreen(true);
            PlayerInfoManager.Instance.ReCalculateAddSpeed();
        }
        else
        {
            Debug.Log("开始升级建造建筑");
            StartBuilding();
            DropItemsController.CollectAllFish();
            CatCtonroller.ClearCats();
            BuildingInfoManager.Instance.CreatBuilding(key, toLevel);
        }

        return true;
    }

    /// <summary>
    /// Pads the manager's index to two digits for analytics: 7 becomes "07", while 12 stays "12".
    /// </summary>
    private string GetBuildingIndex(string key)
    {
        int index = BuildingInfoManager.Instance.GetBuildingIndex(key);
        string indexStr = index.ToString();
        if (index < 10)
        {
            indexStr = "0" + index;
        }

        return indexStr;
    }

    /// <summary>
    /// 播放天空等级最大时，完成建筑时，播放烟花
    /// </summary>
    void PlayLevelMaxBuildingCompleteEffect()
    {
        var parent = skyItem == null ? gameObject : skyItem.gameObject;

        var effect = GameObjectManager.CreateGameObjectByPool("Effect_UI_Fireworks", parent);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one * 228f;
        Timer.DelayCallBack(5f, o => { GameObjectManager.DestroyGameObjectByPool(effect); });
    }

    /// <summary>
    /// Build button and lock cover handler. The target level is the current level + 1, and
    /// UpdateGray(true) runs at the end so the button state updates without waiting for the
    /// 0.5-second throttle.
    /// </summary>
    void Btn_Build(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        bool wasUnlock = isUnlock;
        if (CreateBuildingByPopu(buildingInfo.Key, BuildingInfoManager.Instance.GetBuidingLevel(buildingInfo.Key) + 1))
        {
            string efxKey = "EFX_Cat_ArchitectureUP";
            // An item that was unlocked before the call was upgraded. Otherwise this was the first
            // unlock, which plays the model effect and grants 30 fast-create time.
            if (wasUnlock)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("key", buildingInfo.Key);
                dict.Add("Level", buildingInfo.Num.ToString());
                dict.Add("index", GetBuildingIndex(buildingInfo.Key));
                SDKManager.Log("Game_StartingBuilding_LevelUp", dict);
                AudioPlayManager.PlaySFX2D("SFX_LevelUp");
                // Pooled effect parented to the slot, scaled 228 times and returned to the pool
                // after 5 seconds.
                GameObject effect = GameObjectManager.CreateGameObjectByPool(efxKey, gameObject);
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localScale = Vector3.one * 228;
                Timer.DelayCallBack(5, o =>
                {
                    GameObjectManager.DestroyGameObjectByPool(effect);
                });
            }
            else
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("key", buildingInfo.Key);
                dict.Add("Num", buildingInfo.Num.ToString());
                dict.Add("index", GetBuildingIndex(buildingInfo.Key));
                SDKManager.Log("Game_Building_Unlock", dict);
                AudioPlayManager.PlaySFX2D("SFX_UnlockEffect");
                efxKey = "EFX_Cat_ArchitectureUnlock";
                // Renders the unlock model into a render texture shown through Raw_EFX.
                UIModelShowTool.UIModelShowData efx = UIModelShowTool.CreateModelData(efxKey, null, true, 2.9f);
                RawImage rawImg = buildInfoItem.GetRawImage("Raw_EFX");
                // Setting the texture on the default UI material would change every graphic that
                // shares it, so only a custom material receives the render texture.
                if (rawImg.material.name != "Default UI Material")
                {
                    rawImg.material.SetTexture("_MainTex", efx.renderTexture);
                }
                else
                {
                    Debug.LogError("请使用自定义材质，不要让默认UI材质被复制");
                }

                buildInfoItem.SetActive("Raw_EFX", true);

                // After 5 seconds the model show is disposed. The panel is checked first because
                // the slot may have been destroyed in the meantime.
                Timer.DelayCallBack(5, o =>
                {
                    UIModelShowTool.DisposeModelShow(efx);
                    if (buildInfoItem)
                    {
                        buildInfoItem.SetActive("Raw_EFX", false);
                    }
                });

                isUnlock = true;
                UpdateBuildingLine();

                //首次解锁真中添加猫咪快速创建时间
                CatPeopleManager.Instance.AddFastCreateTime(30);
            }
        }

        UpdateGray(true);
    }

    void Btn_Dec(InputUIOnClickEvent inputEvent)
    {
        ShowDec(!showDec);
    }

    void OnButton_RewardDiamod(InputUIOnClickEvent inputEvent)
    {
        // Grants one diamond for reading the description and marks the flag, so InitItem hides the
        // reward button from then on.
        EffectAddManager.AddEffect(EffectEnum.GiveDiamond, "1", "BuildingReadDescription");
        buildingInfo.IsRewardByReadDescription = true;
        buildInfoItem.SetActive("Button_RewardDiamod", false);
        SetBtn_InfoShowState();
    }

    void Btn_Hide(InputUIOnClickEvent inputEvent)
    {
        ChangeHide();
    }

    void AddEvent()
    {
        GlobalEvent.RemoveTypeEvent<BuildingTimeChangeEvent>(OnBuildingTimeChange);
        GlobalEvent.AddTypeEvent<BuildingTimeChangeEvent>(OnBuildingTimeChange);
    }

    void RemoveEvent()
    {
        GlobalEvent.RemoveTypeEvent<BuildingTimeChangeEvent>(OnBuildingTimeChange);
    }

    /// <summary>
    /// 猫搬家等修改建筑时间的方法
    /// </summary>
    /// <param name="e"></param>
    /// <param name="args"></param>
    void OnBuildingTimeChange(BuildingTimeChangeEvent e, object[] args)
    {
        UpdateShow();
    }

    /// <summary>
    /// Single place that keeps showDec and the Img_Dec panel in step.
    /// </summary>
    void ShowDec(bool l_show)
    {
        showDec = l_show;
        buildInfoItem.SetActive("Img_Dec", showDec);
    }

    /// <summary>
    /// While the mouse button is held and the description is open, a press outside Img_Dec closes
    /// it.
    /// </summary>
    void UpdateBuildingDec()
    {
        if (Input.GetMouseButton(0) && showDec)
        {
            if (!UGUITool.IsClickGameObject(buildInfoItem.GetGameObject("Img_Dec")))
            {
                ShowDec(false);
            }
        }
    }

    #region 流星相关

    /// <summary>
    /// Int Random.Range(50, 100) gives 50 to 99, so the speed is about 0.33 to 0.66. After that
    /// many seconds, state 0 plays from a random point, so the slots do not animate in step.
    /// </summary>
    void PlayScene()
    {
        float time = UnityEngine.Random.Range(50, 100) / 150.0f;
        Animator ani = GetComponent<Animator>();
        ani.speed = time;
        ani.StopPlayback();
        Timer.DelayCallBack(time, o =>
        {
            ani.Play(0, 0, UnityEngine.Random.Range(0, 1.0f));
        });
    }

    /// <summary>
    /// Rebuilds the candidate floating items for each depth and restarts their timers. Unbuilt
    /// slots are skipped, and so are repeat calls for the same key unless nowRefresh is set (an era
    /// unlock sets it). Keys are cleared first, so InitFlotageTimer rolls a new pick at every depth
    /// that has candidates.
    /// </summary>
    void InitFlotage(bool nowRefresh = false)
    {
        if (buildingInfo.Num <= 0)
        {
            return;
        }

        if (lastBuildingKey == buildingInfo.Key && !nowRefresh)
        {
            return;
        }

        flotageKey_Sky = null;
        flotageKey_Middle = null;
        flotageKey_Close = null;

        flotageList_Sky.Clear();
        flotageList_Middle.Clear();
        flotageList_Close.Clear();

        List<FlotageDataGenerate> typeList = DataGenerateManager<FlotageDataGenerate>.GetAllDataList();
        for (int i = 0; i < typeList.Count; i++)
        {
            // The random wait only filters: a type whose roll is zero or below is left out this
            // time, so a type with both frequencies at zero is never listed. The real countdown is
            // rolled in ReRandomFlotage.
            float wait = UnityEngine.Random.Range(typeList[i].m_MinFrequency * 60, typeList[i].m_MaxFrequency * 60);
            if (wait > 0 && CanShowFlortageByTime(typeList[i].m_ShowTime) &&
               CanCreatInRea(typeList[i].m_key) && typeList[i].m_PlanetNumber <= PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum)
            {
                switch (typeList[i].m_Position)
                {
                    case FlotagePosEnum.Sky:
                        flotageList_Sky.Add(typeList[i].m_key);
                        break;
                    case FlotagePosEnum.Middle:
                        flotageList_Middle.Add(typeList[i].m_key);
                        break;
                    case FlotagePosEnum.Close:
                        flotageList_Close.Add(typeList[i].m_key);
                        break;
                }
            }
        }

        if (ApplicationManager.AppMode == AppMode.Release)
        {
            debugTimeScale = 1;
        }
        GlobalEvent.RemoveTypeEvent<FlogateTestEvent>(OnFlogateTestEvent);
        GlobalEvent.AddTypeEvent<FlogateTestEvent>(OnFlogateTestEvent);

        InitFlotageTimer();
    }

    /// <summary>
    /// Checks whether the current era lies within the item's first-to-last era range, both ends
    /// included. Era.None means no limit on that side: index 0 for the start and 100 for the end.
    /// </summary>
    private bool CanCreatInRea(string key)
    {
        FlotageDataGenerate flotage = DataGenerateManager<FlotageDataGenerate>.GetData(key);

        int startIndex = 0;
        if (flotage.m_FirstEra != Era.None)
        {
            startIndex = DataGenerateManager<EraDataGenerate>.GetData(flotage.m_FirstEra.ToString()).m_Index;
        }

        int lastIndex = 100;
        if (flotage.m_LastEra != Era.None)
        {
            lastIndex = DataGenerateManager<EraDataGenerate>.GetData(flotage.m_LastEra.ToString()).m_Index;
        }

        int nowIndex = DataGenerateManager<EraDataGenerate>.GetData(EraManager.Instance.NowEra.ToString()).m_Index;
        if (nowIndex < startIndex || nowIndex > lastIndex)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    ///     开始计时
    /// </summary>
    void InitFlotageTimer()
    {
        if (string.IsNullOrEmpty(flotageKey_Sky) || lastBuildingKey != buildingInfo.Key)
        {
            if (flotageList_Sky.Count > 0)
            {
                ReRandomFlotage(FlotagePosEnum.Sky);
            }
        }

        if (string.IsNullOrEmpty(flotageKey_Middle) || lastBuildingKey != buildingInfo.Key)
        {
            if (flotageList_Middle.Count > 0)
            {
                ReRandomFlotage(FlotagePosEnum.Middle);
            }
        }

        if (string.IsNullOrEmpty(flotageKey_Close) || lastBuildingKey != buildingInfo.Key)
        {
            if (flotageList_Close.Count > 0)
            {
                ReRandomFlotage(FlotagePosEnum.Close);
            }
        }

        lastBuildingKey = buildingInfo.Key;
    }

    /// <summary>
    /// Each depth counts down only while its timer is above zero. When it reaches zero, one item is
    /// spawned. If spawning fails, a new key and timer are rolled at once; if it succeeds, the
    /// timer stays stopped until CloseFlotage rolls again.
    /// </summary>
    void UpdateFlotage()
    {
        if (flotageTimer_Sky > 0)
        {
            flotageTimer_Sky -= Time.deltaTime * debugTimeScale;
            if (flotageTimer_Sky <= 0)
            {
                FlotageItem flotageItem = CreatFlotage(flotageKey_Sky, FlotagePosEnum.Sky);
                if (flotageItem == null)
                {
                    ReRandomFlotage(FlotagePosEnum.Sky);
                }
            }
        }

        if (flotageTimer_Middle > 0)
        {
            flotageTimer_Middle -= Time.deltaTime * debugTimeScale;
            if (flotageTimer_Middle <= 0)
            {
                FlotageItem flotageItem = CreatFlotage(flotageKey_Middle, FlotagePosEnum.Middle);
                if (flotageItem == null)
                {
                    ReRandomFlotage(FlotagePosEnum.Middle);
                }
            }
        }

        if (flotageTimer_Close > 0)
        {
            flotageTimer_Close -= Time.deltaTime * debugTimeScale;
            if (flotageTimer_Close <= 0)
            {
                FlotageItem flotageItem = CreatFlotage(flotageKey_Close, FlotagePosEnum.Close);
                if (flotageItem == null)
                {
                    ReRandomFlotage(FlotagePosEnum.Close);
                }
            }
        }
    }

    /// <summary>
    /// 创建一个飘浮物
    /// </summary>
    public FlotageItem CreatFlotage(string key, FlotagePosEnum flotagePosEnum)
    {
        if (buildingInfo == null || BuildingInfoManager.Instance.IsBuilding(buildingInfo.Key))
        {
            return null;
        }

        if (!isUnlock || string.IsNullOrEmpty(key) || !CanCreatInRea(key))
        {
            return null;
        }

        Transform root = null;
        switch (flotagePosEnum)
        {
            case FlotagePosEnum.Sky:
                root = skyItem.GetRectTransform("FlotageRoot_Sky");
                break;
            case FlotagePosEnum.Middle:
                root = GetRectTransform("FlotageRoot_Middle");
                break;
            case FlotagePosEnum.Close:
                root = GetRectTransform("FlotageRoot_Close");
                break;
        }

        string prefabsName = "FlotageItem_" + key;
        if (ResourceManager.GetResourceIsExist(prefabsName)) {
            var parent = root.gameObject;
            FlotageItem flotageItem = CreateItem(prefabsName, parent).GetComponent<FlotageItem>();
            flotageItem.InitItem(key, this);
            if (flotagePosEnum == FlotagePosEnum.Sky)
            {
                // Sky items go first among the sky root's children, so they draw behind the other
                // children there.
                flotageItem.transform.SetSiblingIndex(0);
            }

            return flotageItem;
        }

        return null;
    }

    /// <summary>
    /// Rolls the next timer for this depth first, then fades the item out over 0.5 seconds and
    /// destroys it at 0.6 seconds, after the fade ends.
    /// </summary>
    public void CloseFlotage(FlotageItem flotageItem)
    {
        ReRandomFlotage(flotageItem.flotageData.m_Position);
        AnimSystem.UguiAlpha(flotageItem.gameObject, null, 0f, 0.5f, 0f, InterpType.Default, true, false,
            RepeatType.Once, -1, o => { }, null);

        Timer.DelayCallBack(0.6f, o => { AnimSystem.StopAnim(flotageItem.gameObject, false); DestroyItem(flotageItem); });
    }

    /// <summary>
    /// Picks a random key from the depth's list and sets its timer to a random value between the
    /// minimum and maximum frequency, reduced by the skill bonus. For 10 to 20 with a bonus of 0.2,
    /// the timer falls between 8 and 16. An empty list leaves the key and the timer unchanged.
    /// </summary>
    void ReRandomFlotage(FlotagePosEnum flotagePosEnum)
    {
        switch (flotagePosEnum)
        {
            case FlotagePosEnum.Sky:
                if (flotageList_Sky.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, flotageList_Sky.Count);
                    flotageKey_Sky = flotageList_Sky[index];
                    FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Sky);
                    flotageTimer_Sky = UnityEngine.Random.Range(flotageData.m_MinFrequency, flotageData.m_MaxFrequency) *
                                       (1 - SkillManager.Instance.flotageComeEasy);
                }

                break;
            case FlotagePosEnum.Middle:
                if (flotageList_Middle.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, flotageList_Middle.Count);
                    flotageKey_Middle = flotageList_Middle[index];
                    FlotageDataGenerate flotageData =
                        DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Middle);
                    flotageTimer_Middle = UnityEngine.Random.Range(flotageData.m_MinFrequency, flotageData.m_MaxFrequency) *
                                          (1 - SkillManager.Instance.flotageComeEasy);
                }

                break;
            case FlotagePosEnum.Close:
                if (flotageList_Close.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, flotageList_Close.Count);
                    flotageKey_Close = flotageList_Close[index];
                    FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Close);
                    flotageTimer_Close = UnityEngine.Random.Range(flotageData.m_MinFrequency, flotageData.m_MaxFrequency) *
                                         (1 - SkillManager.Instance.flotageComeEasy);
                }

                break;
        }
    }

    /// <summary>
    /// Decides from the current hour whether an item with this time rule may appear: hour 6 counts
    /// as night, hour 7 as day, and hour 18 as night. Values of the enum not covered here are
    /// allowed.
    /// </summary>
    public static bool CanShowFlortageByTime(ShowTimeEnum showTimeEnum)
    {
        int hour = TimeManager.Instance.GetTodayHour();

        switch (showTimeEnum)
        {
            case ShowTimeEnum.NotLimit:
                return true;
            case ShowTimeEnum.OnlyDay:
                return (hour > c_amStart && hour < c_pmStart);
            case ShowTimeEnum.OnlyNight:
                return (hour <= c_amStart) || (hour >= c_pmStart);
        }

        return true;
    }

    /// <summary>
    /// Test hook: replaces the previous test item with one spawned at once from the event's key,
    /// skipping the timers. Unknown keys only remove the old item, and CreatFlotage's other checks
    /// still apply.
    /// </summary>
    void OnFlogateTestEvent(FlogateTestEvent e, object[] args)
    {
        if (flotageItemTest != null)
        {
            DestroyItem(flotageItemTest);
        }

        flotageItemTest = null;



        string key = e.key;
        if (!DataGenerateManager<FlotageDataGenerate>.GetExistKey(key))
        {
            return;
        }

        FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(key);
        flotageItemTest = CreatFlotage(flotageData.m_key, flotageData.m_Position);
    }

    /// <summary>
    /// Shortens each depth's countdown by its maximum frequency times cdChange, with a floor of 1.
    /// For a maximum of 20 and a cdChange of 0.5, a timer of 12 becomes 2 and a timer of 8 becomes
    /// 1. A timer that had already stopped is also set to 1, which starts it again.
    /// </summary>
    void OnFlotageCDChange(FlotageCDChangeEvent e, object[] args)
    {
        if (!string.IsNullOrEmpty(flotageKey_Sky))
        {
            FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Sky);
            flotageTimer_Sky -= flotageData.m_MaxFrequency * e.cdChange;
            if (flotageTimer_Sky <= 1)
            {
                flotageTimer_Sky = 1;
            }
        }

        if (!string.IsNullOrEmpty(flotageKey_Middle))
        {
            FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Middle);
            flotageTimer_Middle -= flotageData.m_MaxFrequency * e.cdChange;
            if (flotageTimer_Middle <= 1)
            {
                flotageTimer_Middle = 1;
            }
        }

        if (!string.IsNullOrEmpty(flotageKey_Close))
        {
            FlotageDataGenerate flotageData = DataGenerateManager<FlotageDataGenerate>.GetData(flotageKey_Close);
            flotageTimer_Close -= flotageData.m_MaxFrequency * e.cdChange;
            if (flotageTimer_Close <= 1)
            {
                flotageTimer_Close = 1;
            }
        }
    }

    #endregion

    /// <summary>
    /// Tracks whether the info panel is slid to its hidden position or its shown one.
    /// </summary>
    bool isHideBuildingInfo = false;

    readonly Vector3 v3_hidePos = new Vector3(-138.47f, -124f, 0);
    readonly Vector3 v3_showPos = new Vector3(212.8f, -124f, 0);

    /// <summary>
    /// Moves the panel at once, without animation; used during setup.
    /// </summary>
    void InitHide(bool hide)
    {
        if (hide)
        {
            buildInfoItem.GetRectTransform("InfoBg").anchoredPosition = v3_hidePos;
        }
        else
        {
            buildInfoItem.GetRectTransform("InfoBg").anchoredPosition = v3_showPos;
        }

        isHideBuildingInfo = hide;
    }

    /// <summary>
    /// Stops any running move on the panel before starting a new one, so quick repeated taps do not
    /// pile up tweens.
    /// </summary>
    void ChangeHide()
    {
        isHideBuildingInfo = !isHideBuildingInfo;
        AnimSystem.StopAnim(buildInfoItem.GetGameObject("InfoBg"), false);
        AnimSystem.UguiMove(buildInfoItem.GetGameObject("InfoBg"), null, isHideBuildingInfo ? v3_hidePos : v3_showPos, 0.3f, 0f, InterpType.OutBack);
    }

    #region 天空

    /// <summary>
    /// 更新天空预制体
    /// </summary>
    private void UpdateSkyPerfab()
    {
        if (skyItem == null)
        {
            skyItem = (SkyItem)CreateItem("SkyItem", gameObject);
            skyItem.transform.GetComponent<RectTransform>().SetAsFirstSibling();
        }

        skyItem.InitItem(buildingInfo.Data.m_Era, UIManager.GetUI<BuildingWindow>());
    }

    public SkyItem skyItem;

    private void ClearSky()
    {
        if (skyItem != null)
            DestroyItem(skyItem);
        skyItem = null;
    }

    /// <summary>
    /// True only for an unbuilt slot whose level-1 price the player can pay and whose era has been
    /// reached.
    /// </summary>
    public bool CanUnlock()
    {
        if (buildingInfo.Num <= 0 && !(
                BuildingInfoManager.Instance.GetBuildingPrice(buildingInfo.Key, 1) > PlayerInfoManager.Instance.PlayerInfo.population ||
                !BuildingInfoManager.Instance.JudgeBuildEra(buildingInfo.Key)))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Queues a transform to be ordered this frame. The list is emptied after each sort, so a
    /// caller must queue its item again every frame it wants it sorted.
    /// </summary>
    public void AddSortThisFrame(Transform sortItem)
    {
        m_SortItemList.Add(sortItem);
    }

    /// <summary>
    /// Orders the queued transforms by ascending scale.y and gives them sibling indices 0 to n-1,
    /// so larger-scaled items draw on top. Destroyed transforms are removed before sorting.
    /// </summary>
    void UpdateSortByDic()
    {
        if (m_SortItemList.Count > 0)
        {
            var orderedSortItemList = m_SortItemList.Where(x => x != null).OrderBy(x => x.transform.localScale.y).ToList();

            int length = orderedSortItemList.Count;
            for (int i = 0; i < length; i++)
            {
                orderedSortItemList[i].SetSiblingIndex(i);
            }
            m_SortItemList.Clear();
        }
    }
}
