/*
 * Fills a scrolling list with a header and detail panel for each of the Building, Floatge and
 * MiaoMiao bonus categories. The pairs are tracked by category and destroyed on close. Every frame
 * it forces a layout rebuild of the list, so panels that change height push their siblings into
 * place.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoWindow : UIWindowBase
{
    /// <summary>
    /// Keyed by category. Dictionary.Add throws on a duplicate key, so UpdateItem clears before it
    /// refills.
    /// </summary>
    Dictionary<PlayerInfoType, PlayerInfoGroup> allPlayerInfo = new Dictionary<PlayerInfoType, PlayerInfoGroup>();

    public override void OnOpen()
    {
        AddButtonEvent();

        UpdateItem();
    }


    void Update()
    {
        // Rebuilding every frame keeps siblings placed while panel heights tween.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Content"));
    }

    public override void OnRefresh()
    {

    }

    public override void OnClose()
    {
        ClearItem();
    }

    public override System.Collections.IEnumerator EnterAnim( UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // Center drops in from one screen height above. base.EnterAnim starts after the 0.5 s
        // background fade completes.
        AnimSystem.UguiMove(GetGameObject("Center"), new Vector3(0, Screen.height), Vector3.zero, 0.5f, 0f, InterpType.OutBack, false);
        AnimSystem.UguiAlpha(GetGameObject("BG"), 0, 1, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1,
            delegate(object[] obj)
            {
                StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
            });

        yield return new WaitForEndOfFrame();
    }

    public override System.Collections.IEnumerator ExitAnim( UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        // This mirrors the entry: it slides up and fades out, then base.ExitAnim runs.
        AnimSystem.UguiMove(GetGameObject("Center"), null, new Vector3(0, Screen.height), 0.5f, 0f, InterpType.InBack, false);
        AnimSystem.UguiAlpha(GetGameObject("BG"), null, 0f, 0.5f, 0f, InterpType.Default, true, false, RepeatType.Once, -1,
            delegate (object[] obj)
            {
                StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
            });

        yield return new WaitForEndOfFrame();
    }

    void AddButtonEvent()
    {
        AddOnClickListener("Btn_Close", Btn_Close);
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this, true);
    }


    void UpdateItem()
    {
        ClearItem();

        UpdatePlayerInfoType(PlayerInfoType.Building);
        UpdatePlayerInfoType(PlayerInfoType.Floatge);
        UpdatePlayerInfoType(PlayerInfoType.MiaoMiao);
    }

    void UpdatePlayerInfoType(PlayerInfoType playerInfoType)
    {
        PlayerInfoGroup group = new PlayerInfoGroup();
        group.playerInfoType = playerInfoType;
        group.playerInfoItem = (PlayerInfoItem)CreateItem("PlayerInfoItem", "Content");
        group.playerInfoItem2 = (PlayerInfoItem2)CreateItem("PlayerInfoItem2", "Content");
        // The panel is set up first, so it already holds its rows and is collapsed when the header
        // gets its reference.
        group.playerInfoItem2.InitItem(playerInfoType);
        group.playerInfoItem.InitItem(playerInfoType, group.playerInfoItem2);
        allPlayerInfo.Add(playerInfoType, group);
    }

    void ClearItem()
    {
        foreach (var item in allPlayerInfo)
        {
            DestroyItem(item.Value.playerInfoItem);
            DestroyItem(item.Value.playerInfoItem2);
        }

        allPlayerInfo.Clear();
    }
}

/// <summary>
/// Holds one category's header and panel so ClearItem can destroy them together.
/// </summary>
public class PlayerInfoGroup
{
    public PlayerInfoType playerInfoType;
    public PlayerInfoItem playerInfoItem;
    public PlayerInfoItem2 playerInfoItem2;
}
