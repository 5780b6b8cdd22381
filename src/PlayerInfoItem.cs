/*
 * Builds the header row for one bonus category. It picks sprites by the category name, shows the
 * bonus percentage truncated to a whole number, and toggles the paired detail panel with an
 * animation when Bg is clicked.
 */
using UnityEngine;

public class PlayerInfoItem : UIBase
{
    PlayerInfoType playerInfoType;
    PlayerInfoItem2 playerInfoItem2;

    public void InitItem(PlayerInfoType l_playerInfoType, PlayerInfoItem2 l_playerInfoItem2)
    {
        playerInfoType = l_playerInfoType;
        playerInfoItem2 = l_playerInfoItem2;
        UpdateItem();

        AddOnClickListener("Bg", Btn_Show);
    }

    void Btn_Show(InputUIOnClickEvent inputEvent)
    {
        playerInfoItem2.ChangeInfo(!playerInfoItem2.isShow, true);
    }

    void UpdateItem()
    {
        SetImageSprite(GetImage("Image"), "CLT_PlayerInfo_" + playerInfoType);
        SetImageSprite(GetImage("Bg"), "CLT_PlayerInfo_BG_" + playerInfoType);

        float add = PlayerInfoManager.Instance.GetPlayerAdd3(playerInfoType);
        // Truncation drops the fraction, so 12.7 shows as "+12%".
        add = (int)add;
        SetText("txt", LanguageManager.GetContentByKey("UI/PlayerInfo/Title" + playerInfoType, "+" + add + "%"));
    }
}
