/*
 * A row for a friend's help request. InitItem stores the friend who asked and binds two buttons.
 * Each button sends a yes or no reply with that friend's ID and then hides the buttons, so the row
 * can't answer twice.
 */
using System.Collections.Generic;
using FrameWork.SDKManager;

/// <summary>
/// A friend asking for help; helping gives both players diamonds when the server's answer
/// (ReplyAskFriendHelp2Client) arrives.
/// </summary>
public class AskHelpItem : UIBase
{
    public UserData userData;

    public void InitItem(UserData l_userData, FriendWindow l_friendWindow)
    {
        userData = l_userData;
        // Drops the handlers from an earlier InitItem on this item, so a tap never sends its reply
        // more than once.
        RemoveAllListener();
        AddOnClickListener("Btn_Help", Btn_Help);
        AddOnClickListener("Btn_Refuse", Btn_Refuse);
        UpdateUI();
    }

    private void Btn_Help(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        // Logs the agree event to the SDK with no parameters before the reply is sent.
        SDKManager.Log("Game_AgreeHelp", new Dictionary<string, string>());
        ReplyAskFriendHelp2Server.Reply(userData.ID, true);
        // Hides both buttons at once instead of waiting for the server's answer, which keeps
        // another tap from sending a second reply.
        SetActive("Btns", false);
    }

    private void Btn_Refuse(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        ReplyAskFriendHelp2Server.Reply(userData.ID, false);
        SetActive("Btns", false);
    }

    public void UpdateUI()
    {
        SetText("txt_Name", userData.nickName);
        SetText("txt_Era", LanguageManager.GetContentByKey(DataGenerateManager<EraDataGenerate>.GetData(userData.era + "").m_Name));
        SetText("txt_Popu", userData.Population);
        SetText("txt_Status", LanguageManager.GetContentByKey(userData.onlineState ? "UI/FriendWindow/Online" : "UI/FriendWindow/OutLine"));
        UGUITool.SetImageSprite(GetImage("Head"), HeadManager.Instance.GetHeadByKey(userData.headPortrait).m_Image);
    }
}
