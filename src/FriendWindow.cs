/*
 * Runs the friends screen, which has three tabs: own friends, friend requests with
 * recommendations, and help requests with notifications. Their rows are built from
 * Player.frendsData and Player.allNotificationData. OnOpen wires the buttons and GlobalEvent
 * handlers and then calls ChangeTab(My); OnClose removes the handlers and releases the gray
 * material. Every tab switch destroys the rows of all tabs and recreates only those of the chosen
 * tab. Most server messages reuse this by calling ChangeTab(nowFriendType) to rebuild the shown
 * tab, while smaller messages only redraw one matching row or the two counter texts.
 */
using FrameWork.SDKManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendWindow : UIWindowBase
{
    /// <summary>
    /// Selects which list ChangeTab builds; nowFriendType holds the shown one so message handlers
    /// know what to rebuild or redraw.
    /// </summary>
    private enum FriendType
    {
        My = 0,
        Add = 1,
        Help = 2
    }
    /// <summary>
    /// Rows created for each tab; ClearAllItem empties all five lists on every tab change, so only
    /// the shown tab's lists have entries.
    /// </summary>
    private List<MyFriendItem> myFriendItems = new List<MyFriendItem>();
    private List<AddFriendItem> addFriendItems = new List<AddFriendItem>();
    private List<RecommendFriendItem> recommendFriendItems = new List<RecommendFriendItem>();
    private List<AskHelpItem> askHelpItems = new List<AskHelpItem>();
    private List<ShowNotificationItem> showNotificationItems = new List<ShowNotificationItem>();
    /// <summary>
    /// Buttons and handlers are added before the first ChangeTab, whose rebuild also fills the
    /// friend limit and diamond texts.
    /// </summary>
    public override void OnOpen()
    {
        InitShow();
        AddButtonEvent();
        AddMessageEvent();
        ChangeTab(FriendType.My);
    }

    /// <summary>
    /// Each GlobalEvent subscription and the gray material taken in OnOpen are given back here.
    /// </summary>
    public override void OnClose()
    {
        ReleaseShow();
        RemoveMessageEvent();
    }

    public override void OnRefresh()
    {

    }
    /// <summary>
    /// Slides the root up from 1200 units below into place over 0.4 s with an OutCubic ease. The
    /// base enter animation, with the given callbacks, starts only in the slide's completion
    /// callback; this coroutine itself just waits one frame.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(m_uiRoot, new Vector3(0, -1200, 0), Vector3.zero, 0.4f, 0f, InterpType.OutCubic, false, RepeatType.Once, -1, (obj) => {
            StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        });
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Reverse of EnterAnim: slides the root down by 1200 units with an InBack ease, and only then
    /// starts the base exit animation with the callbacks.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        AnimSystem.UguiMove(m_uiRoot, Vector3.zero, new Vector3(0, -1200, 0), 0.4f, 0f, InterpType.InBack, false, RepeatType.Once, -1, (obj) =>
        {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));

        });
        yield return new WaitForEndOfFrame();
    }


    /// <summary>
    /// Loaded on first need and handed back through ResourceManager in ReleaseDescripBtn.
    /// </summary>
    Material mat_Gray;
    #region 界面内控制

    private void InitShow()
    {
        UpdateDescripBtn();
    }

    private void ReleaseShow()
    {
        ReleaseDescripBtn();
    }

    /// <summary>
    /// The description button turns gray once the "lookedDescrip" record has been saved, that is,
    /// after the description was opened once; otherwise its material is cleared to the default.
    /// </summary>
    void UpdateDescripBtn()
    {
        if (RecordManager.GetBoolRecord("FriendWindow", "lookedDescrip"))
        {
            if (mat_Gray == null)
            {
                mat_Gray = ResourceManager.Load<Material>("Mat_UIGray");
            }
            GetImage("Button_ShowDescrip").material = mat_Gray;
        }
        else
        {
            GetImage("Button_ShowDescrip").material = null;
        }
    }

    /// <summary>
    /// The null check skips the release when the material was never loaded or was already released.
    /// </summary>
    void ReleaseDescripBtn()
    {
        if (mat_Gray != null)
        {
            ResourceManager.DestoryAssetsCounter(mat_Gray);
            mat_Gray = null;
        }
    }
    private void AddButtonEvent()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_MyFriend", Btn_MyFriend);
        AddOnClickListener("Btn_AddFriend", Btn_AddFriend);
        AddOnClickListener("Btn_AskHelp", Btn_AskHelp);
        AddOnClickListener("Button_ShowDescrip", OnButton_ShowDescrip);
        AddOnClickListener("Panel_ShowFunctionDescrip", OnPanel_ShowFunctionDescrip);
        // The description panel starts hidden; only OnButton_ShowDescrip shows it.
        SetActive("Panel_ShowFunctionDescrip", false);
    }

    /// <summary>
    /// Tapping the panel slides it up off screen by the screen height and hides it only after the
    /// slide ends.
    /// </summary>
    private void OnPanel_ShowFunctionDescrip(InputUIOnClickEvent inputEvent)
    {
        AnimSystem.UguiMove(GetGameObject("Panel_ShowFunctionDescrip"), null, new Vector3(0, Screen.height, 0), 0.5f, 0f, InterpType.InBack, false, RepeatType.Once, -1, (obj) =>
        {
            SetActive("Panel_ShowFunctionDescrip", false);
        });
    }
    /// <summary>
    /// The record is saved before UpdateDescripBtn runs, which is what grays the button on the
    /// first view; the panel is then shown and slid down from one screen height above.
    /// </summary>
    private void OnButton_ShowDescrip(InputUIOnClickEvent inputEvent)
    {
        RecordManager.SaveRecord("FriendWindow", "lookedDescrip", true);
        UpdateDescripBtn();
        SetActive("Panel_ShowFunctionDescrip", true);
        AnimSystem.UguiMove(GetGameObject("Panel_ShowFunctionDescrip"), new Vector3(0, Screen.height, 0), Vector3.zero, 0.4f, 0f, InterpType.OutBack);
    }
    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
    private void Btn_AskHelp(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ChangeTab(FriendType.Help);
    }

    private void Btn_AddFriend(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ChangeTab(FriendType.Add);
    }

    private void Btn_MyFriend(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ChangeTab(FriendType.My);
    }

    /// <summary>
    /// Every subscription here has a matching removal in RemoveMessageEvent; adding one without the
    /// other would keep this window getting events after OnClose.
    /// </summary>
    private void AddMessageEvent()
    {
        GlobalEvent.AddTypeEvent<DeleteFriend2Client>(OnDeleteFriend);
        GlobalEvent.AddTypeEvent<AddFriend2Client>(OnAddFriend);
        GlobalEvent.AddTypeEvent<AskFriendHelp2Client>(OnAskHelp);
        GlobalEvent.AddTypeEvent<RecommendFriend2Client>(OnRecommend);
        GlobalEvent.AddTypeEvent<ReplyAskFriend2Client>(OnReplyAskFriend);
        GlobalEvent.AddTypeEvent<ReplyAskFriendHelp2Client>(OnReplyAskFriendHelp);
        GlobalEvent.AddTypeEvent<PlayerOnlineState2Client>(OnPlayerOnline);
        GlobalEvent.AddTypeEvent<PlayerRename2Client>(OnPlayerRename);
        GlobalEvent.AddTypeEvent<GameNotificationData2Client>(OnGameNotificationData);
        GlobalEvent.AddTypeEvent<FriendCanGetDiamond2Client>(OnFriendCanGetDiamondChange);
    }

    private void RemoveMessageEvent()
    {
        GlobalEvent.RemoveTypeEvent<DeleteFriend2Client>(OnDeleteFriend);
        GlobalEvent.RemoveTypeEvent<AddFriend2Client>(OnAddFriend);
        GlobalEvent.RemoveTypeEvent<AskFriendHelp2Client>(OnAskHelp);
        GlobalEvent.RemoveTypeEvent<RecommendFriend2Client>(OnRecommend);
        GlobalEvent.RemoveTypeEvent<ReplyAskFriend2Client>(OnReplyAskFriend);
        GlobalEvent.RemoveTypeEvent<ReplyAskFriendHelp2Client>(OnReplyAskFriendHelp);
        GlobalEvent.RemoveTypeEvent<PlayerOnlineState2Client>(OnPlayerOnline);
        GlobalEvent.RemoveTypeEvent<PlayerRename2Client>(OnPlayerRename);
        GlobalEvent.RemoveTypeEvent<GameNotificationData2Client>(OnGameNotificationData);
        GlobalEvent.RemoveTypeEvent<FriendCanGetDiamond2Client>(OnFriendCanGetDiamondChange);
    }

    /// <summary>
    /// Each notification goes to UpdateNotificationItem, which ignores it unless the Help tab is
    /// shown.
    /// </summary>
    private void OnGameNotificationData(GameNotificationData2Client e, params object[] args)
    {
        foreach (var item in e.datas)
        {
            UpdateNotificationItem(e.notificationType, item);
        }
    }
    #endregion

    #region 好友信息回调

    private void OnFriendCanGetDiamondChange(FriendCanGetDiamond2Client e, params object[] args)
    {
        UpdateAllFriendsInfo();
    }
    /// <summary>
    /// A rename may touch any shown row, so the whole current tab is rebuilt.
    /// </summary>
    private void OnPlayerRename(PlayerRename2Client e, params object[] args)
    {
        ChangeTab(nowFriendType);
    }
    /// <summary>
    /// Redraws only this player's row on the shown tab, without a rebuild; a player with no row
    /// there is ignored.
    /// </summary>
    private void OnPlayerOnline(PlayerOnlineState2Client e, params object[] args)
    {

        switch (nowFriendType)
        {
            case FriendType.My:
                UpdatetMyFriend(e.playerID);
                break;
            case FriendType.Add:
                UpdateAddFriend(e.playerID);
                break;
            case FriendType.Help:
                UpdateAskHelp(e.playerID);
                break;
        }
    }

    /// <summary>
    /// When someone else asked, the Help list changes, so that tab is rebuilt if shown. When the
    /// current player asked, the My tab is rebuilt instead so its ask buttons change.
    /// </summary>
    private void OnReplyAskFriendHelp(ReplyAskFriendHelp2Client e, params object[] args)
    {
        if (e.askPlayer.ID != Player.userData.ID)
        {
            Debug.LogWarning(e.askPlayer.ID);
            if (nowFriendType == FriendType.Help)
            {
                ChangeTab(nowFriendType);
            }
        }
        else
        {
            if (nowFriendType == FriendType.My) ChangeTab(nowFriendType);
        }
        // The diamond hint appears only for an agreed reply from another player; the amount comes
        // from the "FriendHelp" diamond table entry.
        if (e.agreeAsk && e.replyPlayer.ID != Player.userData.ID)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/FriendHelpDiamond", e.replyPlayer.nickName, DataGenerateManager<DiamondDataGenerate>.GetData("FriendHelp").m_Num));
        }
        UpdateAllFriendsInfo();
    }

    /// <summary>
    /// An answered request can change both the My and Add lists, so whichever is shown is rebuilt.
    /// </summary>
    private void OnReplyAskFriend(ReplyAskFriend2Client e, params object[] args)
    {
        if (nowFriendType == FriendType.My) ChangeTab(nowFriendType);
        if (nowFriendType == FriendType.Add) ChangeTab(nowFriendType);
        UpdateAllFriendsInfo();
    }

    private void OnRecommend(RecommendFriend2Client e, params object[] args)
    {
        if (nowFriendType == FriendType.Add)
        {
            ChangeTab(nowFriendType);
        }
    }

    /// <summary>
    /// A help request changes both the Help list and the My tab's ask state, so either is rebuilt
    /// if shown.
    /// </summary>
    private void OnAskHelp(AskFriendHelp2Client e, params object[] args)
    {
        if (nowFriendType == FriendType.Help)
        {
            ChangeTab(nowFriendType);
        }
        else
        {
            if (nowFriendType == FriendType.My) ChangeTab(nowFriendType);
        }
    }

    /// <summary>
    /// Codes 1 to 4 only show a hint and change nothing on screen; any other code is taken as
    /// success. On the Add tab the rebuild already refreshes the counters, so UpdateAllFriendsInfo
    /// is called directly only on other tabs.
    /// </summary>
    private void OnAddFriend(AddFriend2Client e, params object[] args)
    {
        if (e.code == 1)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/AddFriend_NoPlayer"));
        }
        else if (e.code == 2)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/AddFriend_CantAddSelf"));

        }
        else if (e.code == 3)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/AddFriend_alreadyHave"));

        }
        else if (e.code == 4)
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/AddFriend_MaxNum"));
        }
        else
        {
            if (nowFriendType == FriendType.Add)
            {
                Debug.LogWarning("更新添加好友");
                ChangeTab(nowFriendType);
            }
            else
            {
                UpdateAllFriendsInfo();
            }
        }
    }

    /// <summary>
    /// The friend list is rebuilt only if shown, but the friend count text is refreshed every time.
    /// </summary>
    private void OnDeleteFriend(DeleteFriend2Client e, params object[] args)
    {
        if (nowFriendType == FriendType.My)
        {
            Debug.LogWarning("更新删除好友");

            ChangeTab(nowFriendType);
        }
        UpdateAllFriendsInfo();
    }

    #endregion

    #region Tab页控制
    /// <summary>
    /// Set in ChangeTab before its rows are built, and read by every message handler.
    /// </summary>
    FriendType nowFriendType;
    /// <summary>
    /// Disabling the image of the selected tab's button marks it as current. For example, for Add,
    /// Btn_AddFriend's image is off while Btn_MyFriend's and Btn_AskHelp's stay on. All rows of all
    /// tabs are then destroyed and only the chosen tab's rows are recreated, so passing the current
    /// tab performs a full rebuild.
    /// </summary>
    private void ChangeTab(FriendType friendType)
    {
        GetImage("Btn_MyFriend").enabled = friendType != FriendType.My;
        GetImage("Btn_AddFriend").enabled = friendType != FriendType.Add;
        GetImage("Btn_AskHelp").enabled = friendType != FriendType.Help;

        nowFriendType = friendType;
        ClearAllItem();
        // Hidden on every switch; only InitMyFriend can show it again.
        SetActive("noFriend", false);
        switch (friendType)
        {
            case FriendType.My:
                SetActive("Select_MyFriend", true);
                SetActive("Select_AddFriend", false);
                SetActive("Select_AskHelp", false);
                InitMyFriend();
                break;
            case FriendType.Add:
                SetActive("Select_MyFriend", false);
                SetActive("Select_AddFriend", true);
                SetActive("Select_AskHelp", false);
                InitAddFriend();
                break;
            case FriendType.Help:
                SetActive("Select_MyFriend", false);
                SetActive("Select_AddFriend", false);
                SetActive("Select_AskHelp", true);
                InitAskHelp();
                InitNotification();
                break;
        }
        UpdateAllFriendsInfo();
    }

    private void ClearAllItem()
    {
        ClearMyFriend();
        ClearAddFriend();
        ClearAskHelp();
        ClearNotification();
    }


    #region MyFriend

    /// <summary>
    /// Leaves the list empty while friend data is missing. "noFriend" shows only for an empty list,
    /// and the "FriendFunctions" guide starts only when at least one friend exists.
    /// </summary>
    private void InitMyFriend()
    {
        if (Player.frendsData == null || Player.frendsData.myFriends == null)
        {
            return;
        }
        SetActive("noFriend", Player.frendsData.myFriends.Count == 0);
        for (int i = 0; i < Player.frendsData.myFriends.Count; i++)
        {
            MyFriendItem item = (MyFriendItem)CreateItem("MyFriendItem", "Content");
            item.InitItem(Player.frendsData.myFriends[i]);
            myFriendItems.Add(item);

        }

        if (Player.frendsData.myFriends.Count > 0) GuideSyetem.Instance.StartGuideByStartKey("FriendFunctions");

    }

    /// <summary>
    /// Rows are matched by the friend's user ID, and the search stops at the first match.
    /// </summary>
    private void UpdatetMyFriend(string id)
    {
        for (int i = 0; i < myFriendItems.Count; i++)
        {
            if (myFriendItems[i].friendInfo.userData.ID == id)
            {
                myFriendItems[i].UpdateUI();
                break;
            }
        }
    }

    /// <summary>
    /// Fills the two counters from Player.frendsData: friend count against maxAddFriendNum, and
    /// currentDiamond against maxCanGetDiamond.
    /// </summary>
    private void UpdateAllFriendsInfo()
    {
        SetText("FriendsLimit", LanguageManager.GetContentByKey("UI/FriendWindow/FriendLimit", Player.frendsData.myFriends.Count, Player.frendsData.maxAddFriendNum));
        SetText("EverydayDiamond", LanguageManager.GetContentByKey("UI/FriendWindow/EveryDayDiamond", Player.frendsData.currentDiamond, Player.frendsData.maxCanGetDiamond));
    }
    private void ClearMyFriend()
    {
        for (int i = 0; i < myFriendItems.Count; i++)
        {
            DestroyItem(myFriendItems[i]);
        }
        myFriendItems.Clear();
    }

    #endregion

    #region AddFriend
    /// <summary>
    /// Single rows of the Add tab; they are null whenever that tab is not built.
    /// </summary>
    FindFriendItem findFriendItem;
    RecommendLineItem recommendLineItem;
    RecommendRefreshButtonItem recommendRefreshButtonItem;
    /// <summary>
    /// Rows are created under Content in this order: the search row with the player's own invite
    /// code, incoming requests, a separator line, recommendations, then the refresh button. The
    /// search row exists even without friend data. Without a recommendation list, the separator and
    /// refresh button are not created.
    /// </summary>
    private void InitAddFriend()
    {
        findFriendItem = (FindFriendItem)CreateItem("FindFriendItem", "Content");
        findFriendItem.InitItem(Player.userData.inviteCode);

        if (Player.frendsData == null || Player.frendsData.askAddFriend == null)
        {
            return;
        }
        for (int i = 0; i < Player.frendsData.askAddFriend.Count; i++)
        {
            AddFriendItem item = (AddFriendItem)CreateItem("AddFriendItem", "Content");
            item.InitItem(Player.frendsData.askAddFriend[i]);
            addFriendItems.Add(item);
        }
        if (Player.frendsData == null || Player.frendsData.recommendFriends == null)
        {
            return;
        }
        recommendLineItem = (RecommendLineItem)CreateItem("RecommendLineItem", "Content");
        for (int i = 0; i < Player.frendsData.recommendFriends.Count; i++)
        {
            RecommendFriendItem item = (RecommendFriendItem)CreateItem("RecommendFriendItem", "Content");
            item.InitItem(Player.frendsData.recommendFriends[i]);
            recommendFriendItems.Add(item);
        }
        recommendRefreshButtonItem = (RecommendRefreshButtonItem)CreateItem("RecommendRefreshButtonItem", "Content");
    }

    /// <summary>
    /// Request rows are searched first and a match returns at once; recommendation rows are
    /// searched only when no request row matches.
    /// </summary>
    private void UpdateAddFriend(string id)
    {
        for (int i = 0; i < addFriendItems.Count; i++)
        {
            if (addFriendItems[i].friendInfo.userData.ID == id)
            {
                addFriendItems[i].UpdateUI();
                return;
            }
        }
        for (int i = 0; i < recommendFriendItems.Count; i++)
        {
            if (recommendFriendItems[i].userData.ID == id)
            {
                recommendFriendItems[i].UpdateUI();
                break;
            }
        }
    }

    /// <summary>
    /// Each single row is checked for null because InitAddFriend may have stopped before creating
    /// it.
    /// </summary>
    private void ClearAddFriend()
    {
        if (findFriendItem != null)
        {
            DestroyItem(findFriendItem);
            findFriendItem = null;
        }
        for (int i = 0; i < addFriendItems.Count; i++)
        {
            DestroyItem(addFriendItems[i]);
        }
        addFriendItems.Clear();
        for (int i = 0; i < recommendFriendItems.Count; i++)
        {
            DestroyItem(recommendFriendItems[i]);
        }
        recommendFriendItems.Clear();
        if (recommendLineItem != null)
        {
            DestroyItem(recommendLineItem);
            recommendLineItem = null;
        }
        if (recommendRefreshButtonItem != null)
        {
            DestroyItem(recommendRefreshButtonItem);
            recommendRefreshButtonItem = null;
        }
    }

    #endregion

    #region AskHelp

    private void InitAskHelp()
    {
        if (Player.frendsData == null || Player.frendsData.friendAskHelp == null)
        {
            return;
        }
        for (int i = 0; i < Player.frendsData.friendAskHelp.Count; i++)
        {
            AskHelpItem item = (AskHelpItem)CreateItem("AskHelpItem", "Content");
            item.InitItem(Player.frendsData.friendAskHelp[i], this);
            askHelpItems.Add(item);
        }
    }

    /// <summary>
    /// Unlike the other update methods, this does not stop at the first match: every help row for
    /// the player is redrawn.
    /// </summary>
    private void UpdateAskHelp(string id)
    {
        for (int i = 0; i < askHelpItems.Count; i++)
        {
            if (askHelpItems[i].userData.ID == id)
            {
                askHelpItems[i].UpdateUI();
            }
        }
    }

    private void ClearAskHelp()
    {
        for (int i = 0; i < askHelpItems.Count; i++)
        {
            DestroyItem(askHelpItems[i]);
        }
        askHelpItems.Clear();
    }


    #endregion


    #region Notification
    /// <summary>
    /// Flattens the notifications, nested by day and then by type, into two lists by receive state.
    /// Unreceived ones are sorted with NotificationData's own ordering and created first, then the
    /// received ones, so unreceived rows come first.
    /// </summary>
    private void InitNotification()
    {
        if (Player.allNotificationData == null || Player.allNotificationData.Count == 0)
        {
            return;
        }

        List<NotificationData> haveGetDatas = new List<NotificationData>();
        List<NotificationData> nHaveGetDatas = new List<NotificationData>();
        foreach (var day in Player.allNotificationData)
        {
            foreach (var type in day.Value)
            {
                foreach (var entry in type.Value)
                {
                    var data = entry.Value;
                    if (data.receiveState != NotificationReceiveState.None)
                    {
                        haveGetDatas.Add(data);
                    }
                    else
                    {
                        nHaveGetDatas.Add(data);
                    }
                }
            }
        }

        nHaveGetDatas.Sort();
        foreach (var item in nHaveGetDatas)
        {
            CreateNotificationItem(item.notificationType, item);
        }
        haveGetDatas.Sort();
        foreach (var item in haveGetDatas)
        {
            CreateNotificationItem(item.notificationType, item);
        }
    }

    /// <summary>
    /// Acts only while the Help tab is built. A known nid re-inits that row and moves it to the end
    /// once received. An unknown nid gets a new row, moved to the front if still unreceived, which
    /// keeps the order InitNotification sets.
    /// </summary>
    void UpdateNotificationItem(string notificationType, NotificationData data)
    {
        if (nowFriendType != FriendType.Help) return;

        foreach (var item in showNotificationItems)
        {
            if (item.data.nid == data.nid)
            {
                item.Init(notificationType, data);
                if (data.receiveState != NotificationReceiveState.None)
                {
                    item.transform.SetAsLastSibling();
                }
                return;
            }
        }
        var itemNew = CreateNotificationItem(notificationType, data);
        if (data.receiveState == NotificationReceiveState.None)
        {
            itemNew.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Every notification row is made here, so ClearNotification can find it in
    /// showNotificationItems.
    /// </summary>
    ShowNotificationItem CreateNotificationItem(string notificationType, NotificationData data)
    {
        ShowNotificationItem item = (ShowNotificationItem)CreateItem("ShowNotificationItem", "Content");
        item.Init(notificationType, data);
        showNotificationItems.Add(item);
        return item;
    }
    private void ClearNotification()
    {
        for (int i = 0; i < showNotificationItems.Count; i++)
        {
            DestroyItem(showNotificationItems[i]);
        }
        showNotificationItems.Clear();
    }
    /// <summary>
    /// Static, so it works without an open window. It returns true only when at least one friend
    /// help request is waiting; missing data logs a warning and returns false.
    /// </summary>
    public static bool HaveNewFriendInfo()
    {
        if (Player.frendsData != null && Player.frendsData.friendAskHelp != null)
        {
            if (Player.frendsData.friendAskHelp.Count > 0) return true;
        }
        else
        {
            Debug.LogWarning("frendsData null");
        }
        return false;
    }
    #endregion
    #endregion
}
