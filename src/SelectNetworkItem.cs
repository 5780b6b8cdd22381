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

        this.RemoveAllListener();
        this.AddOnClickListener("Btn", Btn_Select);

        string text = info.serverDescriptionName;
        if (string.IsNullOrEmpty(text))
        {
            text = info.serverName;
        }
        if (string.IsNullOrEmpty(text))
        {
            text = info.ip + ":" + info.port;
        }
        SetText("Text", text);
    }

    private void Btn_Select(InputUIOnClickEvent inputEvent)
    {
        clickCallBack(serverInfo);
    }
}
