/*
 * Drives the scrolling building list, skill buttons and cat-creation controls of a pooled window.
 * OnInit subscribes to unlock, build-complete and skill events once, and OnOpen or OnShow rebuilds
 * the list from PlayerInfoManager's building infos. UpdateBuildingItem lays out the last five
 * buildings with era separator lines, then UpdateLockedBuild adds a placeholder item for the next
 * building. When that building unlocks, the placeholder moves into buildingItems and the list is
 * rebuilt. Skill items, the shared skill effect and a click counter that spawns cats on random
 * idle buildings share the window's per-frame Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[PoolMember(true)]
public class BuildingWindow : UIWindowBase
{
    /// <summary>
    /// Items for buildings the player owns, one per building key; the locked placeholder is kept
    /// out of this list until its building unlocks.
    /// </summary>
    public List<BuildingItem> buildingItems = new List<BuildingItem>();

    /// <summary>
    /// Placeholder item for the next building, created by UpdateLockedBuild and handed over to
    /// buildingItems by OnUnlockBuildingEvent.
    /// </summary>
    private BuildingItem m_LockedBuildingItem = null;

    private List<BuildDataGenerate> m_BuildDataGenerates = new List<BuildDataGenerate>();
    private List<EraLineItem> m_EraLineItems = new List<EraLineItem>();

    private PlayerInfo m_PlayerInfo = null;
    /// <summary>
    /// Build-time multipliers cycled by Btn_BuildTime; the chosen value is saved to the settings
    /// and shown as "X" plus the value.
    /// </summary>
    private int[] m_BuildingTimes = new int[] { 1, 10, 50, 100, 1000 };
    private GameObject m_AccelerationButtonEffect;
    private GameObject m_AccelerationBackgroundEffect;
    private Coffee.UIExtensions.UIParticle m_AccelerateComopleteEffect;

    /// <summary>
    /// One sky model per era, created on first request by GetSkyByEra and disposed together by
    /// ClearSky.
    /// </summary>
    private Dictionary<Era, UIModelShowTool.UIModelShowData> m_AllSkyPFB = new Dictionary<Era, UIModelShowTool.UIModelShowData>();

    public override void OnInit()
    {

        EraManager.OnUnlockEra += OnUnlockEra;
        BuildingInfoManager.Instance.OnUnlockBuildingEvent += OnUnlockBuildingEvent;
        BuildingInfoManager.Instance.OnBuildComplete += OnBuildComplete;
        AddButtonListener();
        // Restores the saved multiplier; a saved value missing from m_BuildingTimes falls back to
        // the first entry.
        ChangeBuildingTime(SettingInfoManager.Instance.SettingInfo.BuildTime);
        InitFlogate();
        InitSkill();
    }

    public override void OnOpen()
    {
        InitAllBuilding();
        UpdateSkill();
        // These lookups run only in OnOpen, so Update checks them for null until the window has
        // opened once.
        m_AccelerationButtonEffect = GetGameObject("Effect_Acceleration_button");
        m_AccelerationBackgroundEffect = GetGameObject("Effect_Acceleration_button_Background");
        m_AccelerateComopleteEffect = GetGameObject("Effect_UI_Accelerate_full").GetComponent<Coffee.UIExtensions.UIParticle>();
    }

    /// <summary>
    /// Removes the handlers that OnInit added. The window is pooled, so a closed window is opened
    /// again without OnInit; its handlers stay until it is destroyed.
    /// </summary>
    protected override void OnUIDestroy()
    {
        ReleaseSkill();
        ClearSky();
        EraManager.OnUnlockEra -= OnUnlockEra;
        BuildingInfoManager.Instance.OnUnlockBuildingEvent -= OnUnlockBuildingEvent;
        BuildingInfoManager.Instance.OnBuildComplete -= OnBuildComplete;
    }

    private void Update()
    {
        // Setting world euler angles each frame cancels any rotation the button inherits from its
        // parents.
        GetGameObject("Btn_SkillShow").transform.eulerAngles = Vector3.zero;
        SkillUpdate();
        if (null != m_AccelerationButtonEffect && null != m_AccelerationBackgroundEffect)
        {
            // Both acceleration effects stay visible only while a breakout count is pending.
            bool _breakOutState = CatPeopleManager.Instance.BreakOutCount > 0;
            m_AccelerationButtonEffect.SetActive(_breakOutState);
            m_AccelerationBackgroundEffect.SetActive(_breakOutState);
        }
        UpdateWeakGuide();
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Slides the root up from 1200 units below into place over 0.4 seconds; the base
        // animation, and with it the callbacks, runs only after the slide ends.
        AnimSystem.UguiMove(m_uiRoot, new Vector3()
        {
            x = 0,
            y = -1200,
            z = 0
        }, Vector3.zero, 0.4f, 0, InterpType.OutCubic, false, RepeatType.Once, -1,
        (args) =>
        {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Mirror of EnterAnim: slides down out of view and runs the base exit animation once the
        // move completes.
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3()
        {
            x = 0,
            y = -1200,
            z = 0
        }, 0.4f, 0, InterpType.InBack, false, RepeatType.Once, -1,
        (args) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }
    public override void OnShow()
    {
        // A reshown pooled window slides in again and rebuilds its building list through OnOpen
        // only when the slide has finished.
        AnimSystem.UguiMove(m_uiRoot, new Vector3()
        {
            x = 0,
            y = -1200,
            z = 0
        }, Vector3.zero, 0.6f, 0, InterpType.OutCubic, false, RepeatType.Once, -1,
        (args) =>
        {
            OnOpen();
        });
        UpdateSkill();
    }
    public override void OnHide()
    {
        // A normalized position of 1 puts the scroll view back at its top for the next showing.
        GetGameObject("Scroll View").GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 添加按钮事件
    /// </summary>
    private void AddButtonListener()
    {
        AddOnClickListener("Button_Close", Button_Close);
        AddOnClickListener("Btn_BuildTime", Btn_BuildTime);
        AddOnClickListener("Btn_SkillShow", Btn_SkillShow);
        AddOnClickListener("Button_CreateCat", Btn_CreateCat);
        AddOnClickListener("Button_CreateCatAD", Btn_CreateCatAD);
    }

    private void OnBuildComplete(BuildingInfo info)
    {
        UpdateOneBuildingItem(info.Key);
    }

    private void OnUnlockBuildingEvent(BuildingInfo info)
    {
        // The placeholder already shows the unlocked building's slot, so it becomes that
        // building's item instead of creating a new one.
        m_LockedBuildingItem.InitItem(info);
        buildingItems.Add(m_LockedBuildingItem);
        m_LockedBuildingItem = null;
        // The rebuild waits 0.1 seconds and asks for the scroll animation so the newly placed
        // placeholder slides into view.
        Timer.DelayCallBack(0.1f, (ss) =>
        {
            UpdateBuildingItem(whenCreateLockPlayAnim: true);
        });
    }

    private void OnUnlockEra(Era t)
    {
        UpdateBuildingItem();
    }
    private void Btn_BuildTime(InputUIOnClickEvent inputEvent)
    {
        ChangeBuildingTime();
    }

    private void Button_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }
    private void Btn_SkillShow(InputUIOnClickEvent inputEvent)
    {
        UpdateSkillBtns(!m_ShowSkill, true);
    }
    /// <summary>
    /// Leaves the list untouched when no player data or building infos exist yet.
    /// </summary>
    private void InitAllBuilding()
    {
        m_PlayerInfo = PlayerInfoManager.Instance.PlayerInfo;
        if (m_PlayerInfo == null || m_PlayerInfo.buildingInfos == null)
        {
            Debug.LogWarning("playerInfo" + m_PlayerInfo);
            return;
        }
        m_BuildDataGenerates = DataGenerateManager<BuildDataGenerate>.GetAllDataList();
        UpdateBuildingItem();
    }
    public void ClearAllItems()
    {
        if (buildingItems != null)
        {
            for (int i = 0; i < buildingItems.Count; i++)
            {
                buildingItems[i].OnDestroyItem();
                DestroyItem(buildingItems[i]);
            }
            buildingItems.Clear();
        }
        if (m_LockedBuildingItem != null)
        {
            DestroyItem(m_LockedBuildingItem);
            m_LockedBuildingItem = null;
        }
    }

    private void ClearEraLineItems()
    {
        if (m_EraLineItems != null)
        {
            for (int i = 0; i < m_EraLineItems.Count; i++)
            {
                DestroyItem(m_EraLineItems[i]);
            }
            m_EraLineItems.Clear();
        }
    }
    private EraLineItem CreateEraLine(string key)
    {
        Debug.Log("创建时代分割线");
        // Each line is put at sibling index 0, so it sits above everything created before it.
        EraLineItem eraLineItem = CreateItem("EraLineItem", "Content") as EraLineItem;
        EraDataGenerate eraData = DataGenerateManager<EraDataGenerate>.GetData(key);
        // The line is drawn as locked when the current era has not reached this era.
        bool eraIsLock = EraManager.Instance.NowEraIsReach(eraData.m_key) == EraComPare.Less;
        eraLineItem.InitItem(eraData, eraIsLock);
        m_EraLineItems.Add(eraLineItem);
        eraLineItem.transform.SetSiblingIndex(0);
        return eraLineItem;
    }

    /// <summary>
    /// Reuses the item with the same key, reactivating it because UpdateBuildingItem hides all
    /// items first; otherwise creates and registers a new one. Either way it moves to the top of
    /// the content.
    /// </summary>
    private BuildingItem GetOrCreateBuildingItem(BuildingInfo info)
    {
        for (int i = 0; i < buildingItems.Count; i++)
        {
            if (buildingItems[i].buildingInfo.Key == info.Key)
            {
                buildingItems[i].gameObject.SetActive(true);
                buildingItems[i].UpdateShow();
                buildingItems[i].transform.SetSiblingIndex(0);
                return buildingItems[i];
            }
        }
        BuildingItem buildingItem = CreateItem("BuildingItem", "Content") as BuildingItem;
        buildingItems.Add(buildingItem);
        buildingItem.InitItem(info);
        buildingItem.transform.SetSiblingIndex(0);
        return buildingItem;
    }

    private void UpdateOneBuildingItem(string key, bool isUnlock = false)
    {
        for (int i = 0; i < buildingItems.Count; i++)
        {
            if (buildingItems[i].buildingInfo.Key == key)
            {
                buildingItems[i].UpdateShow();
            }
        }
    }

    private void HideAllBuildItem()
    {
        for (int i = 0; i < buildingItems.Count; i++)
        {
            buildingItems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sky models are cached per era, so a second call for the same era returns the same data
    /// without creating a model.
    /// </summary>
    public UIModelShowTool.UIModelShowData GetSkyByEra(Era l_era)
    {
        if (m_AllSkyPFB.ContainsKey(l_era))
        {
            return m_AllSkyPFB[l_era];
        }
        UIModelShowTool.UIModelShowData sky = UIModelShowTool.CreateModelData("PFB_Sky", null, true, 0.36f);
        sky.model.GetComponent<SkyCompoment>().SetEra(l_era);
        m_AllSkyPFB.Add(l_era, sky);
        return sky;
    }

    public void ClearSky()
    {
        foreach (var item in m_AllSkyPFB)
        {
            UIModelShowTool.DisposeModelShow(item.Value);
        }
        m_AllSkyPFB.Clear();
        Debug.Log("清空天空");
    }

    private int m_Inedx_BuildingTime = 0;
    /// <summary>
    /// With no argument the index steps forward and wraps, e.g. from 1000 at index 4 back to 1.
    /// With a value it selects that entry, e.g. 50 gives index 2, and an unknown value such as 7
    /// gives index 0, which is 1.
    /// </summary>
    private void ChangeBuildingTime(int index = -1)
    {
        if (index == -1)
        {
            m_Inedx_BuildingTime++;
            if (m_Inedx_BuildingTime >= m_BuildingTimes.Length)
            {
                m_Inedx_BuildingTime = 0;
            }
        }
        else
        {
            m_Inedx_BuildingTime = 0;
            for (int i = 0; i < m_BuildingTimes.Length; i++)
            {
                if (index == m_BuildingTimes[i])
                {
                    m_Inedx_BuildingTime = i;
                }
            }
        }
        SettingInfoManager.Instance.SettingInfo.BuildTime = m_BuildingTimes[m_Inedx_BuildingTime];
        // Listeners are told of the change before the label is updated from the saved setting.
        BuildingTimeChangeEvent.Dispatch();

        SetText("txt_buildTime", "X" + SettingInfoManager.Instance.SettingInfo.BuildTime);
    }

    /// <summary>
    /// Looks up the open BuildingWindow and returns its unlocked buildings that are not in the
    /// middle of building; with no window open the list is empty.
    /// </summary>
    public static List<BuildingItem> GetActiveBuildingItemList()
    {
        var res = new List<BuildingItem>();
        var ui = UIManager.GetUI<BuildingWindow>();
        if (ui)
        {
            for (int i = 0, iMax = ui.buildingItems.Count; i < iMax; i++)
            {
                string key = ui.buildingItems[i].buildingInfo.Key;
                if (BuildingInfoManager.Instance.GetIsUnlock(key) && !BuildingInfoManager.Instance.IsBuilding(key))
                {
                    res.Add(ui.buildingItems[i]);
                }
            }
        }
        return res;
    }

    //随机抽取已解锁建筑
    public static bool GetActiveRandomBuildingItem(out BuildingItem activeItem)
    {
        activeItem = null;
        var list = GetActiveBuildingItemList();
        if (list.Count > 0)
        {
            var index = RandomService.Range(0, list.Count);
            activeItem = list[index];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the last five buildings are shown: with 8 infos, indices 0 to 2 have their build
    /// progress cancelled and indices 3 to 7 are laid out. Because every item and era line is
    /// inserted at the top, the newest building appears first, with each era line below the first
    /// building of its era.
    /// </summary>
    public void UpdateBuildingItem(bool whenCreateLockPlayAnim = false)
    {
        List<BuildingInfo> allBuilding = m_PlayerInfo.buildingInfos;
        ClearEraLineItems();
        HideAllBuildItem();
        int historyBuildCount = 0;
        if (allBuilding.Count - 5 > 0)
        {
            historyBuildCount = allBuilding.Count - 5;
        }
        EraDataGenerate eraDataGenerate = DataGenerateManager<EraDataGenerate>.GetAllDataList()[0];
        // With five or fewer buildings the list starts from the beginning, so the first era in the
        // era table gets its line here.
        if (historyBuildCount == 0)
        {
            CreateEraLine(eraDataGenerate.m_key);
        }
        for (int i = 0; i < historyBuildCount; i++)
        {
            BuildingInfoManager.Instance.CancelBuildingProgress(allBuilding[i]);
        }
        int shownBuildingNum = -1;
        for (int i = historyBuildCount; i < allBuilding.Count; i++)
        {
            BuildingInfo info = allBuilding[i];
            // For the first shown building after skipped ones, the comparison is with the hidden
            // building before it, so a line appears only where the era actually changes.
            if (i > 0)
            {
                if (allBuilding[i - 1].Data.m_Era != info.Data.m_Era)
                {
                    CreateEraLine(info.Data.m_Era.ToString());
                }
            }
            BuildingItem buildingItem = GetOrCreateBuildingItem(info);
            // Passes the item's distance from the newest building, e.g. 5 for the oldest of five
            // shown and 1 for the newest.
            buildingItem.InitInScreen(allBuilding.Count - i);
            ++shownBuildingNum;
            // After the newest building, a line for the next building's era is added when that era
            // differs, so it sits above the placeholder's era boundary.
            if (i == allBuilding.Count - 1)
            {
                string nextBuildingKey = BuildingInfoManager.Instance.GetNextBuilding(allBuilding[i].Key);
                if (!string.IsNullOrEmpty(nextBuildingKey))
                {
                    BuildDataGenerate nextBuildData = DataGenerateManager<BuildDataGenerate>.GetData(nextBuildingKey);
                    if (nextBuildData.m_Era != allBuilding[i].Data.m_Era)
                    {
                        CreateEraLine(nextBuildData.m_Era.ToString());
                    }
                }
            }
        }
        // With no building infos at all, the era is switched to the first era in the era table,
        // whose key must parse as an Era value.
        if (shownBuildingNum == -1)
        {
            ++shownBuildingNum;
            Era era = (Era)Enum.Parse(typeof(Era), eraDataGenerate.m_key);
            EraManager.Instance.ChangeEra(era);
        }
        UpdateLockedBuild(whenCreateLockPlayAnim);
    }

    /// <summary>
    /// Picks the next building key: the first build entry when there are no items, otherwise the
    /// key after the last entry in buildingItems. The placeholder is removed when there is no next
    /// key or its era is not reached yet, and rebuilt when the key changed.
    /// </summary>
    private void UpdateLockedBuild(bool whenCreateLockPlayAnim = false)
    {
        string key = null;
        var scrollContentRt = GetGameObject("Content").GetComponent<RectTransform>();

        if (buildingItems.Count == 0)
        {
            key = m_BuildDataGenerates[0].m_key;
        }
        else
        {
            string buildingKey = buildingItems[buildingItems.Count - 1].buildingInfo.Data.m_key;
            key = BuildingInfoManager.Instance.GetNextBuilding(buildingKey);
        }
        if (!string.IsNullOrEmpty(key))
        {
            BuildDataGenerate buildData = DataGenerateManager<BuildDataGenerate>.GetData(key);
            if (EraManager.Instance.NowEraIsReach(buildData.m_Era.ToString()) == EraComPare.Less)
            {
                if (m_LockedBuildingItem != null)
                {
                    DestroyItem(m_LockedBuildingItem);
                    m_LockedBuildingItem = null;
                }
                return;
            }
            else
            {
                if (m_LockedBuildingItem != null && m_LockedBuildingItem.buildingInfo.Key != key)
                {
                    DestroyItem(m_LockedBuildingItem);
                    m_LockedBuildingItem = null;
                }
                if (m_LockedBuildingItem == null)
                {
                    m_LockedBuildingItem = CreateItem("BuildingItem", "Content") as BuildingItem;
                }
                m_LockedBuildingItem.gameObject.SetActive(true);
                m_LockedBuildingItem.InitItem(key);
                m_LockedBuildingItem.transform.SetSiblingIndex(0);
                // Forcing the layout now gives the content its final height before the scroll
                // position below is computed from sizeDelta.
                LayoutRebuilder.ForceRebuildLayoutImmediate(scrollContentRt);
                // With at least four items, the content is put baseHeight short of its top
                // position and, after 0.1 seconds, slides to the top over 0.2 seconds so the
                // placeholder scrolls in.
                if (whenCreateLockPlayAnim && m_LockedBuildingItem && buildingItems.Count >= 4)
                {
                    var x = scrollContentRt.anchoredPosition.x;
                    var topPos = new Vector2(x, scrollContentRt.sizeDelta.y * -1);
                    const int baseHeight = 423;
                    var topPosPrevOne = new Vector2(x, topPos.y + baseHeight);
                    scrollContentRt.anchoredPosition = topPosPrevOne;
                    Timer.DelayCallBack(0.1f, (args) =>
                    {
                        AnimSystem.UguiMove(scrollContentRt.gameObject, topPosPrevOne, topPos, 0.2f, 0, InterpType.OutCubic, false, RepeatType.Once, -1, (obj) =>
                        {
                        });
                    });
                }
                return;
            }

        }
        else
        {
            if (m_LockedBuildingItem != null)
            {
                DestroyItem(m_LockedBuildingItem);
                m_LockedBuildingItem = null;
            }
            return;
        }
    }

    /// <summary>
    /// Only buildings with a count above zero get the floating object, at the position given by the
    /// flotage data.
    /// </summary>
    public void CreateFlotageInAllBuilding(string flotagekey)
    {
        FlotageDataGenerate data = DataGenerateManager<FlotageDataGenerate>.GetData(flotagekey);
        for (int i = 0; i < buildingItems.Count; i++)
        {
            if (buildingItems[i].buildingInfo.Num > 0)
            {
                buildingItems[i].CreatFlotage(data.m_key, data.m_Position);
            }

        }
    }

    private void InitFlogate()
    {
        SetActive("btn_FlotageTest", ApplicationManager.AppMode != AppMode.Release);
        AddOnClickListener("btn_FlotageTest", Btn_FlotageTest);
        SetActive("btn_FlotageTest", false);
    }

    private void Btn_FlotageTest(InputUIOnClickEvent inputEvent)
    {
        FlogateTestEvent.Diapatch(GetInputField("InputField_flotageTest").text);
    }

    #region 技能相关
    public string nowSkillInfoKey = "";
    private void InitSkill()
    {
        // These handlers are removed in ReleaseSkill, which runs from OnUIDestroy.
        GlobalEvent.AddTypeEvent<SkillEvent>(OnSkillEvent);
        GlobalEvent.AddTypeEvent<SkillUnlockEvent>(OnSkillUnlock);
        // Passing a null key with show false starts the info panel hidden with no selected skill.
        ShowSkillInfo(null, false, false);
    }
    /// <summary>
    /// Rebuilds the skill items from the unlock state and snaps the panel into its collapsed
    /// rotation without animation.
    /// </summary>
    private void UpdateSkill()
    {
        ClearAllSkillItems();
        CreatAllSkillItems();
        UpdateSkillBtns(false, false);
    }
    private void OnSkillUnlock(SkillUnlockEvent e, params object[] args)
    {
        Debug.Log("技能解锁");
        ClearAllSkillItems();
        CreatAllSkillItems();
    }
    private void ReleaseSkill()
    {
        GameObjectManager.DestroyGameObjectByPool(m_Go_PublicSkillEFX);
        m_Go_PublicSkillEFX = null;
        m_EffectTool_Stop = null;
        ClearAllSkillItems();
        GlobalEvent.RemoveTypeEvent<SkillEvent>(OnSkillEvent);
        GlobalEvent.RemoveTypeEvent<SkillUnlockEvent>(OnSkillUnlock);
    }

    /// <summary>
    /// Skills currently playing their effect, by skill key; an empty dictionary lets
    /// UpdatePublicSkillEFX stop the shared effect.
    /// </summary>
    private Dictionary<string, SkillItem> m_SkillEFXs = new Dictionary<string, SkillItem>();
    private void OnSkillEvent(SkillEvent e, params object[] args)
    {
        string key = e.skillInfo.key;
        if (e.isPlay)
        {
            SkillItem skillItem = null;
            // When several items have the same key, the last one found is used; an event for a
            // skill with no item is ignored, including for the shared effect.
            for (int i = 0; i < m_AllSkillItems.Count; i++)
            {
                if (m_AllSkillItems[i].skillInfo.key == key)
                {
                    skillItem = m_AllSkillItems[i];
                }
            }
            if (skillItem == null)
            {
                return;
            }

            skillItem.ShowSkill(true);
            m_SkillEFXs.Add(key, skillItem);
        }
        else
        {
            if (m_SkillEFXs.ContainsKey(key))
            {
                m_SkillEFXs[key].ShowSkill(false);
                m_SkillEFXs.Remove(key);
            }
            else
            {
                Debug.Log("not found skill efx: " + key);
            }
        }
        UpdatePublicSkillEFX(e.isPlay);
    }


    private bool m_ShowSkill = true;
    /// <summary>
    /// Skill items exist only for unlocked skills whose keys end with "_1".
    /// </summary>
    private List<SkillItem> m_AllSkillItems = new List<SkillItem>();
    private void CreatAllSkillItems()
    {
        List<SkillDataGenerate> skillDatas = DataGenerateManager<SkillDataGenerate>.GetAllDataList();
        for (int i = 0; i < skillDatas.Count; i++)
        {
            if (SkillManager.Instance.SkillInfoIsUnlock(skillDatas[i].m_key) && skillDatas[i].m_key.EndsWith("_1"))
            {
                SkillItem skillItem = CreateItem("SkillItem", "SkillGrids") as SkillItem;
                m_AllSkillItems.Add(skillItem);
                skillItem.InitItem(skillDatas[i].m_key, this);
            }
        }
    }
    private void ClearAllSkillItems()
    {
        for (int i = 0; i < m_AllSkillItems.Count; i++)
        {
            DestroyItem(m_AllSkillItems[i]);
        }
        m_AllSkillItems.Clear();
        // Clearing the items also forgets which skills were playing, since those entries pointed
        // at the destroyed items.
        m_SkillEFXs.Clear();
    }

    private bool m_SkillBtnIsAnim = false;
    /// <summary>
    /// Rotation 0 shows the skill items and 90 hides them. With byAnim, a second request while a
    /// rotation runs is dropped until the completion callback clears m_SkillBtnIsAnim.
    /// </summary>
    private void UpdateSkillBtns(bool l_showSkill, bool byAnim)
    {
        // The toggle button is visible only when there is at least one skill item.
        SetActive("Btn_SkillShow", m_AllSkillItems.Count > 0);
        if (byAnim)
        {
            if (m_SkillBtnIsAnim)
            {
                return;
            }
            m_SkillBtnIsAnim = true;
            m_ShowSkill = l_showSkill;
            if (m_ShowSkill)
            {
                AnimSystem.Rotate(GetGameObject("SkillShowRoot"), null, new Vector3(0, 0, 0), 0.5f, 0f, true, InterpType.OutBack, false, RepeatType.Once, -1,
                (o) =>
                {
                    m_SkillBtnIsAnim = false;
                });
            }
            else
            {
                AnimSystem.Rotate(GetGameObject("SkillShowRoot"), null, new Vector3(0, 0, 90), 0.5f, 0f, true, InterpType.InOutBack, false, RepeatType.Once, -1,
                (o) =>
                {
                    m_SkillBtnIsAnim = false;
                });
            }
        }
        else
        {
            m_ShowSkill = l_showSkill;
            if (m_ShowSkill)
            {
                GetGameObject("SkillShowRoot").transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            else
            {
                GetGameObject("SkillShowRoot").transform.localEulerAngles = new Vector3(0, 0, 90);
            }
        }
        for (int i = 0; i < m_AllSkillItems.Count; i++)
        {
            m_AllSkillItems[i].ShowItem(m_ShowSkill, byAnim, i, m_AllSkillItems.Count);
        }
    }

    /// <summary>
    /// The "SkillNew" marker shows only while the skill panel is collapsed and at least one skill
    /// has its cooldown at or below zero.
    /// </summary>
    private void SkillUpdate()
    {
        bool hasReadySkill = false;
        if (!m_ShowSkill)
        {
            for (int i = 0; i < m_AllSkillItems.Count; i++)
            {
                if (m_AllSkillItems[i].skillInfo.cdTime <= 0)
                {
                    hasReadySkill = true;
                }
            }
        }
        SetActive("SkillNew", hasReadySkill);
    }

    private GameObject m_Go_PublicSkillEFX = null;
    private EffectTool_Stop m_EffectTool_Stop = null;
    /// <summary>
    /// One shared effect and looping sound serve every playing skill: it is created when a skill
    /// starts and none is running, and stopped only when no skill remains in m_SkillEFXs.
    /// </summary>
    public void UpdatePublicSkillEFX(bool show)
    {
        if (show)
        {
            if (m_Go_PublicSkillEFX == null || m_EffectTool_Stop == null)
            {
                // a stopped effect goes back to the pool before the next one is taken
                GameObjectManager.DestroyGameObjectByPool(m_Go_PublicSkillEFX);
                m_Go_PublicSkillEFX = GameObjectManager.CreateGameObjectByPool("EFX_Skill_Normal_02");
                GameObjectTool.SetParentAndReset(m_Go_PublicSkillEFX, m_uiRoot);
                m_EffectTool_Stop = m_Go_PublicSkillEFX.GetComponent<EffectTool_Stop>();
                m_EffectTool_Stop.enabled = true;
                AudioPlayManager.PlayMusic2D("SFX_SkillLoop", 5);
            }
        }
        else
        {
            if (null != m_EffectTool_Stop && m_SkillEFXs != null)
            {
                if (m_SkillEFXs.Count < 1)
                {
                    // The stopped effect object is kept in m_Go_PublicSkillEFX and returned to the
                    // pool the next time an effect starts or in ReleaseSkill.
                    m_EffectTool_Stop.enabled = false;
                    m_EffectTool_Stop = null;
                    AudioPlayManager.StopMusic2D(5, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Acts as a toggle: asking again for the key already shown hides the info and clears
    /// nowSkillInfoKey. With isAnim true only the selected key changes and the panel is left as it
    /// is.
    /// </summary>
    public void ShowSkillInfo(string skillKey, bool show = true, bool isAnim = false)
    {
        if (skillKey == nowSkillInfoKey)
        {
            show = false;
        }
        if (show)
        {
            nowSkillInfoKey = skillKey;
        }
        else
        {
            nowSkillInfoKey = "";
        }
        if (!isAnim)
        {
            SetActive("SkillInfoBg", show);
            if (show && !string.IsNullOrEmpty(skillKey))
            {
                var content = LanguageManager.GetContentByKey(DataGenerateManager<SkillDataGenerate>.GetData(skillKey).m_Name);
                SetText("SkillInfoTxt", content);
            }
        }
    }

    private void Btn_CreateCat(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        // Every click is sampled, but progress counts only when the buffer controller allows it;
        // the weak guide hint is removed either way.
        Singleton<CatClickBufferController>.Instance.TakeClickSample();
        if (Singleton<CatClickBufferController>.Instance.IfClickEnable())
        {
            AddClickProgressTryCreateCat();
        }
        Singleton<WeakGuideController>.Instance.DestroyClick();
    }

    private void Btn_CreateCatAD(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        int _awardCount = 15;
        // During the guide the confirm button reads as free and grants the cats without an ad.
        string _confirmButtonName = GuideSyetem.Instance.IsStart ? 
            LanguageManager.GetContentByKey("UI/Public/Free") : LanguageManager.GetContentByKey("UI/Public/OK");
        CommonDialogWindow.OpenWindow(new CommonDialogData(
            LanguageManager.GetContentByKey("UI/DialogWindow/AdsGetCat", _awardCount.ToString()),
            new[]
        {
            new CommonDialogButtonData(LanguageManager.GetContentByKey("UI/Public/Cancel")),
            new CommonDialogButtonData(_confirmButtonName,false,w=>
            {
                if (GuideSyetem.Instance.IsStart)//新手指引是关闭广告
                {
                    CatPeopleManager.Instance.BreakOutCreateCat(_awardCount);
                }
                else
                {
                    // Outside the guide, the 15 cats are granted in the second callback given to
                    // the ad call.
                    ADManager.WatchAdsByTemplate(ADTagEnum.BreakCreateCat,"AD_BreakCreateCat ",()=>{},()=>
                    {
                        CatPeopleManager.Instance.BreakOutCreateCat(_awardCount);
                    });
                }
        })
        }, ""));
    }

    #region BreakOutCreateCat

    /// <summary>
    /// Spawns a cat on one randomly chosen unlocked building that is not being built; nothing
    /// happens if there is none.
    /// </summary>
    public void RandomCreateCat()
    {
        BuildingItem _buildingItem;
        if (GetActiveRandomBuildingItem(out _buildingItem))
        {
            _buildingItem.CatCtonroller.CreatCat();
        }
    }

    public static Action onBreakOutCreateCat;
    int m_CurCatClickCount = 0;
    int m_PerCatClickCountNeed = 8;
    private const string c_randomKey_am = "rainbow";
    private const string c_randomKey_pm = "meteorShower";
    /// <summary>
    /// Each accepted click adds one to the counter; on the eighth the counter resets, a cat is
    /// created, the completion effect plays and onBreakOutCreateCat fires. The slider then shows
    /// the progress, e.g. 3 clicks animate it to 3/8 = 0.375, and a reset sets it to 0 at once.
    /// </summary>
    public bool AddClickProgressTryCreateCat()
    {
        bool _createdState = false;
        m_CurCatClickCount++;
        if (m_CurCatClickCount >= m_PerCatClickCountNeed)
        {
            m_CurCatClickCount = 0;
            RandomCreateCat();
            _createdState = true;
            m_AccelerateComopleteEffect.Play();
            onBreakOutCreateCat?.Invoke();
        }
        if (m_CurCatClickCount == 0)
        {
            GetSlider("CreateCat_Slider").value = 0;
        }
        else
        {
            AnimSystem.CustomMethodToFloat((value) =>
            {
                GetSlider("CreateCat_Slider").value = value;
            }, GetSlider("CreateCat_Slider").value, (float)m_CurCatClickCount/ m_PerCatClickCountNeed, 0.2f, 0, InterpType.Default, false, RepeatType.Once);
        }
        return _createdState;
    }

    private float m_WeakGuideTimer = 0f;
    /// <summary>
    /// The hint timer runs only while no breakout is pending; after 20 seconds in total it shows
    /// the click hint on the create-cat button and starts counting again.
    /// </summary>
    private void UpdateWeakGuide()
    {
        if (CatPeopleManager.Instance.BreakOutCount > 0)
        {
            m_WeakGuideTimer = 0f;
            return;
        }
        m_WeakGuideTimer += Time.deltaTime;
        if (m_WeakGuideTimer >= 20f)
        {
            m_WeakGuideTimer = 0f;
            Singleton<WeakGuideController>.Instance.ShowClickHint(GetGameObject("Button_CreateCat").transform);
        }
    }
    #endregion
    #endregion
}
