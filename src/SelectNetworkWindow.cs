/*
 * Builds one SelectNetworkItem under Content for each entry of LoginStatus.serverInfo and passes
 * the tapped server to the callback given to Init. Init and OnClose both destroy the items made
 * before, so calling Init again rebuilds the list instead of adding to it.
 */
using System.Collections.Generic;

/// <summary>
/// Lists the offered game servers (LoginStatus.serverInfo); a tap on one hands it to the caller.
/// </summary>
public class SelectNetworkWindow : UIWindowBase
{
    private List<SelectNetworkItem> networkItems = new List<SelectNetworkItem>();
    private CallBack<SelectServerInfo> selectCallBack;

    public override void OnOpen()
    {
    }

    public override void OnRefresh()
    {
    }

    public void Init(CallBack<SelectServerInfo> callBack)
    {
        selectCallBack = callBack;
        ClearItem();
        for (int i = 0; i < LoginStatus.serverInfo.Count; i++)
        {
            // The item reports its tap through OnSelectServer, which hands the info to whichever
            // callback Init stored last.
            SelectNetworkItem item = (SelectNetworkItem)CreateItem("SelectNetworkItem", "Content");
            item.InitItem(LoginStatus.serverInfo[i], OnSelectServer);
            networkItems.Add(item);
        }
    }

    private void OnSelectServer(SelectServerInfo info)
    {
        if (selectCallBack != null)
        {
            selectCallBack(info);
        }
    }

    private void ClearItem()
    {
        for (int i = 0; i < networkItems.Count; i++)
        {
            DestroyItem(networkItems[i]);
        }
        networkItems.Clear();
    }

    public override void OnClose()
    {
        ClearItem();
    }
}
