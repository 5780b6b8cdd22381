/*
 * A collapsible panel listing the bonus lines for one category. InitItem creates a row for each
 * positive bonus, sizes the expanded height from the row count and starts collapsed. ChangeInfo
 * switches between the collapsed and expanded sizes, either directly or with a 0.2 s tween, and
 * the panel's own arrows and the paired header both call it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoItem2 : UIBase
{
    PlayerInfoType playerInfoType;
    /// <summary>
    /// Collapsed size. toSize is replaced in InitItem once the rows exist.
    /// </summary>
    Vector2 fromSize = new Vector2(902,45);
    Vector2 toSize = new Vector2(902, 480);
    List<PlayerTxtItem> playerTxt = new List<PlayerTxtItem>();
    public bool isShow = false;

    public void InitItem(PlayerInfoType l_playerInfoType)
    {
        playerInfoType = l_playerInfoType;
        UpdateItem();

        int childCount = GetGameObject("Content").transform.childCount;
        // This must follow UpdateItem so the rows are counted. Example: 3 children give 60 + 255 =
        // 315 height.
        toSize = new Vector2(902, 60 + 85 * childCount);


        AddOnClickListener("Btn_down", Btn_UpDown);
        AddOnClickListener("Btn_up", Btn_UpDown);
        // Without animation this snaps straight to the collapsed size.
        ChangeInfo(false);
    }

    public void ChangeInfo(bool show, bool needAnim = false)
    {
        isShow = show;
        // Only one arrow is visible at a time: down while collapsed, up while expanded.
        SetActive("Btn_down", !show);
        SetActive("Btn_up", show);

        if (needAnim)
        {
            var targetSize = isShow ? toSize : fromSize;
            AnimSystem.UguiSizeDelta(this.gameObject, null, targetSize, 0.2f);
        }
        else
        {
            if (isShow)
            {
                this.gameObject.GetComponent<RectTransform>().sizeDelta = toSize;
            }
            else
            {
                this.gameObject.GetComponent<RectTransform>().sizeDelta = fromSize;
            }

        }
    }

    void Btn_UpDown(InputUIOnClickEvent inputEvent)
    {
        ChangeInfo(!isShow, true);
    }

    void ClearTxtItem()
    {
        for (int i = 0; i < playerTxt.Count; i++)
        {
            DestroyItem(playerTxt[i]);
        }

        playerTxt.Clear();
    }

    void UpdateItem()
    {
        // Old rows are destroyed first, so refilling never stacks duplicates.
        ClearTxtItem();

        // Each known category asks for six bonuses in the same order. Any other category gets no
        // rows.
        switch (playerInfoType)
        {
            case PlayerInfoType.Building:
                // The migration value is a multiplier, so 1 is removed. Example: 1.25 → 0.25 →
                // "+25%".
                CreatTxtItem(PlayerInfoManager.Instance.GetMigrationAdd() - 1f, PlayerAddType.Migration);
                CreatTxtItem(PlayerInfoManager.Instance.GetEfficiencyByEvent(), PlayerAddType.Event);
                CreatTxtItem(PlayerInfoManager.Instance.GetRareMetalsUseful() * PlayerInfoManager.c_RareMetalsEff, PlayerAddType.RareMetals);
                CreatTxtItem(PlayerInfoManager.Instance.GetIncreaseAllProduction(), PlayerAddType.Wonder);
                CreatTxtItem(PlayerInfoManager.Instance.GetFriendOutoutAdd(), PlayerAddType.Friend);
                CreatTxtItem(PlayerInfoManager.Instance.GetBuildingOutPutByGreatCat(), PlayerAddType.GreatCat);
                break;
            case PlayerInfoType.Floatge:
                CreatTxtItem(PlayerInfoManager.Instance.GetFlotageRewardByMigration(), PlayerAddType.Migration);
                CreatTxtItem(PlayerInfoManager.Instance.GetFlotageOutputByEvent(), PlayerAddType.Event);
                CreatTxtItem(PlayerInfoManager.Instance.GetRareMetalsUseful() * PlayerInfoManager.c_RareMetalsEff, PlayerAddType.RareMetals);
                CreatTxtItem(PlayerInfoManager.Instance.GetIncreaseAllProduction(), PlayerAddType.Wonder);
                CreatTxtItem(PlayerInfoManager.Instance.GetFriendOutoutAdd(), PlayerAddType.Friend);
                CreatTxtItem(PlayerInfoManager.Instance.GetFlotageOutputByGreatPeople(), PlayerAddType.GreatCat);
                break;
            case PlayerInfoType.MiaoMiao:
                CreatTxtItem(PlayerInfoManager.Instance.GetMiaoMiaoPupuByMigration(), PlayerAddType.Migration);
                CreatTxtItem(PlayerInfoManager.Instance.GetMiaoMiaoPupuByEvent(), PlayerAddType.Event);
                CreatTxtItem(PlayerInfoManager.Instance.GetRareMetalsUseful() * PlayerInfoManager.c_RareMetalsEff, PlayerAddType.RareMetals);
                CreatTxtItem(PlayerInfoManager.Instance.GetIncreaseAllProduction(), PlayerAddType.Wonder);
                CreatTxtItem(PlayerInfoManager.Instance.GetFriendOutoutAdd(), PlayerAddType.Friend);
                CreatTxtItem(PlayerInfoManager.Instance.GetMiaoMiaoPupuByGreatCat(), PlayerAddType.GreatCat);
                break;
        }
    }

    void CreatTxtItem(float value, PlayerAddType playerAddType)
    {
        // A zero or negative bonus creates no row.
        if (value <= 0)
        {
            return;
        }
        string txt = LanguageManager.GetContentByKey(@"UI/MigrateWindow/PlayerAddType_" + playerAddType);

        if (value >= 0)
        {
            txt += "+";
        }
        else
        {
            txt += "-";
        }

        // The small nudge keeps float error from losing a percent on truncation. Example: 0.29999
        // becomes 0.30009 → 30%, not 29%.
        txt += (int)((value + 0.0001f) * 100) + "%";
        PlayerTxtItem item = (PlayerTxtItem)CreateItem("PlayerTxtItem", "Content");
        playerTxt.Add(item);
        item.InitItem(txt);
    }

    protected override void OnUIDestroy()
    {
        // Rows are destroyed along with the panel.
        ClearTxtItem();
    }
}
