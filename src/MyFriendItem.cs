/*
 * One row of the own-friends list. InitItem stores the friend's FriendInfoData, draws the row and
 * subscribes to the static FriendIntimacyManager events. Tapping the head asks to confirm removing
 * the friend, the ask button sends a help request, and the gift button claims an intimacy reward.
 * Each intimacy event redraws only the intimacy part, and only for this friend's ID.
 */
using FrameWork.SDKManager;
public class MyFriendItem : UIBase
{
    /// <summary>
    /// Set by InitItem and read by every handler; the window finds rows by friendInfo.userData.ID.
    /// </summary>
    public FriendInfoData friendInfo;
    /// <summary>
    /// Last value fetched by UpdateFriendIntimacy; null when the manager has none for this friend.
    /// </summary>
    public FriendIntimacyData friendIntimacyData;

    public void InitItem(FriendInfoData l_friendInfo)
    {
        friendInfo = l_friendInfo;
        UpdateUI();
        // Old listeners are removed before new ones are added, so a reused row does not get two
        // handlers per button.
        RemoveAllListener();
        AddOnClickListener("Btn_AskHelp", Btn_AskHelp);
        AddOnClickListener("Head", Btn_Head);
        AddOnClickListener("Btn_FriendIntimacyGift", Btn_FriendIntimacyGift);
        // These static events are removed in OnUIDestroy; otherwise the destroyed item would still
        // get them. Removing them first keeps a reused item from getting each one twice.
        FriendIntimacyManager.OnIntimacyLevelUp -= OnIntimacyLevelUp;
        FriendIntimacyManager.OnRewardEnd -= OnRewardEnd;
        FriendIntimacyManager.OnDegreeOfIntimacyChange -= OnDegreeOfIntimacyChange;
        FriendIntimacyManager.OnIntimacyLevelUp += OnIntimacyLevelUp;
        FriendIntimacyManager.OnRewardEnd += OnRewardEnd;
        FriendIntimacyManager.OnDegreeOfIntimacyChange += OnDegreeOfIntimacyChange;
    }

    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();
        FriendIntimacyManager.OnIntimacyLevelUp -= OnIntimacyLevelUp;
        FriendIntimacyManager.OnRewardEnd -= OnRewardEnd;
        FriendIntimacyManager.OnDegreeOfIntimacyChange -= OnDegreeOfIntimacyChange;
    }


    /// <summary>
    /// Removal goes through a confirm dialog; the list changes only when the window rebuilds on
    /// DeleteFriend2Client.
    /// </summary>
    private void Btn_Head(InputUIOnClickEvent inputEvent)
    {
        DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/FriendWindow/DestroyFriend", friendInfo.userData.nickName), () =>
        {
            DeleteFriend2Server.SendMessage(friendInfo.userData.ID);
        }, null);
    }

    private void Btn_AskHelp(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        // A request already sent is not sent again; the row is redrawn right after sending.
        if (!friendInfo.sendHelp)
        {
            AskFriendHelp2Server.AskHelp(friendInfo.userData.ID);
            UpdateUI();
        }
    }
    /// <summary>
    /// Alpha is set to 1 so the row is opaque. Btn_AskHelp shows while no request is sent,
    /// Btn_Asked once sent and not yet helped, and Btn_Helped whenever beHelped is set. The era
    /// number is turned into a string to look up its name key.
    /// </summary>
    public void UpdateUI()
    {
        AnimSystem.UguiAlpha(this.gameObject, 1, 1, 0.01f);
        SetText("txt_Name", friendInfo.userData.nickName);
        var eraKey = DataGenerateManager<EraDataGenerate>.GetData(friendInfo.userData.era + "").m_Name;
        SetText("txt_Era", LanguageManager.GetContentByKey(eraKey));
        SetText("txt_Popu", friendInfo.userData.Population + LanguageManager.GetContentByKey("UI/Public/Population"));
        SetActive("Img_Status_online", friendInfo.userData.onlineState);
        SetActive("Img_Status_offline", !friendInfo.userData.onlineState);
        SetActive("Btn_AskHelp", !friendInfo.sendHelp);
        SetActive("Btn_Asked", friendInfo.sendHelp && !friendInfo.beHelped);
        SetActive("Btn_Helped", friendInfo.beHelped);
        UGUITool.SetImageSprite(GetImage("Head"), HeadManager.Instance.GetHeadByKey(friendInfo.userData.headPortrait).m_Image);
        UpdateFriendIntimacy();
    }

    private void Btn_FriendIntimacyGift(InputUIOnClickEvent inputEvent)
    {
        FriendIntimacyManager.Reward(friendInfo.userData.ID);
    }

    /// <summary>
    /// The bar's maximum comes from the level table, keyed by the level as a string, and the shown
    /// degree is capped at it. For example, degree 130 with a maximum of 100 shows "100/100" and a
    /// full slider. Without intimacy data the gift button is hidden.
    /// </summary>
    private void UpdateFriendIntimacy()
    {
        friendIntimacyData = FriendIntimacyManager.GetFriendIntimacyData(friendInfo.userData.ID);
        if (friendIntimacyData != null)
        {
            string levelOfIntimacy = friendIntimacyData.levelOfIntimacy.ToString();
            SetText("FriendlyLv", friendIntimacyData.levelOfIntimacy.ToString());
            float degreeOfIntimacy = friendIntimacyData.degreeOfIntimacy;
            float degreeOfIntimacyMax = DataGenerateManager<FriendIntimacyLevelDataGenerate>.GetData(levelOfIntimacy).m_degreeOfIntimacy;
            degreeOfIntimacy = System.Math.Min(degreeOfIntimacy, degreeOfIntimacyMax);
            SetText("FriendlyNum", degreeOfIntimacy + "/" + degreeOfIntimacyMax);
            SetSlider("Slider_Friendly", degreeOfIntimacy / degreeOfIntimacyMax);
            SetActive("Btn_FriendIntimacyGift", FriendIntimacyManager.CanReward(friendInfo.userData.ID));
        }
        else
        {
            SetActive("Btn_FriendIntimacyGift", false);
        }
    }

    /// <summary>
    /// Events from the static manager reach every row, so each handler acts only for this row's
    /// friend.
    /// </summary>
    private void OnIntimacyLevelUp(FriendIntimacyData data)
    {
        if (data.userID == friendInfo.userData.ID)
        {
            UpdateFriendIntimacy();
        }
    }

    private void OnRewardEnd(FriendIntimacyData data)
    {
        if (data.userID == friendInfo.userData.ID)
        {
            UpdateFriendIntimacy();
        }
    }

    private void OnDegreeOfIntimacyChange(FriendIntimacyData data)
    {
        if (data.userID == friendInfo.userData.ID)
        {
            UpdateFriendIntimacy();
        }
    }
}
