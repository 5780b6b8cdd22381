/*
 * Timeline window with three tabs chosen by ChangePanelActive. The event tab is a virtualized
 * LoopListView2 over AchievementManager.achievementRecords. The population tab lists PopuItems
 * built from PeopleDataGenerate data. The research tab hands off to ShowPanel_Research. Clicking a
 * PopuItem calls ShowPopuInfo, which animates an info popup with icon, name, era, unlock
 * requirement and two description tabs. The description tabs lock or unlock from the cat's
 * completed-request count. In examine mode the event and population buttons are hidden and the
 * research tab opens first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALMETOR.Framework.Core;
using UnityEngine;
using UnityEngine.UI;

public class TimelineWindow : UIWindowBase
{
    /// <summary>
    /// Template item, hidden on open; the list view creates its own "TimeLineItem" instances.
    /// </summary>
    public TimelineItem timelineItem;

    public ShowPanel_Research showPanel_Research;

    LoopListView2 loopListView;

    /// <summary>
    /// InitListView is called only on the first open; later opens reset the item count and refresh
    /// the items already shown.
    /// </summary>
    bool isInit;

    Material mat_head = null;
    /// <summary>
    /// Loaded on first read from "Mat_CatHead". It is put on the info icon of cats that have never
    /// appeared and cleared to null otherwise.
    /// </summary>
    public Material Mat_head
    {
        get
        {
            if (mat_head == null)
            {
                mat_head = ResourceManager.Load<Material>("Mat_CatHead");
            }
            return mat_head;
        }
        set { mat_head = value; }
    }

    const int EmptyStateCount = 0;

    /// <summary>
    /// Placeholder shown for the name, era, description and effect while they are locked.
    /// </summary>
    const string lockedTxt = "???";

    public override void OnOpen()
    {
        SetActive("Btn_Event", Player.isExamine == false);
        SetActive("Btn_Popu", Player.isExamine == false);
        timelineItem.gameObject.SetActive(false);
        loopListView = GetGameObject("Scroll View").GetComponent<LoopListView2>();
        // OnClose runs first so stale popu items and child entries are cleared. It also removes
        // the handler, so the subscription below is never doubled on reopen.
        OnClose();
        if (isInit == false)
        {
            isInit = true;
            loopListView.InitListView(GetItemCount(), OnGetItemByIndex);
        }
        else
        {
            loopListView.SetListItemCount(GetItemCount());
            loopListView.RefreshAllShownItem();
        }
        AchievementManager.OnAchievementHistory += OnAchievementHistory;
        // Scrolls to the newest record, the last one in the list.
        loopListView.MovePanelToItemIndex(AchievementManager.achievementRecords.Count - 1, 0);
        InitPopu();
        InitButtonEvent();
    }

    private int GetItemCount()
    {
        return AchievementManager.achievementRecords.Count;
    }

    /// <summary>
    /// Called by the list view for each index it needs to show and returns null outside the record
    /// range. Items are reused, so each TimelineItem is added to m_ChildList only once. A failing
    /// Init is logged rather than thrown, leaving the other rows working.
    /// </summary>
    private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
    {
        if (index < 0 || index >= GetItemCount())
        {
            return null;
        }
        LoopListViewItem2 item = listView.NewListViewItem("TimeLineItem");
        item.gameObject.name = item.gameObject.name.Replace("(Clone)", "");
        var timelineItemScript = item.GetComponent<TimelineItem>();
        if (m_ChildList.Contains(timelineItemScript) == false)
        {
            m_ChildList.Add(timelineItemScript);
        }
        if (item.IsInitHandlerCalled == false)
        {
            item.IsInitHandlerCalled = true;
        }

        try
        {
            timelineItemScript.Init(AchievementManager.achievementRecords[index]);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        return item;
    }

    /// <summary>
    /// A new achievement grows the count first, then refreshes the row at the record's index. It
    /// then scrolls to the newest record.
    /// </summary>
    private void OnAchievementHistory(AchievementEventData eventData, AchievementHistoryDataGenerate historyData)
    {
        loopListView.SetListItemCount(GetItemCount());
        int index = AchievementManager.achievementRecords.IndexOf(eventData);
        loopListView.RefreshItemByItemIndex(index);
        loopListView.MovePanelToItemIndex(AchievementManager.achievementRecords.Count - 1, 0);
    }

    public override void OnClose()
    {
        ClearPopuItem();
        AchievementManager.OnAchievementHistory -= OnAchievementHistory;
        m_ChildList.Clear();
    }

    /// <summary>
    /// Slides the root up from -1200 over 0.4s. The base EnterAnim starts only in the tween's
    /// completion callback; the coroutine itself just waits one frame.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, -1200), Vector3.zero, 0.4f, 0f, InterpType.OutCubic, false,
            RepeatType.Once, -1, delegate(object[] obj)
            {
                StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
            }, null);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Mirror of EnterAnim: slides down to -1200 with InBack and runs the base exit when the tween
    /// ends.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, -1200), 0.4f, 0, InterpType.InBack, false,
            RepeatType.Once, -1, delegate(object[] obj)
            {
                StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
            }, null);
        yield return new WaitForEndOfFrame();
    }

    private void InitButtonEvent()
    {
        AddOnClickListener("Btn_PopuInfoClose", Btn_PopuInfoClose);
        AddOnClickListener("Btn_Event", Btn_Event);
        AddOnClickListener("Btn_Popu", Btn_Popu);
        this.AddOnClickListener("Btn_Research", this.OnBtn_Research);
        this.AddOnClickListener("Btn_InfoTag_1", this.Btn_InfoTag_1);
        this.AddOnClickListener("Btn_InfoTag_2", this.Btn_InfoTag_2);
    }

    private void OnBtn_Research(InputUIOnClickEvent inputEvent)
    {
        ChangePanelActive(ResearchPanel);
    }

    void Btn_Popu(InputUIOnClickEvent inputEvent)
    {
        ChangePanelActive(PopuPanel);
    }

    void Btn_Event(InputUIOnClickEvent inputEvent)
    {
        ChangePanelActive(EventPanel);
    }

    void Btn_PopuInfoClose(InputUIOnClickEvent inputEvent)
    {
        ClosePopuInfo(true);
    }

    /// <summary>
    /// Panel ids passed to ChangePanelActive and compared against each tab's objects.
    /// </summary>
    const int PopuPanel = 0;
    const int EventPanel = 1;
    const int ResearchPanel = 2;

    /// <param name="active">0      1        2  </param>
    /// <param name="active">Popu   Event    Research</param>
    public void ChangePanelActive(int active)
    {
        // Exactly one tag, panel and content set stays active. The population list is rebuilt and
        // research re-initialised every time their tab is chosen.
        SetActive("tag_Popu", active == PopuPanel);
        SetActive("tag_Event", active == EventPanel);
        SetActive("tag_Research", active == ResearchPanel);

        SetActive("PopuBg", active == PopuPanel);

        SetActive("Scroll View", active == EventPanel);
        SetActive("leftLine", active == EventPanel);

        if (active == PopuPanel)
        {
            UpdatePopu();
        }
        showPanel_Research.gameObject.SetActive(active == ResearchPanel);
        if (active == ResearchPanel)
        {
            this.showPanel_Research.Init();
        }
    }

    /// <summary>
    /// Chooses the opening tab, then loads the people data only while the cached list is still
    /// empty. The data is therefore read once per window instance.
    /// </summary>
    void InitPopu()
    {
        if (Player.isExamine)
        {
            ChangePanelActive(ResearchPanel);
        }
        else
        {
            ChangePanelActive(EventPanel);
        }

        if (peopleDataGenerates.Count == 0)
        {
            peopleDataGenerates = DataGenerateManager<PeopleDataGenerate>.GetAllDataList();
        }
    }

    private void Btn_InfoTag_2(InputUIOnClickEvent inputEvent)
    {
        ChangePopuInfoTag(2);
    }

    private void Btn_InfoTag_1(InputUIOnClickEvent inputEvent)
    {
        ChangePopuInfoTag(1);
    }

    //1 2
    void ChangePopuInfoTag(int index)
    {
        for (int i = 1; i < 3; i++)
        {
            SetActive("Img_InfoTag_" + i, i == index);
        }
        string key = selectPopuItem.peopleDataGenerate.m_key;
        int requestCompleteNum = CatPeopleManager.Instance.GetRequestCompleteNum(key);
        int apearTimes = CatPeopleManager.Instance.GetApearTimes(key);
        requestCompleteNum = Math.Max(requestCompleteNum, 0);
        int unlockNum = index == 1 ? 1 : selectPopuItem.peopleDataGenerate.m_Unlock2Num;
        SetActive("PopuInfoDes1Lock", requestCompleteNum < unlockNum);

        string txtDes = "";
        string txtEffect = "";

        if (index == 1)
        {
            if (requestCompleteNum < unlockNum)
            {
                if (apearTimes <= 0)
                {
                    txtDes = lockedTxt;
                    txtEffect = lockedTxt;
                }
                else
                {
                    txtDes = LanguageManager.GetContentByKey("UI/TimelineWindow/GreatCatUnlock", 0, 1);
                    txtEffect = lockedTxt;
                }
            }
            else
            {
                txtDes = LanguageManager.GetContentByKey(selectPopuItem.peopleDataGenerate.m_Description);

                txtEffect = EffectAddManager.GetEffectDescription(selectPopuItem.peopleDataGenerate.m_Effect,
                    selectPopuItem.peopleDataGenerate.m_EffectNumber, selectPopuItem.peopleDataGenerate.m_EffectParameter);
            }
        }
        else if (index == 2)
        {
            if (requestCompleteNum < unlockNum)
            {
                txtDes = lockedTxt;
                txtDes = LanguageManager.GetContentByKey(
                    "UI/TimelineWindow/GreatCatUnlock",
                    requestCompleteNum,
                    selectPopuItem.peopleDataGenerate.m_Unlock2Num);
                txtEffect = lockedTxt;
            }
            else
            {
                txtDes = LanguageManager.GetContentByKey(selectPopuItem.peopleDataGenerate.m_Description_2);

                txtEffect = EffectAddManager.GetEffectDescription(
                    selectPopuItem.peopleDataGenerate.m_Effect2,
                    selectPopuItem.peopleDataGenerate.m_EffectNumber2,
                    selectPopuItem.peopleDataGenerate.m_EffectParameter2);
            }
        }

        SetText("PopuInfoDes1", txtDes);
        SetText("PopuInfoEffect", txtEffect);
        return;
    }

    /// <summary>
    /// Rebuilds the list from scratch and closes the info popup without animation. Hidden cats are
    /// skipped only while the player owns none of them. The list then scrolls to the top.
    /// </summary>
    private void UpdatePopu()
    {
        ClearPopuItem();
        ClosePopuInfo(false);
        for (int i = 0; i < peopleDataGenerates.Count; i++)
        {
            if (CatPeopleManager.Instance.GetCatNum(peopleDataGenerates[i].m_key) <= 0 && peopleDataGenerates[i].m_Hide == true)
            {
                continue;
            }
            var popuItem = CreateItem("PopuItem", "PopuContent") as PopuItem;
            popuItems.Add(popuItem);
            popuItem.InitItem(peopleDataGenerates[i], this);
        }
        GetScrollRect("Scroll View_Popu").verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// Destroys every created item and empties the tracking list, so UpdatePopu never stacks
    /// duplicates.
    /// </summary>
    void ClearPopuItem()
    {
        for (int i = 0; i < popuItems.Count; i++)
        {
            DestroyItem(popuItems[i]);
        }
        popuItems.Clear();
    }

    PopuItem selectPopuItem;

    /// <summary>
    /// Stores the selection that UpdatePopuInfo and ChangePopuInfoTag read. It fades the popup in
    /// and drops infoBg from the screen top to y -184 over 0.5s.
    /// </summary>
    public void ShowPopuInfo(PopuItem l_popuItem)
    {
        selectPopuItem = l_popuItem;
        SetActive("PopuInfo", true);
        AnimSystem.UguiAlpha(GetGameObject("PopuInfo"), 0, 1, 0.5f, 0f, InterpType.Default, false, false, RepeatType.Once, -1);
        AnimSystem.UguiMove(GetGameObject("infoBg"), new Vector3(0, Screen.height), new Vector3(0, -184), 0.5f, 0f, InterpType.OutBack, false, RepeatType.Once, -1);
        UpdatePopuInfo();
    }

    void UpdatePopuInfo_Era()
    {
        string txtEra = "";
        // Era.None uses a fixed key; any other era looks up its name key in EraDataGenerate. Both
        // paths are localised below.
        if (selectPopuItem.peopleDataGenerate.m_Era != Era.None)
        {
            txtEra = DataGenerateManager<EraDataGenerate>.GetData(selectPopuItem.peopleDataGenerate.m_Era.ToString()).m_Name;
        }
        else
        {
            txtEra = "Game/EraName/None";
        }
        txtEra = LanguageManager.GetContentByKey(txtEra);
        SetText("PopuInfoEra", txtEra);
    }

    /// <summary>
    /// Three display states. With a completed request, the icon is activated and the real name and
    /// era are shown. If the cat only appeared, the name and era are shown and the icon's active
    /// state is left as is. Otherwise the icon gets the Mat_head material and the texts become
    /// "???". Description tab 1 is always selected afterwards.
    /// </summary>
    void UpdatePopuInfo()
    {
        if (selectPopuItem == null)
        {
            return;
        }
        string key = selectPopuItem.peopleDataGenerate.m_key;
        int requestCompleteNum = CatPeopleManager.Instance.GetRequestCompleteNum(key);
        int apearTimes = CatPeopleManager.Instance.GetApearTimes(key);

        SetImageSprite(GetImage("PopuInfoIcon"), PlayerInfoManager.Instance.GetCatpoepleHead(selectPopuItem.peopleDataGenerate.m_key));

        if (requestCompleteNum > 0)
        {
            SetActive("PopuInfoIcon", true);
            GetImage("PopuInfoIcon").material = null;
            SetText("PopuInfoName", LanguageManager.GetContentByKey(selectPopuItem.peopleDataGenerate.m_Name));
            UpdatePopuInfo_Era();
        }
        else if (apearTimes > 0)
        {
            GetImage("PopuInfoIcon").material = null;
            SetText("PopuInfoName", LanguageManager.GetContentByKey(selectPopuItem.peopleDataGenerate.m_Name));
            UpdatePopuInfo_Era();
        }
        else
        {
            GetImage("PopuInfoIcon").material = this.Mat_head;
            SetText("PopuInfoName", lockedTxt);
            SetText("PopuInfoEra", lockedTxt);
        }
        ChangePopuInfoTag(1);

        string txtUnlock = LanguageManager.GetContentByKey("UI/TimelineWindow/UnlockRequirement");
        string txt_DevelopType = "";
        // Tree types look up the node's name key in their own data table by m_UnlockCondition. For
        // None, the condition itself is localised and appended directly.
        switch (selectPopuItem.peopleDataGenerate.m_UnlockType)
        {
            case DevelopTreeType.Culture:
                txt_DevelopType = txt_DevelopType + DataGenerateManager<CultureDataGenerate>.GetData(selectPopuItem.peopleDataGenerate.m_UnlockCondition).m_Name;
                break;
            case DevelopTreeType.Economy:
                txt_DevelopType = txt_DevelopType + DataGenerateManager<EconomyDataGenerate>.GetData(selectPopuItem.peopleDataGenerate.m_UnlockCondition).m_Name;
                break;
            case DevelopTreeType.Science:
                txt_DevelopType = txt_DevelopType + DataGenerateManager<ScienceDataGenerate>.GetData(selectPopuItem.peopleDataGenerate.m_UnlockCondition).m_Name;
                break;
            case DevelopTreeType.None:
                txtUnlock += LanguageManager.GetContentByKey(selectPopuItem.peopleDataGenerate.m_UnlockCondition);
                break;
            default:
                break;
        }
        // Appends era name, node name and level. Example: "<requirement><era> <node>  5<level
        // text>".
        if (selectPopuItem.peopleDataGenerate.m_UnlockType != DevelopTreeType.None)
        {
            txtUnlock = txtUnlock + (LanguageManager.GetContentByKey(DataGenerateManager<EraDataGenerate>.GetData(selectPopuItem.peopleDataGenerate.m_Era.ToString()).m_Name) + " ");
            txtUnlock += LanguageManager.GetContentByKey(txt_DevelopType);
            txtUnlock = txtUnlock + "  " + selectPopuItem.peopleDataGenerate.m_UnlockLevel + LanguageManager.GetContentByKey("UI/TimelineWindow/Level");
        }

        SetText("PopuInfoUnlock", txtUnlock);
    }

    /// <summary>
    /// With animation, the popup fades out and is deactivated in the fade's completion callback,
    /// while infoBg moves from its current spot to screen height. Without animation it is
    /// deactivated at once.
    /// </summary>
    public void ClosePopuInfo(bool needAnim)
    {
        if (needAnim)
        {
            AnimSystem.UguiAlpha(GetGameObject("PopuInfo"), null, 0, 0.5f, 0f, InterpType.Default, false, false, RepeatType.Once, -1, delegate (object[] o)
            {
                SetActive("PopuInfo", false);
            });
            AnimSystem.UguiMove(GetGameObject("infoBg"), null, new Vector3(0, Screen.height), 0.5f, 0f, InterpType.OutBack, false, RepeatType.Once, -1);
        }
        else
        {
            SetActive("PopuInfo", false);
        }
    }

    /// <summary>
    /// Filled once in InitPopu from all PeopleDataGenerate entries.
    /// </summary>
    List<PeopleDataGenerate> peopleDataGenerates = new List<PeopleDataGenerate>();
    /// <summary>
    /// Items created by UpdatePopu, kept so ClearPopuItem can destroy them.
    /// </summary>
    List<PopuItem> popuItems = new List<PopuItem>();
}
