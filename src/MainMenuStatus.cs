/*
 * Runs the main-menu application status: OnCreate initializes the game managers, subscribes
 * handlers to typed server messages and manager events, and hooks per-frame and focus callbacks
 * through InitUpdate. OnEnterStatus then opens the main UI. Most handlers change the shared static
 * Player data (userData, frendsData, rankData and purchase fields), which the friend handlers also
 * read to tell which side of a request the local player is on. Focus changes go to OnOffLine,
 * which settles offline progress and saves. OnUpdate holds key shortcuts that run only in the
 * editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using FrameWork;
using FrameWork.SDKManager;

public class MainMenuStatus : IApplicationStatus {
    /// <summary>
    /// Record group under which the friend-count milestone flags from OnAddFriend are stored.
    /// </summary>
    private const string c_reaordName = "ReportData";

    /// <summary>
    /// Also passed to RealTimeManager.Create, and used as the reset value and divisor of
    /// popuGrowUpTimer.
    /// </summary>
    public const float c_popuGrowUpTimer = 60;          //人口成长间隔时间
    /// <summary>
    /// OnOffLine compares GetOutLineTimes() with this; shorter absences skip the offline reward
    /// window.
    /// </summary>
    private const float c_minReportTime = 120;
    /// <summary>
    /// Used only as the first countdown of popuGrowUpTimer, so the first growth tick comes after 1
    /// instead of 60.
    /// </summary>
    private const float c_buildTimer = 1;               //建筑更新时间

    /// <summary>
    /// Keeps InitUpdate from adding its update and focus handlers a second time.
    /// </summary>
    private bool isInitUpdate;
    private MainWindow mainWindow;
    /// <summary>
    /// Volumes saved when an ad starts and restored when it ends; both start at 1.
    /// </summary>
    private float m_TempAudioSound_Music = 1;
    private float m_TempAudioSound_SFX = 1;
    /// <summary>
    /// The DevelopTreeManager2 and EraManager event handlers are attached before those managers'
    /// Init calls. ReCalculateAddSpeed and InitUpdate come after all managers are initialized.
    /// </summary>
    public override void OnCreate() {
        PlayerInfoManager.Instance.InitData();
        SettingInfoManager.Instance.Init();
        DevelopTreeManager2.OnLevelUp += OnDevelopTreeLevelUp;
        EraManager.OnUnlockEra += OnUnlockEra;
        TimeRewardManager.Instance.Init();

        ReportManager.Instance.Init();
        TimeManager.Instance.Init();
        AchievementManager.Init();
        EraManager.Instance.Init();
        DevelopTreeManager2.Init();
        CatPeopleManager.Instance.Init();
        SkillManager.Instance.Init();
        FriendIntimacyManager.Init();
        Singleton<CrisisController>.Instance.Init();
        Singleton<AllTutorialMissionController>.Instance.Init();
        MigrateManager.Instance.Init();

        PlayerInfoManager.Instance.ReCalculateAddSpeed();
        InitUpdate();

        // Each typed server message is routed to a handler below, which updates Player data or
        // shows UI.
        GlobalEvent.AddTypeEvent<DeleteFriend2Client>(OnDeleteFriend);
        GlobalEvent.AddTypeEvent<AddFriend2Client>(OnAddFriend);
        GlobalEvent.AddTypeEvent<AskFriendHelp2Client>(OnAskFriendHelp);
        GlobalEvent.AddTypeEvent<ReplyAskFriend2Client>(OnReplyAskFriend);
        GlobalEvent.AddTypeEvent<ReplyAskFriendHelp2Client>(OnReplyAskFriendHelp);

        GlobalEvent.AddTypeEvent<PlayerOnlineState2Client>(OnPlayerOnlineState);
        GlobalEvent.AddTypeEvent<DiamondChange2Client>(OnDiamondChange);
        GlobalEvent.AddTypeEvent<BuyProp2Client>(OnBuyProp);
        GlobalEvent.AddTypeEvent<RankListData2Client>(OnRankListData);
        GlobalEvent.AddTypeEvent<PlayerRename2Client>(OnPlayerRename);

        GlobalEvent.AddTypeEvent<HeadPortraitChange2Client>(OnHeadPortraitChange);
        GlobalEvent.AddTypeEvent<FirstBuyInfo2Client>(OnFirstBuyInfo2Client);
        GlobalEvent.AddTypeEvent<OutlineRewardWindowCloseEvent>(OnOutlineRewardWindowClose);


        AchievementManager.OnAchievementHistory += OnAchievementHistory;

        RemeedCodeController.Init();
        RemeedCodeController.OnUserRemeedCode += OnUserRemeedCode;
        StorePayController.OnPayCallBack += OnPayCallBack;


        // Starts the music group named after the current era, e.g. "Era_" followed by NowEra.
        AudioGroupSystem.Play("Era_" + EraManager.Instance.NowEra, 1.2f);

        GuideSyetem.OnAGuideFinish += OnAGuideFinish;

        LoginGameController.OnUserLogout += OnUserLogout;
        BuildingInfoManager.Instance.FirstBuildingCallBack += OnFirstBuildingCallBack;

        GlobalEvent.AddTypeEvent<ChangeResourceYieldEfficiency2Client>(OnChangeResourceYieldEfficiency);
        PlayerInfoManager.Instance.ReCalculateWonderAdd();
        SDKManager.ADEventCallBack += ADEventCallBack;

        // The shared time source on Player is built with the population interval and one parser
        // created from the URL registered under "RealTime".
        Player.timeManager = RealTimeManager.Create(c_popuGrowUpTimer, new RealTimeParseBase[] {
            new RealTimeHttpHeadParser(URLManager.GetURL("RealTime"))
        });
    }

    /// <summary>
    /// Mutes music and sound effects for the length of an ad. Show_Start saves both volumes and
    /// sets them to 0; Show_Finished or Show_Failed puts the saved values back. Other results only
    /// log.
    /// </summary>
    private void ADEventCallBack(OnADInfo info) {
        Debug.Log("ADEventCallBack:" + info.result);
        if (info.result == ADResult.Show_Start) {
            m_TempAudioSound_Music = AudioPlayManager.MusicVolume;
            m_TempAudioSound_SFX = AudioPlayManager.SFXVolume;
            AudioPlayManager.MusicVolume = 0;
            AudioPlayManager.SFXVolume = 0;
        } else if (info.result == ADResult.Show_Finished || info.result == ADResult.Show_Failed) {
            AudioPlayManager.MusicVolume = m_TempAudioSound_Music;
            AudioPlayManager.SFXVolume = m_TempAudioSound_SFX;
        }
    }


    private void OnOutlineRewardWindowClose(OutlineRewardWindowCloseEvent e, params object[] args) {
        // Once this offline reward is claimed, an ad may double the next one.
        if (ADManager.Instance.isOpenAD && !OutLineADWindow.s_isOpened) {
            ApplicationStatusManager.s_currentAppStatus.OpenUI<OutLineADWindow>();
        }
    }

    /// <summary>
    /// Code 0 shows nothing; any other code shows the localized text under "ErrorCodeMessage/" plus
    /// the code, e.g. code 5 reads key "ErrorCodeMessage/5".
    /// </summary>
    private void OnUserRemeedCode(RemeedCodeUse2Client e) {
        if (e.code != 0) {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("ErrorCodeMessage/" + e.code));
        }
    }

    private void OnChangeResourceYieldEfficiency(ChangeResourceYieldEfficiency2Client e, params object[] args) {
        // The server's efficiency value is passed on as a string effect with an empty parameter.
        EffectAddManager.AddEffect(EffectEnum.FriendAddResourceYieldEfficiency, e.addEffic.ToString(), "");
    }

    private void OnFirstBuildingCallBack(string key) {
        // The building key is forwarded to the server as a "BuidingChange" game event.
        GameEventTrigger2Server.Send2Server("BuidingChange", key);
    }

    private void OnUserLogout(UserLogout2Client e) {
        ApplicationStatusManager.EnterStatus<LoginStatus>(true);
    }

    private void OnFirstBuyInfo2Client(FirstBuyInfo2Client e, params object[] args) {
        // Both first-purchase fields are overwritten with the server's values.
        Player.firstBuyDouble = e.firstBuyDouble;
        Player.firstChargeAwardStatus = e.firstChargeAwardStatus;

        Debug.LogWarning(Player.firstBuyDouble.Count);

    }

    private void OnAGuideFinish(string guideKey) {
        Debug.LogWarning("OnAGuideFinish:" + guideKey);

    }

    private void OnHeadPortraitChange(HeadPortraitChange2Client e, params object[] args) {
        // HeadChangeEvent is dispatched after the key is stored, so listeners read the new
        // portrait.
        Player.userData.headPortrait = e.headPortraitKey;
        HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/ChangeSuccess"));
        HeadChangeEvent.Dispatch();
    }

    private void OnPlayerRename(PlayerRename2Client e, params object[] args) {
        // Code 0 means the rename succeeded; on any other code the local nickname stays unchanged.
        if (e.code == 0) {
            Player.userData.nickName = e.newName;
        } else {
            Debug.LogError("昵称修改失败！");
        }

    }

    /// <summary>
    /// Opens the timeline popup for an achievement; desc is always null here. Without history data
    /// the text comes from eventData.GetDescription(). Otherwise m_Description is treated as a
    /// localization key only when it contains a slash, so "UI/Foo" is translated while "Plain text"
    /// is shown as is.
    /// </summary>
    private void OnAchievementHistory(AchievementEventData eventData, AchievementHistoryDataGenerate historyData) {

        string desc = null;
        string icon = TimelineItem.GetIcon(eventData);
        string bg = TimelineItem.GetItemBGName(eventData);
        if (historyData == null) {
            TimeLineTriggerWindow.OpenWindow(eventData.GetDescription(), desc, icon, bg);
        } else {
            string description = historyData.m_Description;
            
            if (description != null && description.Contains("/"))
            {
                description = LanguageManager.GetContentByKey(description);
            }
            
            
            TimeLineTriggerWindow.OpenWindow(description, desc, icon, bg);
        }
        AudioPlayManager.PlaySFX2D("SFX_newBigEvent");
    }

    private void OnRankListData(RankListData2Client e, params object[] args) {
        // Both rank lists are replaced whole, not merged.
        Player.rankData.allRankList = e.allRankList;
        Player.rankData.groupRankList = e.groupRankList;
    }

    /// <summary>
    /// The goods row is looked up before the result check because both branches use it. On code 0
    /// the item's effect is applied once per unit, e.g. number 3 calls AddEffect three times with
    /// the same arguments. Any other code shows the not-enough-diamonds hint with the item name and
    /// amount.
    /// </summary>
    private void OnBuyProp(BuyProp2Client e, params object[] args) {
        Debug.LogWarning("购买");
        GoodsDataGenerate good = DataGenerateManager<GoodsDataGenerate>.GetData(e.key);
        if (e.code == 0) {
            for (int i = 0; i < e.number; i++) {
                EffectAddManager.AddEffect(good.m_Effect, good.m_EffectNumber, good.m_EffectParameter);

            }
        } else {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/BuyGoodsNoDiamond",
                LanguageManager.GetContentByKey(good.m_Name),
                e.number));
        }
    }

    private void OnDiamondChange(DiamondChange2Client e, params object[] args) {
        // The server's current total, change and reason are all passed on to ChangeDiamond.
        PlayerInfoManager.Instance.ChangeDiamond(e.nowDiamond, e.changeNum, e.reason);
        AudioPlayManager.PlaySFX2D("SFX_GetSomeThing");
    }

    /// <summary>
    /// Copies the server's status for the player in the message to every friend entry with that ID
    /// (the loop does not stop at the first match), and to the local user data when the ID is the
    /// local player's.
    /// </summary>
    private void OnPlayerOnlineState(PlayerOnlineState2Client e, params object[] args) {

        foreach (var item in Player.frendsData.myFriends) {
            if (item.userData.ID == e.playerID) {

                item.userData.onlineState = e.onlineState;
                item.userData.era = e.era;
                item.userData.population = e.population;
                item.userData.popuAddSpeed = e.popuAddSpeed;
                item.userData.migrantPlanetsNum = e.migrantPlanetsNum;
                item.userData.greatestWonderData = e.greatestWonderData;
            }
        }

        if (Player.user.userID == e.playerID) {   //自己登录状态发生了改变
            UserData ud = Player.userData;
            ud.onlineState = e.onlineState;
            ud.era = e.era;
            ud.population = e.population;
            ud.popuAddSpeed = e.popuAddSpeed;
            ud.migrantPlanetsNum = e.migrantPlanetsNum;
            ud.greatestWonderData = e.greatestWonderData;
        }
    }

    /// <summary>
    /// Handles both sides of a help reply. When the local player is the replier, the asker's
    /// pending entry is removed and, on agreement, the diamond amount from the "FriendHelp" table
    /// row is granted and intimacy with the asker rises. Otherwise the local player is the asker:
    /// agreement marks the replier's entry beHelped and grants 1 diamond, and refusal clears
    /// sendHelp on it.
    /// </summary>
    private void OnReplyAskFriendHelp(ReplyAskFriendHelp2Client e, params object[] args) {
        //如果是自己回应别人的求助或者别人回应自己的求助
        if (e.replyPlayer.ID == Player.userData.ID) {

            foreach (var item in Player.frendsData.friendAskHelp) {
                if (item.ID == e.askPlayer.ID) {
                    // Breaking right after Remove matters: going on with the foreach over the
                    // changed list would throw InvalidOperationException.
                    Player.frendsData.friendAskHelp.Remove(item);
                    break;
                }
            }

            if (e.agreeAsk) {
                int diamonds = DataGenerateManager<DiamondDataGenerate>.GetData("FriendHelp").m_Num;
                EffectAddManager.AddEffect(EffectEnum.GiveDiamond, diamonds.ToString(), "HelpFriend");
                FriendIntimacyManager.InteractingWithFriends(e.askPlayer.ID);
            }

        } else {
            foreach (var item in Player.frendsData.myFriends) {
                if (item.userData.ID == e.replyPlayer.ID) {
                    if (e.agreeAsk) {
                        item.beHelped = true;
                    } else {
                        item.sendHelp = false;
                    }
                }
            }

            if (e.agreeAsk) {
                int diamonds = 1;
                EffectAddManager.AddEffect(EffectEnum.GiveDiamond, diamonds.ToString(), "FriendHelp");
                FriendIntimacyManager.InteractingWithFriends(e.replyPlayer.ID);
            }
        }
    }

    /// <summary>
    /// On agreement, the other party is the asker when the local player replied, else the replier.
    /// A FriendInfoData from GetDeleteFriendInfo is reused when one is found, otherwise a new one
    /// is made; it then gets the other party's data and help flags, joins myFriends and leaves the
    /// recommendations. Whatever the answer, the matching pending request is removed from
    /// askAddFriend.
    /// </summary>
    private void OnReplyAskFriend(ReplyAskFriend2Client e, params object[] args) {

        if (e.agreeAsk) {
            UserData user = null;
            FriendInfo friend = null;
            if (Player.userData.ID == e.replyPlayer.ID) {
                user = e.askPlayer;
                friend = e.askPlayerFriendInfo;
            } else {
                user = e.replyPlayer;
                friend = e.replyPlayerFriendInfo;
            }

            FriendInfoData info = Player.frendsData.GetDeleteFriendInfo(user.ID);//查看是否删除过该好友
            if (info == null) {
                info = new FriendInfoData();
            }
            info.userData = user;
            info.beHelped = friend.beHelped;
            info.sendHelp = friend.sendHelp;

            Debug.Log("OnReplyAskFriend :" + info.userData.onlineState);
            Player.frendsData.myFriends.Add(info);
            // The count is taken after the add, so becoming the fifth friend looks up reward key
            // "5".
            int friendCount = Player.frendsData.myFriends.Count;

            foreach (var item in Player.frendsData.recommendFriends) {
                if (user.ID == item.ID) {
                    Player.frendsData.recommendFriends.Remove(item);
                    break;
                }
            }

            AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.AddFriend, new string[] { info.userData.nickName });

            // The friend-count achievement is checked only when the reward table has a row for the
            // exact new count.
            if (DataGenerateManager<AddFriendNumRewardGenerate>.GetExistKey(friendCount.ToString())) {
                AddFriendNumRewardGenerate data = DataGenerateManager<AddFriendNumRewardGenerate>.GetData(friendCount.ToString());
                AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.AddFriendNumReward, new string[] { friendCount.ToString() });
            }

            FriendIntimacyManager.AddFriend(info.userData.ID);
        }

        // The request to remove is keyed by the other side: the asker's ID when the local player
        // replied, the replier's ID otherwise.
        if (Player.userData.ID == e.replyPlayer.ID) {
            foreach (var item in Player.frendsData.askAddFriend) {
                if (item.userData.ID == e.askPlayer.ID) {
                    Player.frendsData.askAddFriend.Remove(item);
                    break;
                }
            }
        } else {
            foreach (var item in Player.frendsData.askAddFriend) {
                if (item.userData.ID == e.replyPlayer.ID) {
                    Player.frendsData.askAddFriend.Remove(item);
                    break;
                }
            }
        }




    }


    /// <summary>
    /// A nonzero code only logs. On success the first friend with the ID is moved from myFriends to
    /// myDeleteFriends and its intimacy entry is removed. The search stops before Remove, so the
    /// list is not changed while being enumerated.
    /// </summary>
    private void OnDeleteFriend(DeleteFriend2Client e, params object[] args) {
        if (e.code != 0) {
            Debug.LogError("没有这个好友：" + e.userID);
            return;
        }
        FriendInfoData friendInfo = null;
        foreach (var item in Player.frendsData.myFriends) {
            if (item.userData.ID == e.userID) {
                friendInfo = item;
                break;
            }
        }
        if (friendInfo != null) {
            Player.frendsData.myFriends.Remove(friendInfo);
            Player.frendsData.myDeleteFriends.Add(friendInfo);
            FriendIntimacyManager.DeleteFridend(friendInfo.userData.ID);
        } else {
            Debug.LogError("本地没有这个好友：" + e.userID);
        }

    }

    /// <summary>
    /// When the local player asked, the target friend (playerID) is flagged sendHelp. When someone
    /// else asked, their user data is queued in friendAskHelp, the list OnReplyAskFriendHelp
    /// removes it from later.
    /// </summary>
    private void OnAskFriendHelp(AskFriendHelp2Client e, params object[] args) {
        //如果是自己求助 求助发起方 让对方的UI出现我的名字
        if (e.userData.ID == Player.userData.ID) {
            foreach (var item in Player.frendsData.myFriends) {
                if (item.userData.ID == e.playerID) {
                    item.sendHelp = true;
                }
            }
        } else {
            //如果是对方求助  求助接受方让我发起了求助
            Player.frendsData.friendAskHelp.Add(e.userData);
        }
    }

    /// <summary>
    /// A successful incoming request is queued in askAddFriend. Each milestone uses a strict
    /// greater-than, so "Game_AllFriend5" needs 6 friends. Its record flag means it is logged only
    /// once, and one call with 11 friends can log both the 5 and 10 milestones if neither was
    /// recorded.
    /// </summary>
    private void OnAddFriend(AddFriend2Client e, params object[] args) {
        if (e.code != 0) {
            return;
        }
        FriendInfoData info = new FriendInfoData();
        info.userData = e.userData;
        Player.frendsData.askAddFriend.Add(info);
        if (Player.frendsData.myFriends.Count > 5 &&
            !Player.recordManager.GetRecord(c_reaordName, "Game_AllFriend5", false)) {
            SDKManager.Log("Game_AllFriend5", new Dictionary<string, string>() { });
            Player.recordManager.SaveRecord(c_reaordName, "Game_AllFriend5", true, true);
        }

        if (Player.frendsData.myFriends.Count > 10 &&
            !Player.recordManager.GetRecord(c_reaordName, "Game_AllFriend10", false)) {
            SDKManager.Log("Game_AllFriend10", new Dictionary<string, string>() { });
            Player.recordManager.SaveRecord(c_reaordName, "Game_AllFriend10", true, true);
        }

        if (Player.frendsData.myFriends.Count > 20 &&
            !Player.recordManager.GetRecord(c_reaordName, "Game_AllFriend20", false)) {
            SDKManager.Log("Game_AllFriend20", new Dictionary<string, string>() { });
            Player.recordManager.SaveRecord(c_reaordName, "Game_AllFriend20", true, true);
        }

    }

    /// <summary>
    /// 钻石充值回调
    /// </summary>
    /// <param name="payResult"></param>
    private void OnPayCallBack(PayResult payResult) {
        int code = payResult.code;
        string productID = payResult.goodsID;
        if (code == 0) {
            // On success the purchase is sent to analytics with the store's localized price and a
            // hint names the product.
            LocalizedGoodsInfo goodsInfo = SDKManager.GetGoodsInfo(productID);
            //購買鑽石
            SDKManager.LogPurchaseVirtualCurrency(productID, 1, (float)goodsInfo.localizedPrice);
            string str = LanguageManager.GetContentByKey(DataGenerateManager<DiamondShopDataGenerate>.GetData(productID).m_name);
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/BuySuccess", str));
        } else {

            if (code == 20203) {    //玩家主動取消
                
            } else if (string.IsNullOrEmpty(productID)) {
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("ErrorCodeMessage/" + code));
            } else {
                string str = DataGenerateManager<DiamondShopDataGenerate>.GetData(productID).m_name;
                str = LanguageManager.GetContentByKey(str);
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/BuyFail", str, LanguageManager.GetContentByKey("ErrorCodeMessage/" + code)));
            }
        }
        // Logging happens after the result handling, on every path, including cancellation.
        if (code == 0) {
            Debug.LogWarning("购买成功" + productID);
        } else {
            Debug.LogError("购买失败：code" + code);
        }
    }


    public override void OnEnterStatus() {
        // Allows saves to be sent before the main windows open and exploration is initialized.
        LocalRecordController.canStartSaveSend = true;
        OpenMainMenuStatus();
        ExploreManager.Instance.Init();
    }


    private float popuGrowUpTimer = c_buildTimer;
    /// <summary>
    /// Counts the timer down each frame and, once it is at or below zero, resets it to 60 and calls
    /// the one-second growth step. The frame that drives the timer below zero does not fire. For
    /// example, 0.01 minus a delta of 0.016 leaves -0.006, and the tick runs on the next frame.
    /// </summary>
    private void UpdatePopuGrow() {
        if (popuGrowUpTimer > 0) {
            popuGrowUpTimer -= Time.deltaTime;
            return;
        } else {                   
            //重置时间
            popuGrowUpTimer = c_popuGrowUpTimer;
            PlayerInfoManager.Instance.PopuStorageGrowUpBySecondSpeed(1);
        }

    }

    /// <summary>
    /// Fraction of the interval still to run, counting from 1 down to 0: 30 left gives 0.5. Before
    /// the first tick it starts near 1/60 because of the one-second first countdown.
    /// </summary>
    public float GetCurrentPopuGrowPercent() {
        return popuGrowUpTimer / c_popuGrowUpTimer;
    }

    /// <summary>
    /// Hooked to application focus. On regaining focus, settings and online info are refreshed. A
    /// short absence or a running guide calls GetOutLinePopu directly; a longer one opens the
    /// reward window when the reward is positive. Neither happens while the ad tag is set. Player
    /// state is then sent. On losing focus, GetOutLinePopu is called (again unless the ad tag is
    /// set), the offline time is stored, getOutLineReward is cleared and config data is saved.
    /// </summary>
    public void OnOffLine(bool on) {
        if (on) {
            SettingInfoManager.Instance.Init();
            PlayerInfoManager.Instance.UpdateOnLineInfo();
            if (PlayerInfoManager.Instance.GetOutLineTimes() < c_minReportTime || GuideSyetem.Instance.IsStart) {
                if (!PlayerInfoManager.Instance.GetIsPlayAdTag()) {
                    PlayerInfoManager.Instance.GetOutLinePopu(1f, true);
                }
            } else {
                if (!PlayerInfoManager.Instance.GetIsPlayAdTag()) {
                    if (PlayerInfoManager.Instance.GetOutLineRewardNumber() <= 0) {
                        Debug.Log("离线获得的小鱼干 小于0不弹出奖励");
                    } else {
                        ApplicationStatusManager.s_currentAppStatus.OpenUI<OutlineRewardWindow>();
                    }

                }
            }
            LocalRecordController.SendPlayerState();
        }else {

            if (!PlayerInfoManager.Instance.GetIsPlayAdTag()) {
                PlayerInfoManager.Instance.GetOutLinePopu(1f, true);
            }

            TimeManager.Instance.SaveOffLineTimeToPlayerInfo();
            PlayerInfoManager.Instance.PlayerInfo.getOutLineReward = false;
            LocalRecordController.SaveConfigData();
        }
    }



    /// <summary>
    /// Checks era achievements, switches music to the new era's group and plays the era sound.
    /// Reaching Renaissance queues the Migration guide. The server and saved player state are then
    /// updated.
    /// </summary>
    private void OnUnlockEra(Era era) {
        Debug.Log("OnUnlockEra :" + era);

        AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.EraData, era.ToString());
        AudioGroupSystem.Play("Era_" + era.ToString());
        AudioPlayManager.PlaySFX2D("SFX_EraUP");
        if (era == Era.Renaissance)
        {
            GuideSyetem.Instance.AddTriggerGuideByStartKey("Migration", null);
        }
        GameEventTrigger2Server.Send2Server("EraChange", era.ToString());
        LocalRecordController.SendPlayerState();
    }

    /// <summary>
    /// Records the level-up as an achievement check and a development report. The report's start
    /// time comes from the level-up data, and its report and end times are both now, cast to int.
    /// Level 1 counts as an unlock: it logs the unlock event, looks up the item's name in the table
    /// for its tree type and checks the DevelopScience achievement with a "type_key" id, e.g.
    /// Science and K give "Science_K". Higher levels log the key and level instead.
    /// </summary>
    private void OnDevelopTreeLevelUp(Era era,DevelopTreeItemLevelUpData2 levelUpData) {
        long nowTime = TimeManager.Instance.GetNowTime();
        TableEnum table = DevelopTreeManager2.DevelopTreeType2TableEnum(levelUpData.DevelopTreeType);
        AchievementManager.CheckAchievement(nowTime, table, levelUpData.Key, levelUpData.Level,EraManager.Instance.NowEraType);
        //存到科技成就里
        DevelopReportInfo report = new DevelopReportInfo();
        report.Key = levelUpData.Key;
        report.Level = levelUpData.Level;
        report.startTime = (int)levelUpData.StartTime;
        report.ReportTime = (int)nowTime;
        report.EndTime = (int)nowTime;
        ReportManager.Instance.AddDevelopReport(report);
        AudioPlayManager.PlaySFX2D("SFX_LevelUp");
        Debug.Log(levelUpData.Key + " DevelopTreeItemLevelUpData2 level :" + levelUpData.Level);
        if (levelUpData.Level == 1) {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("key", levelUpData.Key);
            SDKManager.Log("Game_DevelopTree_Unlock", data);

            string name = "";
            switch (levelUpData.DevelopTreeType) {
                case DevelopTreeType.Culture:
                    name = DataGenerateManager<CultureDataGenerate>.GetData(levelUpData.Key).m_Name;
                    break;
                case DevelopTreeType.Science:
                    name = DataGenerateManager<ScienceDataGenerate>.GetData(levelUpData.Key).m_Name;
                    break;
                case DevelopTreeType.Economy:
                    name = DataGenerateManager<EconomyDataGenerate>.GetData(levelUpData.Key).m_Name;
                    break;
                default:
                    break;
            }
            // A type without a table row leaves the name empty, and it is passed on untranslated.
            if (!string.IsNullOrEmpty(name)) {
                name = LanguageManager.GetContentByKey(name);
            }
            AchievementManager.CheckAchievement(TimeManager.Instance.GetNowTime(), TableEnum.DevelopScience, new string[] { name },levelUpData.DevelopTreeType +"_"+ levelUpData.Key);
        } else {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("key", levelUpData.Key);
            data.Add("level", levelUpData.Level.ToString());
            SDKManager.Log("Game_DevelopTree_LevelUp", data);
        }
    }

    private void UpdateBuild() {
       
    }

    /// <summary>
    /// Besides this status's own per-frame and focus handlers, it adds the Update methods of the
    /// time-reward, PhyManager and ad managers to the same application update event.
    /// </summary>
    private void InitUpdate() {
        if (!isInitUpdate) {
            isInitUpdate = true;
            ApplicationManager.s_OnApplicationUpdate += UpdatePopuGrow;
            ApplicationManager.s_OnApplicationUpdate += UpdateBuild;
            ApplicationManager.s_OnApplicationFocus += OnOffLine;

            ApplicationManager.s_OnApplicationUpdate += TimeRewardManager.Instance.Update;
            ApplicationManager.s_OnApplicationUpdate += PhyManager.Instance.UpdatePhyTimer;
            ApplicationManager.s_OnApplicationUpdate += ADManager.Instance.Update;
        }
    }

    private void OpenMainMenuStatus() {
        // The population info window is opened before the main window.
        ApplicationStatusManager.s_currentAppStatus.OpenUI<PopuInfoWindow>();
        ApplicationStatusManager.s_currentAppStatus.OpenUI<MainWindow>();
    }

    /// <summary>
    /// Fetches the window from UIManager and caches it; while the cache is null, each get queries
    /// again.
    /// </summary>
    public MainWindow MainWindow {
        get {
            if (mainWindow == null) {
                mainWindow = UIManager.GetUI<MainWindow>();
            }
            return mainWindow;
        }
        set {
            mainWindow = value;
        }
    }



    /// <summary>
    /// Key shortcuts that run only in the editor; in a build the method returns at once. Keys that
    /// appear twice run both blocks: S changes population by an hour's worth and then interacts
    /// with every friend, and P requests recommended friends and changes diamonds by 50.
    /// </summary>
    public override void OnUpdate() {
        if (!UnityEngine.Application.isEditor) {
            return;
        }
        if (Input.GetKeyDown(KeyCode.A)) {
            // The argument is 100 times the current population, e.g. 20 gives 2000.
            PlayerInfoManager.Instance.ChangePopulation(PlayerInfoManager.Instance.PlayerInfo.population * 100);

        }
        if (Input.GetKeyDown(KeyCode.S)) {
            PlayerInfoManager.Instance.ChangePopulation(PlayerInfoManager.Instance.GetPopuByTime(3600));
            if (MainWindow != null) {
                MainWindow.Debug_SNum += 1;
            }
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            PlayerInfoManager.Instance.ChangeCivilizationPoint(1000);
        }
        if (Input.GetKeyDown(KeyCode.M)) {
            PlayerInfoManager.Instance.ChangeRareMetals(1);
        }
        if (Input.GetKeyDown(KeyCode.P)) {
            NetClientManager.SendMessage(new RecommendFriend2Server());
        }
        if (Input.GetKeyDown(KeyCode.H)) {
            CatPeopleManager.Instance.UnlockAllPeopleCat();
        }
        if (Input.GetKeyDown(KeyCode.P)) {
            DiamondChange2Server.ChangeDiamond(50, "test");
        }
        if (Input.GetKeyDown(KeyCode.O)) {
            EffectAddManager.AddEffect(EffectEnum.RareMetalsNow, "100", "test");
        }

        if (Input.GetKeyDown(KeyCode.G)) {
            ApplicationStatusManager.s_currentAppStatus.OpenUI<AnnouncementWindow>();
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            foreach (FriendInfoData info in Player.frendsData.myFriends) {
                FriendIntimacyManager.InteractingWithFriends(info.userData.ID);
            }
        }
    }
}
