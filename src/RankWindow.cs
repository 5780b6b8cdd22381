using System.Text;

/// <summary>
/// The rank list: asks the server for it on open and lists Player.rankData, one player a line.
/// </summary>
public class RankWindow : UIWindowBase
{
    public override void OnOpen()
    {
        GlobalEvent.AddTypeEvent<RankListData2Client>(OnRankListData);
        UpdateList();
        RankListData2Server.AskRankList();
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveTypeEvent<RankListData2Client>(OnRankListData);
    }

    void OnRankListData(RankListData2Client e, params object[] args)
    {
        UpdateList();
    }

    void UpdateList()
    {
        StringBuilder text = new StringBuilder();
        foreach (RankItemData item in Player.rankData.allRankList)
        {
            text.Append(item.rank).Append(". ").Append(item.userData.nickName)
                .Append("  ").Append(item.userData.Population).Append('\n');
        }
        SetText("txt_Rank", text.ToString());
    }
}
