/// <summary>
/// One server of SelectNetworkWindow: its description (or name, or address) on a button.
/// </summary>
public class SelectNetworkItem : UIBase
{
    private SelectServerInfo serverInfo;
    private CallBack<SelectServerInfo> clickCallBack;

    public void InitItem(SelectServerInfo info, CallBack<SelectServerInfo> callBack)
    {
        this.serverInfo = info;
        this.clickCallBack = callBack;

        // Clearing listeners first keeps a reused item from calling an earlier callback or firing
        // twice on one tap.
        this.RemoveAllListener();
        this.AddOnClickListener("Btn", Btn_Select);

        // The label falls back from the description to the name, then to ip:port when both are
        // null or empty.
        string label = info.serverDescriptionName;
        if (string.IsNullOrEmpty(label))
        {
            label = info.serverName;
        }
        if (string.IsNullOrEmpty(label))
        {
            label = info.ip + ":" + info.port;
        }
        SetText("Text", label);
    }

    private void Btn_Select(InputUIOnClickEvent inputEvent)
    {
        clickCallBack(serverInfo);
    }
}
