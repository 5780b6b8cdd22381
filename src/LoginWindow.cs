/*
 * Drives the login screen from opening to the hand-off of the server list. OnOpen loads the saved
 * LoginInfo, rebuilds one LoginItem per supported channel, hides the buttons behind the waiting
 * indicator and subscribes to APK-download, APK-size and preload callbacks, which OnClose removes
 * again. Once StartHotUpdate is called, its result either opens an app-update dialog, offers a
 * retry, or leads through HotUpdateEnd and StartPreload to PreloadEnd, which passes the server
 * list to LoginStatus. PlayerStartLogin reveals the buttons, and a UserLogin2Client reply with
 * code 0 closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using FrameWork;
using FrameWork.SDKManager;
using UnityEngine.UI;
using DragonBones;

public class LoginWindow : UIWindowBase
{
    List<LoginItem> loginItems = new List<LoginItem>();
    private LoginInfo loginInfo;

    private CallBack closeCallback;

    /// <summary>
    /// Raised by PlayerStartLogin and cleared again there when an automatic login is attempted.
    /// </summary>
    public bool canLogin = false;
    public LoginAccountPanel accountPanel;
    /// <summary>
    /// Dialog opened for a required app update; GetAPKSize writes the download size into it.
    /// </summary>
    private DialogWindow dialogWindow_DownloadAPK;

    public override void OnOpen()
    {
        InitLogo();


        AddButtonEvent();

        this.AddNetEvent();

        this.ReadData();

        this.ClearItem();
        this.CreatItem();
        this.UpdateUI();
        // Runs after UpdateUI so the buttons stay hidden until PlayerStartLogin shows them.
        this.WaitConenct();

        // These static callbacks are removed again in OnClose.
        APKUpdateManager.downLoadAPKCallBack += DownLoadCallBack;
        APKUpdateManager.getAPKSizeCallBack += GetAPKSize;
        PreloadManager.progressCallBack += ProgressCallBack;
        ApplicationStatusManager.GetStatus<LoginStatus>().StartNoLoginNotification();
    }



    private void InitLogo()
    {
        string logoName = LanguageManager.GetContentByKey("UI/LoginWindow/LogoTexture");

        if (ResourceManager.GetResourceIsExist(logoName))
        {
            SetImageSprite(GetImage("Name"), logoName);
        }

        UnityArmatureComponent cat_airPlane = GetGameObject("Cat_Airplane").GetComponent<UnityArmatureComponent>();

        cat_airPlane.animation.Play("Action");
        // After 1.42 seconds of the Action clip the armature fades into Standby.
        Timer.DelayCallBack(1.42f, (o) => { cat_airPlane.animation.FadeIn("Standby"); });
    }

    public override void OnClose()
    {
        // The callback runs before the handlers are removed, so while it runs this window still
        // receives login and update callbacks.
        if (this.closeCallback != null)
        {
            this.closeCallback();
        }

        this.RemoveNetEvent();
        APKUpdateManager.downLoadAPKCallBack -= DownLoadCallBack;
        APKUpdateManager.getAPKSizeCallBack -= GetAPKSize;
        PreloadManager.progressCallBack -= ProgressCallBack;

        this.ShowWaiting(false);
    }

    public void InitCallback(CallBack callBack)
    {
        closeCallback = callBack;
    }

    public override void OnRefresh()
    {

    }

    private void AddNetEvent()
    {
        GlobalEvent.AddTypeEvent<UserLogin2Client>(OnUserLogin);
    }

    private void RemoveNetEvent()
    {
        GlobalEvent.RemoveTypeEvent<UserLogin2Client>(OnUserLogin);
    }

    private void OnUserLogin(UserLogin2Client e, params object[] args)
    {
        this.ShowWaiting(false);

        // A zero code closes this window; any other code only closes the waiting window, leaving
        // the channel buttons for another try.
        if(e.code == 0)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
        else
        {
            WaitingWindow.CloseWindow();
        }
    }

    #region 数据读取

    public LoginInfo LoginInfo
    {
        get
        {
            return loginInfo;
        }
        set
        {
            this.loginInfo = value;
            // A null record is replaced by a fresh LoginInfo, so after ReadData the property is
            // never null and ChangeLoginType can write to it.
            if (this.loginInfo == null)
            {
                this.loginInfo = new LoginInfo();
            }
        }
    }

    private void ReadData()
    {
        this.LoginInfo = (LoginInfo)MirrorSaveManager.standard.GetRecord("LoginInfo", "LoginInfo", typeof(LoginInfo));
    }

    private void WriteData()
    {
        // Saved under the same record and key that ReadData reads, so the chosen channel is
        // restored on the next open.
        MirrorSaveManager.standard.SaveRecord("LoginInfo", "LoginInfo", this.LoginInfo);
        Debug.LogWarning(this.LoginInfo.loginType);
    }

    #endregion

    #region 按钮事件

    private void AddButtonEvent()
    {
        
    }
    #endregion

    #region 渠道登陆列表

    private void ClearItem()
    {
        // Items from an earlier open are destroyed before CreatItem builds the list again.
        for (int i = 0; i < this.loginItems.Count; i++)
        {
            this.DestroyItem(this.loginItems[i]);
        }

        this.loginItems.Clear();
    }


    /// <summary>
    /// 创建登陆列表
    /// </summary>
    private void CreatItem()
    {
        //登陆列表数据
        List<LoginConfigDataGenerate> alllist = DataGenerateManager<LoginConfigDataGenerate>.GetAllDataList();
        List<string> loginKeys = new List<string>();
        for (int i = 0; i < alllist.Count; i++)
        {

            loginKeys.Add(alllist[i].m_key);
        }

        //SDK工具支持的登陆渠道
        List<string> sdkToolLoginTypes = SDKManager.GetLoginPlatformsBySDKTool(loginKeys);
        // Only keys returned by the SDK layer get a button, in the order it returns them.
        foreach (var loginkey in sdkToolLoginTypes)
        {
            //登陆渠道详细信息
            var loginConfig = DataGenerateManager<LoginConfigDataGenerate>.GetData(loginkey);

            List<string> supportPlatforms=null;
            // A null platform list counts as empty, so such a channel is hidden unless m_UseItem
            // is set or the build is repackaged.
            if (loginConfig.m_SupportPlatform == null)
            {
                supportPlatforms = new List<string>();
            }
            else
            {
                supportPlatforms = new List<string>(loginConfig.m_SupportPlatform);
            }
            
            // Channels with m_UseItem set always show; others show on a repackaged build or when
            // the running platform's enum name is listed. Example: a list of {"Android"} on an
            // iPhone, whose name is "IPhonePlayer", skips the channel.
            if (!loginConfig.m_UseItem)
            {
                if (SDKManagerNew.isRePackage)//重打包时 不需要设备判断是否显示
                {
                }
                else
                {
                    if (!supportPlatforms.Contains(Application.platform.ToString()))
                    {
                        continue;
                    }
                }
               
            }

            LoginItem item = (LoginItem)CreateItem("LoginItem", "Buttons");
            item.InitItem(loginConfig, this);
            loginItems.Add(item);
        }
        // Forces the layout to place the new buttons in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Buttons"));

    }

    public void ShowLoginAccountPanel()
    {
        accountPanel.gameObject.SetActive(true);
    }

    public void AutoLogin()
    {
        // Needs at least one login item, since an empty list makes the index throw
        // ArgumentOutOfRangeException. Btn_Login ignores its event argument, so null is passed.
        if (SDKManager.GetProperties("DirectlyLogin", "false") == "true")
        {
            loginItems[0].Btn_Login(null);
            SetActive("Buttons", false);
        }
    }
    #endregion

    #region 显示

    private void UpdateUI()
    {
        for (int i = 0; i < loginItems.Count; i++)
        {
            loginItems[i].ChangeSelect();
        }

        SetText("Version", LanguageManager.GetContentByKey("UI/LoginWindow/Version") + ApplicationManager.Version);

        if (Player.isExamine)
        {
            GetGameObject("LoadingTxt").SetActive(false);
        }
        SetActive("Healthy", LogoStatus.openHealthWindow);
    }

    #endregion

    public void ChangeLoginType(string l_loginType)
    {
        // Saved before UpdateUI so every item's marker compares against the new value.
        LoginInfo.loginType = l_loginType;
        this.WriteData();
        this.UpdateUI();
    }

    //显示等待界面
    void ShowWaiting(bool show)
    {
        SetActive("Waiting", show);
    }

    //等待SDK初始化
    void WaitConenct()
    {
        ShowWaiting(true);
        SetActive("Buttons", false);
        SetActive("LoadingBg", false);
    }


    #region 热更

    //开始热更
    public void StartHotUpdate()
    {
        ShowWaiting(false);
        string url = LoginStatus.hotUpdateOSSURL;
        Debug.LogWarning("开始热更新：" + url);
        HotUpdateManager.StartHotUpdate(url, ReceviceUpdateStatus);
        GetSlider("Slider").value = 0;
        SetActive("Buttons", false);
        // The loading background shows on every platform except iPhone.
        SetActive("LoadingBg", !(Application.platform == RuntimePlatform.IPhonePlayer));
    }

    //APK下载回调
    private void DownLoadCallBack(DownLoadAPKResult info)
    {
        if (!string.IsNullOrEmpty(info.error))
        {
            // On a download error the dialog either retries the same APK URL or quits the
            // application.
            DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/DownloadFailed", info.error), () =>
            {
                APKUpdateManager.DownloadApk(LoginStatus.downLoadAPKURL);
            }, () => { Application.Quit(); });
            return;
        }
        int toTalProgress = info.toTalProgress;
        int currentProgress = info.progress;
        // Both counts are cast to float so the ratio is not truncated by integer division; 30 of
        // 120 gives 0.25.
        GetSlider("Slider").value = (float)currentProgress / (float)toTalProgress;
    }

    //获得APK大小
    private void GetAPKSize(GetAPKSizeResult info)
    {
        // Truncated to whole megabytes, e.g. 45.8 becomes 45; with no update dialog open the size
        // is dropped.
        int size = (int)info.GetToTalProgress_M();
        if (dialogWindow_DownloadAPK != null)
        {
            dialogWindow_DownloadAPK.InitDescribe("需要更新，大小：" + size + "M");
        }
    }

    //接收热更回调
    private void ReceviceUpdateStatus(HotUpdateStatusInfo info)
    {
        GetSlider("Slider").value = info.m_loadState.progress;

        // Statuses not listed in these branches only move the slider.
        if (info.m_status == HotUpdateStatusEnum.NeedUpdateApplication)
        {
            string describe = "需要更新，大小：获取中";
            // Only Android can download the package in place; elsewhere the confirm button does
            // nothing and the text asks for a new version.
            if (Application.platform != RuntimePlatform.Android)
            {
                describe = "版本过低，需要下载新版本包";
            }
            dialogWindow_DownloadAPK = DialogWindow.OpenDialog(describe
                , () =>
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        APKUpdateManager.DownloadApk(LoginStatus.downLoadAPKURL);
                    }
                }, () =>
                {
                    Application.Quit();
                });
            // The size request is answered through GetAPKSize, which fills in the dialog opened
            // just above.
            APKUpdateManager.Init();
            SDKManager.GetAPKSize();
        }
        else if (info.m_status == HotUpdateStatusEnum.NoNeedUpdateApplication || info.m_status == HotUpdateStatusEnum.UpdateSuccess)
        {
            this.HotUpdateEnd();
        }
        else if (info.m_status == HotUpdateStatusEnum.VersionFileDownLoadFail || info.m_status == HotUpdateStatusEnum.Md5FileDownLoadFail || info.m_status == HotUpdateStatusEnum.UpdateFail)
        {
            // A failed version, MD5 or update step offers either a full retry through
            // StartHotUpdate or quitting.
            DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/UpdateFailed", info.m_status), () => { StartHotUpdate(); }, () => { Application.Quit(); });
        }
    }

    /// <summary>
    /// 热更新结束
    /// </summary>
    public void HotUpdateEnd()
    {
        ShowWaiting(false);

        StartPreload();
    }
    #endregion


    #region 预加载

    //开始预加载
    private void StartPreload()
    {
        // iPhone skips preloading and goes straight to PreloadEnd.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PreloadEnd();
            return;
        }

        // The list is empty; ProgressCallBack ends preloading when it reports a count of 0.
        PreloadManager.StartLoad(new List<PreloadResourcesDataGenerate>());
    }

    //预加载进度回调
    private void ProgressCallBack(int currentNum, int count)
    {
        // Example: 3 of 10 sets the slider to 0.3; 10 of 10 or a count of 0 ends preloading
        // instead, which also keeps the division below from dividing by zero.
        if (count == 0 || currentNum >= count)
        {
            Debug.Log("预加载结束：" + currentNum + "/" + count);
            PreloadEnd();
            return;
        }
        float progress = (float)currentNum / (float)count;
        GetSlider("Slider").value = progress;
    }

    //预加载结束
    private void PreloadEnd()
    {
        GetSlider("Slider").value = 1;

        // When enabled and the SDK supplies a NetworkID, the server list is replaced by a single
        // entry built from that network's config row, with status 0.
        if (LoginStatus.networkIDFromData)
        {
            string networkID = SDKManager.GetProperties("NetworkID", null);
            if (!string.IsNullOrEmpty(networkID))
            {
                var data = DataGenerateManager<SelectNetworkDataGenerate>.GetData(networkID);
                LoginStatus.serverInfo = new List<SelectServerInfo>();
                SelectServerInfo info = new SelectServerInfo();
                info.ip = data.m_serverIP;
                info.port = data.m_port;
                info.serverDescriptionName = data.m_description;
                info.serverName = networkID;
                info.status = 0;

                LoginStatus.serverInfo.Add(info);

                Debug.Log($"根据重打包注入选择服务器{networkID}ip:" + info.ip + " port: " + info.port);
            }
        }
        // Runs on every path, with whatever server list LoginStatus holds at that point.
        ApplicationStatusManager.GetStatus<LoginStatus>().OnGetGameServerInfo(LoginStatus.serverInfo);
    }
    #endregion

    #region 玩家开始登陆
    public void PlayerStartLogin()
    {
        this.SetActive("Buttons", true);
        this.SetActive("LoadingBg", false);
        canLogin = true;
        // When LoginStatus already allows it, AutoLogin runs (it logs in only if DirectlyLogin is
        // "true") and canLogin is cleared.
        if (LoginStatus.canLogin)
        {
            AutoLogin();
            canLogin = false;
        }
    }    
    #endregion


}
