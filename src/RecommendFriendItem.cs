/*
 * One recommended-player row: it shows the player and an add button that sends a friend request by
 * invite code.
 */
using FrameWork.SDKManager;
using System;
using System.Collections.Generic;

public class RecommendFriendItem : UIBase
{
    public UserData userData;

    public void InitItem(UserData l_userData)
    {
        userData = l_userData;
        RemoveAllListener();
        AddOnClickListener("Btn_Add", Btn_Add);
        UpdateUI();
    }
    /// <summary>
    /// The ID is kept in recommendFriendsMarkAdd on Player.frendsData, so UpdateUI shows Btn_Sended
    /// instead of Btn_Add, also after the window rebuilds the row.
    /// </summary>
    private void Btn_Add(InputUIOnClickEvent inputEvent)
    {
        SDKManager.Log("Game_AddFriendByRecommend", new Dictionary<string, string>());
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        AddFriend2Server.AddFriend(userData.inviteCode);
        Player.frendsData.recommendFriendsMarkAdd.Add(userData.ID);
        UpdateUI();
        AddFriendEvent.Dispatch();
    }
    /// <summary>
    /// Alpha 1 makes the row opaque; the status text uses one of the two online or offline language
    /// keys.
    /// </summary>
    public void UpdateUI()
    {
        AnimSystem.UguiAlpha(this.gameObject, 1f, 1f, 0.1f);
        SetText("txt_Name", userData.nickName);
        var eraKey = DataGenerateManager<EraDataGenerate>.GetData(userData.era + "").m_Name;
        SetText("txt_Era", LanguageManager.GetContentByKey(eraKey));
        SetText("txt_Popu", userData.Population);
        SetText("txt_Status", userData.onlineState == true ? LanguageManager.GetContentByKey("UI/FriendWindow/Online") : LanguageManager.GetContentByKey("UI/FriendWindow/OutLine"));

        UGUITool.SetImageSprite(GetImage("Head"), HeadManager.Instance.GetHeadByKey(userData.headPortrait).m_Image);
        if (Player.frendsData.recommendFriendsMarkAdd.Contains(userData.ID))
        {
            SetActive("Btn_Add", false);
            SetActive("Btn_Sended", true);
        }
        else
        {
            SetActive("Btn_Add", true);
            SetActive("Btn_Sended", false);
        }
    }
}
