using System.Collections.Generic;
using FrameWork.SDKManager;

/// <summary>
/// Top of the add tab: the player's own invite code to share, and a field to send a friend request
/// to another player's code.
/// </summary>
public class FindFriendItem : UIBase
{
    public void InitItem(string inviteCode)
    {
        SetText("txt_MyCode", LanguageManager.GetContentByKey("UI/FriendWindow/MyInviteCode", inviteCode));
        RemoveAllListener();
        AddOnClickListener("Btn_Find", Btn_Find);
    }

    private void Btn_Find(InputUIOnClickEvent inputEvent)
    {
        string code = GetInputField("InputField_Code").text.Trim();
        if (string.IsNullOrEmpty(code))
        {
            return;
        }
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        SDKManager.Log("Game_AddFriendByCode", new Dictionary<string, string>());
        AddFriend2Server.AddFriend(code);
        AddFriendEvent.Dispatch();
    }
}
