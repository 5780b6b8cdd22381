/// <summary>
/// A player asking to be friends, with buttons to accept or refuse; the server's answer
/// (ReplyAskFriend2Client) removes the request and rebuilds the list.
/// </summary>
public class AddFriendItem : UIBase
{
    /// <summary>
    /// The request this row shows. InitItem sets it, and both buttons reply with its userData.ID,
    /// which is the ID of the player who asked.
    /// </summary>
    public FriendInfoData friendInfo;

    public void InitItem(FriendInfoData l_friendInfo)
    {
        friendInfo = l_friendInfo;
        // The same item can be initialised again when the list is rebuilt. Without this, its
        // handlers would be added a second time and one tap would send the reply twice.
        RemoveAllListener();
        AddOnClickListener("Btn_Agree", Btn_Agree);
        AddOnClickListener("Btn_Refuse", Btn_Refuse);
        UpdateUI();
    }

    private void Btn_Agree(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        // Only the answer is sent here. Unlike AskHelpItem, the buttons stay visible until the
        // server's answer rebuilds the list.
        ReplyAskFriend2Server.Reply(friendInfo.userData.ID, true);
    }

    private void Btn_Refuse(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ReplyAskFriend2Server.Reply(friendInfo.userData.ID, false);
    }

    public void UpdateUI()
    {
        UserData userData = friendInfo.userData;
        SetText("txt_Name", userData.nickName);
        // The era number is turned into text to use as the EraData key; era 3, for example, reads
        // row "3", whose name key is then translated.
        SetText("txt_Era", LanguageManager.GetContentByKey(DataGenerateManager<EraDataGenerate>.GetData(userData.era + "").m_Name));
        SetText("txt_Popu", userData.Population);
        SetText("txt_Status", LanguageManager.GetContentByKey(userData.onlineState ? "UI/FriendWindow/Online" : "UI/FriendWindow/OutLine"));
        UGUITool.SetImageSprite(GetImage("Head"), HeadManager.Instance.GetHeadByKey(userData.headPortrait).m_Image);
    }
}
