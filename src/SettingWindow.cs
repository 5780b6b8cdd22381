/*
 * Shows the player's name and head and a grid of unlocked head portraits, each of which asks the
 * server for that head; the rename and redeem buttons hand off to ChangeNameWindow and
 * RemeedCodeController. OnOpen subscribes to the rename and head-change events and OnClose removes
 * the same handlers, and either event rebuilds the whole view through UpdateInfo.
 */
using System.Collections.Generic;

/// <summary>
/// The player's own settings: the name (renamed through ChangeNameWindow), the head portrait, chosen
/// among the owned ones, and a redeem code; the server answers each.
/// </summary>
public class SettingWindow : UIWindowBase
{
    private List<UIBase> m_heads = new List<UIBase>();

    public override void OnOpen()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
        AddOnClickListener("Btn_Rename", Btn_Rename);
        AddOnClickListener("Btn_Redeem", Btn_Redeem);
        // These two subscriptions are removed in OnClose with the same handler, so the two lists
        // must be kept matching.
        GlobalEvent.AddTypeEvent<PlayerRename2Client>(OnInfoChange);
        GlobalEvent.AddTypeEvent<HeadChangeEvent>(OnInfoChange);
        UpdateInfo();
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveTypeEvent<PlayerRename2Client>(OnInfoChange);
        GlobalEvent.RemoveTypeEvent<HeadChangeEvent>(OnInfoChange);
    }

    void OnInfoChange<T>(T e, params object[] args)
    {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        SetText("txt_Name", Player.userData.nickName);
        SetImageSprite("Img_Head", HeadManager.Instance.GetHeadByKey(Player.userData.headPortrait).m_Image);
        // The head grid is destroyed and rebuilt on each call, so repeated events do not stack
        // duplicate items.
        foreach (UIBase item in m_heads)
        {
            DestroyItem(item);
        }
        m_heads.Clear();
        foreach (HeadPortraitDataGenerate head in DataGenerateManager<HeadPortraitDataGenerate>.GetAllDataList())
        {
            if (HeadManager.Instance.IsUnlock(head.m_key))
            {
                // Each button's lambda captures this item's own key and sends it with
                // HeadPortraitChange2Server.ChangeHead when tapped.
                string key = head.m_key;
                UIBase item = CreateItem("HeadItem", "Content_Head");
                item.SetImageSprite("Btn", head.m_Image);
                item.AddOnClickListener("Btn", (e) => HeadPortraitChange2Server.ChangeHead(key));
                m_heads.Add(item);
            }
        }
    }

    void Btn_Rename(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.OpenUI<ChangeNameWindow>().InitWindow(true);
    }

    void Btn_Redeem(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        // The code is trimmed of surrounding whitespace before it is sent; an empty field is still
        // passed on, as an empty string.
        RemeedCodeController.UseRemeedCode(GetInputField("InputField_Code").text.Trim());
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
