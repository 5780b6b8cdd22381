/*
 * Drives the login stage of the app: on creation it initialises the SDK and store and subscribes
 * to network, login and server-push events, and on each entry it opens the login window and
 * requests the server list. The server-list result, or its fallbacks, fixes the hot-update
 * address, after which the login window runs or skips the hot update. Connecting to a game server
 * and the first Connected status start the player login. A successful UserLogin2Client triggers a
 * player-data request; its reply fills Player and starts the local record check, and the end of
 * that check moves the app to MainMenuStatus.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FrameWork.SDKManager;
using UnityEngine;

public class LoginStatus : IApplicationStatus
{
    /// <summary>
    /// Set raw from the select-server reply in OnSelectServerEnd, and replaced by
    /// OnGetGameServerInfo with the merged, filtered list that decides how the connection is made.
    /// </summary>
    public static List<SelectServerInfo> serverInfo;
    /// <summary>
    /// Left as the select-server reply's updateAppPath on success, and set to null when that
    /// request fails.
    /// </summary>
    public static string downLoadAPKURL = "";
    /// <summary>
    /// Filled in OnSelectServerEnd from the reply, then the SDK property UpdateDownLoadPath, then
    /// the HotUpdateConfig table, each used only when the earlier source is empty.
    /// </summary>
    public static string hotUpdateOSSURL = "";

    /// <summary>
    /// Assigned in OnEnterStatus before the server request starts, because StartHotUpdate,
    /// OnAnnouncementEndEvent and OnNetworkConenctStatus all dereference it.
    /// </summary>
    private LoginWindow loginWindow;

    /// <summary>
    /// Forced false whenever openDebugServer is on, and set only when OnGetGameServerInfo shows the
    /// server list window.
    /// </summary>
    public static bool openSelectServer = false;
    /// <summary>
    /// The initial true is always overwritten in OnCreate.
    /// </summary>
    public static bool openDebugServer = true;
    /// <summary>
    /// Keeps PlayerStartLogin to the first Connected status after each entry into this stage.
    /// </summary>
    bool isFirstConenct = true;
    /// <summary>
    /// 最后要保证为true，才能进入登录界面
    /// </summary>
    public static bool canLogin = false;
    /// <summary>
    /// True only after the select-server request has failed; InitSelectServer and the retry button
    /// reset it to false.
    /// </summary>
    public static bool networkIDFromData = false;

    public override void OnCreate()
    {
        // Reset here so the flag only becomes true once OnAnnouncementEndEvent runs during this
        // session.
        canLogin = false;
        Application.runInBackground = true;
        // Runs before any listener is added, so the SDK and store are set up before login events
        // can arrive.
        SDKInit();
        InputManager.AddListener<InputNetworkConnectStatusEvent>(OnNetworkConenctStatus);
        GlobalEvent.AddTypeEvent<RequestPlayerData2Client>(OnRequestPlayerData, false);
        GlobalEvent.AddTypeEvent<RecommendFriend2Client>(OnRecommendFriend, false);
        LoginGameController.OnUserLogin += OnUserLogin;
        LoginGameController.OnSDKLoginCallBack += RceviceLoginEvent;
        LoginGameController.OnAskUseActivationCode += OnAskUseActivationCode;
        LocalRecordController.OnEndCheck += OnEndCheck;
        GlobalEvent.AddTypeEvent<FirstBuyInfo2Client>(OnFirstBuyInfo2Client, false);
        GlobalEvent.AddEvent("ErrorCodeMessage", ReceviceMessageErrorCode, false);
        GlobalEvent.AddTypeEvent<GameNotificationData2Client>(OnGameNotificationData, false);
        GlobalEvent.AddTypeEvent<UnlockFunction2Client>(UnlockFunction, false);
        GlobalEvent.AddTypeEvent<FriendCanGetDiamond2Client>(OnFriendCanGetDiamond, false);
         AnnouncementManager.Instance.Init();
        if (!Application.isEditor)
        {
            // Outside the editor, debug servers are enabled only when the stored int is exactly 1;
            // a missing key reads as 0.
            openDebugServer = PlayerPrefs.GetInt("openDebugServer", 0) == 1;
        }
        else
        {
            // In the editor, any mode other than Release turns debug servers on.
            openDebugServer = ApplicationManager.AppMode != AppMode.Release;
        }
        if (openDebugServer)
        {
            openSelectServer = false;
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    private void UnlockFunction(UnlockFunction2Client e, params object[] args)
    {
        // For a head, the unlock check runs at once, and the three effects are queued only if the
        // head is still locked.
        if (e.type == UnlockFunctionType.Head)
        {
            if (!HeadManager.Instance.IsUnlock(e.key))
            {
                Debug.Log("网络解锁头像");
                Timer.DelayCallBack(2.5f, (data) =>
                {
                    EffectAddManager.AddEffect(EffectEnum.HeadPortrait, "", e.key);
                    EffectAddManager.AddEffect(EffectEnum.Enargy, "30", "UnlockFunction");
                    EffectAddManager.AddEffect(EffectEnum.GiveDiamond, "100", "UnlockFunction");
                });
            }
        }
        else if (e.type == UnlockFunctionType.GiantCat)
        {
            // For a giant cat, the count check runs inside the delayed callback, so a cat gained
            // during the delay suppresses the effect.
            Timer.DelayCallBack(2.5f, (data) =>
              {
                  if (CatPeopleManager.Instance.GetCatNum(e.key) <= 0)
                  {
                      Debug.Log("网络解锁伟人喵");
                      EffectAddManager.AddEffect(EffectEnum.GreatnessCat, "1", e.key);
                  }
              });
        }
    }

    private void ReceviceMessageErrorCode(object[] args)
    {
        // An event without arguments is ignored; a first argument that is not a CodeMessageBase
        // makes the cast throw InvalidCastException.
        if (args.Length == 0)
        {
            return;
        }
        CodeMessageBase codeMessageBase = (CodeMessageBase)args[0];

        // Code 0 is treated as no error, so nothing is shown or logged.
        if (codeMessageBase.code == 0)
        {
            return;
        }
        // Account frozen: the localized message, followed by the SDK text when one is set.
        if (codeMessageBase.code == 20004)
        {
            string message = LanguageManager.GetContentByKey($"ErrorCodeMessage/{codeMessageBase.code}");
            string frozenNotification = SDKManager.GetProperties("AccountFrozenNotification", "");
            if (!string.IsNullOrEmpty(frozenNotification))
            {
                message = message + "\n" + frozenNotification;
            }
            DialogWindow.OpenDialog(message);
        }
        else
            HintWindow.ShowHint(LanguageManager.GetContentByKey($"ErrorCodeMessage/{codeMessageBase.code}"));

        // Logged for every nonzero code, whichever window was shown.
        Debug.LogError(
            $"错误：{codeMessageBase.GetType().Name}" + " Code:" + $"{codeMessageBase.code}");
    }

    private void OnAskUseActivationCode(AskUserUseActivationCode2Client t)
    {
        this.OpenUI<ActivationCodeUseWindow>();
    }

    private void OnEndCheck()
    {
        WaitingWindow.CloseWindow();
        ApplicationStatusManager.EnterStatus<MainMenuStatus>();
    }

    /// <summary>
    /// Only failures are handled here; a successful SDK login shows nothing.
    /// </summary>
    private void RceviceLoginEvent(OnLoginInfo info)
    {

        if (!info.isSuccess)
        {
            if (info.error == LoginErrorEnum.GameCenterNotOpen)
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/LoginWindow/GameCenterNotOpen"));
            }
            else if (info.error == LoginErrorEnum.NoInstallApp)
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/LoginWindow/NoInstallApp"));
            }
            else
            {
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/LoginWindow/LoginFailed"));
            }
        }
    }

    private void OnUserLogin(UserLogin2Client e)
    {
        // Any nonzero code stops here, so no record manager is set and no player data is
        // requested.
        if (e.code != 0)
        {
            return;
        }
        // The mirror save manager is initialised with the user id before it becomes
        // Player.recordManager, and Player.user is set before the request because
        // OnRequestPlayerData reads Player.user.userID.
        MirrorSaveManager.Instance.Init(e.user.userID);
        Player.recordManager = MirrorSaveManager.Instance;
        Player.user = e.user;
        NetClientManager.SendMessage(new RequestPlayerData2Server());
    }

    public override void OnEnterStatus()
    {
        // Opened before InitSelectServer so the window exists when the server-list result calls
        // into it.
        loginWindow = ApplicationStatusManager.s_currentAppStatus.OpenUI<LoginWindow>();
        isFirstConenct = true;

        // Added on each entry and removed in OnExitStatus; the listeners added in OnCreate stay
        // registered across exits.
        GlobalEvent.AddTypeEvent<AnnouncementEndEvent>(OnAnnouncementEndEvent, false);
        InitSelectServer();

        AudioGroupSystem.Play("Era_Ancient");
    }

    public override void OnExitStatus()
    {
        base.OnExitStatus();

        GlobalEvent.RemoveTypeEvent<AnnouncementEndEvent>(OnAnnouncementEndEvent, false);
    }
    /// <summary>
    /// Feeds pre-login notices into AnnouncementManager; when the request fails or returns nothing,
    /// AnnouncementEndEvent is dispatched at once, so the login flow goes on without notices.
    /// </summary>
    public void StartNoLoginNotification()
    {
        NoLoginNotificationController.Init(URLManager.GetURL("NoLoginNotification"));
        NoLoginNotificationController.GetNotifications(new RequestNotificationInfo()
        {
            language = LanguageManager.CurrentLanguage
        }, (error, infos) =>
        {
            Debug.LogWarning("NoLoginNotificationController:" + string.IsNullOrEmpty(error) + "    info: " + JsonUtils.ToJson(infos));
            if (!string.IsNullOrEmpty(error))
            {
                AnnouncementEndEvent.Dispatch();
                return;
            }
            if (infos.Count == 0)
            {
                AnnouncementEndEvent.Dispatch();
                return;
            }
            for (int i = 0; i < infos.Count; i++)
            {
                // Each notice is queued with an empty id and the fetched title and content, and
                // display starts only after all of them are queued.
                AnnouncementContent2Client content = new AnnouncementContent2Client();
                content.id = "";
                content.content = infos[i].content;
                content.titleName = infos[i].title;
                AnnouncementManager.Instance.OnGetAnnouncementMessage(content);
            }
            AnnouncementManager.Instance.StartShow(true);
        });
    }

    private void OnAnnouncementEndEvent(AnnouncementEndEvent e, object[] args)
    {
        AnnouncementManager.Instance.StartShow(false);
        // The static flag stays true when the window is not yet ready to log in; when the window
        // can log in, auto-login runs and the flag is cleared.
        canLogin = true;
        if (loginWindow.canLogin)
        {
            loginWindow.AutoLogin();
            canLogin = false;
        }
    }
    #region 选服
    /// <summary>
    /// 获取可选服务器列表并选择，这两个都获取到服务器信息后进入热更新，并且后续再走自动登录
    /// </summary>
    private void InitSelectServer()
    {
        networkIDFromData = false;
        // Subscribed before the request and only once, so re-entering this stage keeps one handler.
        SelectNetworkController.OnSelectServerEnd -= OnSelectServerEnd;
        SelectNetworkController.OnSelectServerEnd += OnSelectServerEnd;
        SelectNetworkController.SetServerUrl(URLManager.GetURL("SelectServer"));
        SelectNetworkController.Start();
    }

    private void OnSelectServerEnd(string error, SelectServerAllData serverData)
    {
        // Failure path: the hot-update address comes from the SDK property, then the config table.
        // The APK address is cleared and networkIDFromData is set to true.
        if (!string.IsNullOrEmpty(error))//网络请求发生错误 1.电脑网络断网 2.设备不支持
        {
            Debug.LogError("OnSelectServerEnd error" + error);
            hotUpdateOSSURL = SDKManager.GetProperties("UpdateDownLoadPath", "");
            Debug.LogWarning("读取重打包注入的热更新地址：" + hotUpdateOSSURL);
            if (string.IsNullOrEmpty(hotUpdateOSSURL))
            {
                hotUpdateOSSURL = ConfigManager.GetData("HotUpdateConfig", HotUpdateManager.c_downLoadPathKey).GetString();
                Debug.LogError("进入最后的热更新保底" + hotUpdateOSSURL);
            }
            downLoadAPKURL = null;

            networkIDFromData = true;
            if (string.IsNullOrEmpty(hotUpdateOSSURL))//读取配置表均失败，弹窗提示无法读取服务器配置，重试？还是退出
            {
                // Retry restarts the request without subscribing again, so its result comes back
                // to this method; the other choice quits the app.
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/SelectServerFail"),
                    () =>
                    {
                        Debug.Log("重新请求服务器信息");
                        networkIDFromData = false;
                        SelectNetworkController.Start();
                    },
                    () =>
                    {
                        Debug.Log("不选服，退出");
                        Application.Quit();
                    });
            }
            else
            {
                StartHotUpdate();
            }
            return;
        }

        // Success path: the reply supplies the server list and both addresses, and an empty
        // hot-update path falls back in the same order as on failure.
        serverInfo = serverData.serverInfos;
        hotUpdateOSSURL = serverData.hotUpdatePath;
        downLoadAPKURL = serverData.updateAppPath;

        Debug.Log("来自选服服务器的信息：热更新地址" + hotUpdateOSSURL + "apk地址" + downLoadAPKURL);
        if (string.IsNullOrEmpty(hotUpdateOSSURL))//如果选服服务器没有热更新配置的话
        {
            hotUpdateOSSURL = SDKManager.GetProperties("UpdateDownLoadPath", hotUpdateOSSURL);
            Debug.Log("=======选服服务器无热更新地址，直接读取打包配置" + hotUpdateOSSURL);
        }
        if (string.IsNullOrEmpty(hotUpdateOSSURL))
        {
            hotUpdateOSSURL = ConfigManager.GetData("HotUpdateConfig", HotUpdateManager.c_downLoadPathKey).GetString();
            Debug.LogWarning("=======进入最后的热更新保底" + hotUpdateOSSURL);
        }
        StartHotUpdate();
        Debug.Log("OnSelectServerInfoEnd");
    }

    private void StartHotUpdate()
    {
        // With asset bundles the login window runs the hot update; without them it is told at once
        // that the hot update has ended.
        if (ApplicationManager.Instance.UseAssetsBundle)
        {
            Debug.Log("使用bundle ，准备开始热更新");
            loginWindow.StartHotUpdate();
        }
        else
        {
            Debug.Log("不用bundle ，直接进入");
            loginWindow.HotUpdateEnd();
        }
    }

    /// <summary>
    /// The parameter shadows the static field, which is why the static is written with its class
    /// name.
    /// </summary>
    public void OnGetGameServerInfo(List<SelectServerInfo> serverInfo)
    {
        List<SelectServerInfo> realServerInfo = new List<SelectServerInfo>();

        // In debug or non-Release mode, every row of the local server table is added first as
        // status 0.
        if (openDebugServer || ApplicationManager.AppMode != AppMode.Release)
        {
            List<SelectNetworkDataGenerate> allData = DataGenerateManager<SelectNetworkDataGenerate>.GetAllDataList();
            for (int i = 0; i < allData.Count; i++)
            {
                SelectServerInfo newInfo = new SelectServerInfo();
                newInfo.ip = allData[i].m_serverIP;
                newInfo.port = allData[i].m_port;
                newInfo.status = 0;
                newInfo.serverDescriptionName = allData[i].m_description;
                realServerInfo.Add(newInfo);
            }
        }

        // Server entries are kept only when their status is 0 and their ip is non-empty. For
        // example, with debug off in Release, three entries where one has status 1 and one has an
        // empty ip leave a single entry, so the code connects to it directly without showing the
        // window.
        if (serverInfo != null)
        {
            for (int i = 0; i < serverInfo.Count; i++)
            {
                if (serverInfo[i].status == 0 && !string.IsNullOrEmpty(serverInfo[i].ip))
                {
                    realServerInfo.Add(serverInfo[i]);
                }
            }
        }
        LoginStatus.serverInfo = realServerInfo;
        if (LoginStatus.serverInfo == null || LoginStatus.serverInfo.Count == 0)
        {
            // No usable server falls back to the local table row picked by the NetworkID SDK
            // property.
            ConnectNetworkByLocalInfo();
        }
        else if (LoginStatus.serverInfo.Count == 1)
        {
            ConnectNetwork(LoginStatus.serverInfo[0].ip, LoginStatus.serverInfo[0].port);
        }
        else
        {
            openSelectServer = !openDebugServer;
            // With two or more servers the player picks one; the window is closed before
            // connecting to the chosen address.
            this.OpenUI<SelectNetworkWindow>().Init((data) =>
            {
                this.CloseUI<SelectNetworkWindow>();
                ConnectNetwork(data.ip, data.port);
            });
        }
    }

    private void ConnectNetworkByLocalInfo()
    {
        SelectNetworkDataGenerate netWorkData = DataGenerateManager<SelectNetworkDataGenerate>.GetData(SDKManager.GetProperties("NetworkID", "3"));
        ConnectNetwork(netWorkData.m_serverIP, netWorkData.m_port);
        Debug.LogError("走入最终保底服务器" + netWorkData.m_serverIP + "port" + netWorkData.m_port);
    }

    private void ConnectNetwork(string serverIP, int port)
    {
        // The channel and target are recorded for diagnostics before connecting; the channel is
        // "GameCenter" when the SDK has no ChannelName.
        string defaultChannel = "GameCenter";
        string channel = SDKManager.GetProperties("ChannelName", defaultChannel);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("渠道", channel);
        ApplicationInfoCollecter.AddNetworkStateInfoValue("连接服务器", serverIP + ":" + port);
        Debug.Log("连接网络：" + serverIP);
        NetClientManager.Connect(serverIP, port);
    }
    #endregion

    private void OnNetworkConenctStatus(InputNetworkConnectStatusEvent msg)
    {
        // Only a Connected status matters, so the other two checks add nothing. Reconnects within one
        // entry do not restart login because of isFirstConenct, which each entry sets again.
        if (msg.m_status != NetworkState.FaildToConnect && msg.m_status != NetworkState.ConnectBreak && msg.m_status == NetworkState.Connected)
        {
            if (isFirstConenct)
            {
                loginWindow.PlayerStartLogin();
            }
            // Cleared after the first Connected status, so reconnects within this entry do not
            // call PlayerStartLogin again.
            isFirstConenct = false;
        }
    }

    private void OnRequestPlayerData(RequestPlayerData2Client e, params object[] args)
    {
        Player.userData = e.userData;
        Player.frendsData = e.frendsData;
        //更新时间
        TimeManager.Instance.serverUpdateTime = e.serviceTime;
        // The cast truncates, e.g. 12.8 seconds since startup becomes 12.
        TimeManager.Instance.gameStartLoginTime = (int)Time.realtimeSinceStartup;
        //先进行验证
        LocalRecordController.StartCheck(Player.user.userID);
        NetClientManager.SendMessage(new RecommendFriend2Server());
    }
    private void OnRecommendFriend(RecommendFriend2Client e, params object[] args)
    {
        Player.frendsData.recommendFriends = e.infos;
    }

    private void OnFirstBuyInfo2Client(FirstBuyInfo2Client e, params object[] args)
    {
        Player.firstBuyDouble = e.firstBuyDouble;
        Player.firstChargeAwardStatus = e.firstChargeAwardStatus;
    }
    /// <summary>
    /// SDKManager.Init runs first; every DiamondShop row then becomes a normal CNY good whose
    /// display price is the price prefixed with "¥", e.g. 6 becomes "¥6", and the list initialises
    /// the store.
    /// </summary>
    public void SDKInit()
    {
        SDKManager.Init();


        List<DiamondShopDataGenerate> dias = DataGenerateManager<DiamondShopDataGenerate>.GetAllDataList();
        List<LocalizedGoodsInfo> goodInfos = new List<LocalizedGoodsInfo>();
        foreach (var dia in dias)
        {
            LocalizedGoodsInfo goodinfo = new LocalizedGoodsInfo(dia.m_key, GoodsType.NORMAL, dia.m_price, "CNY", "");
            goodinfo.localizedPriceString = "¥" + dia.m_price;
            goodInfos.Add(goodinfo);
        }
        //初始化商店
        StorePayController.Init(goodInfos);
    }

    private void OnGameNotificationData(GameNotificationData2Client e, params object[] args)
    {
        // recordTime is read as DateTime ticks and reduced to a "yyyy-MM-dd" day key, so all
        // records from one day share a bucket.
        string key = new DateTime(e.recordTime).ToString("yyyy-MM-dd");
        foreach (NotificationData data in e.datas)
        {
            // Each item takes the message's type, then is filed under day, then type, then nid,
            // creating missing levels on the way.
            data.notificationType = e.notificationType;
            Dictionary<string, Dictionary<string, NotificationData>> typeDatas = null;
            if (!Player.allNotificationData.ContainsKey(key))
            {
                typeDatas = new Dictionary<string, Dictionary<string, NotificationData>>();
                Player.allNotificationData.Add(key, typeDatas);
            }
            else
            {
                typeDatas = Player.allNotificationData[key];
            }
            Dictionary<string, NotificationData> dayTypeDatas = null;
            if (!typeDatas.ContainsKey(e.notificationType))
            {
                dayTypeDatas = new Dictionary<string, NotificationData>();

                typeDatas.Add(e.notificationType, dayTypeDatas);
            }
            else
            {
                dayTypeDatas = typeDatas[e.notificationType];
            }

            // Action 0 inserts or replaces by nid; any other action removes the nid if present,
            // and never creates a day or type bucket that stays empty.
            if (e.action == 0)
            {
                if (!dayTypeDatas.ContainsKey(data.nid))
                {
                    dayTypeDatas.Add(data.nid, data);
                }
                else
                {
                    dayTypeDatas[data.nid] = data;
                }
            }
            else
            {
                if (dayTypeDatas.ContainsKey(data.nid))
                {
                    dayTypeDatas.Remove(data.nid);
                }
            }
        }
    }

    private void OnFriendCanGetDiamond(FriendCanGetDiamond2Client e, params object[] args)
    {
        Player.frendsData.currentDiamond = e.currentDiamond;
        Player.frendsData.maxCanGetDiamond = e.maxCanGetDiamond;
    }
}
