/// <summary>
/// Button row that asks the server for new recommendations; the window rebuilds its Add tab when
/// RecommendFriend2Client arrives.
/// </summary>
public class RecommendRefreshButtonItem : UIBase
{
    public override void OnInit()
    {
        AddOnClickListener("Button_Refresh", OnButton_Refresh);
    }

    private void OnButton_Refresh(InputUIOnClickEvent inputEvent)
    {
        NetClientManager.SendMessage(new RecommendFriend2Server());
    }

    protected override void OnUIDestroy()
    {
        base.OnUIDestroy();
    }
}
