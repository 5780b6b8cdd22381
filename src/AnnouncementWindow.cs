/// <summary>
/// Shows one announcement; closing it lets AnnouncementManager show the next one.
/// </summary>
public class AnnouncementWindow : UIWindowBase
{
    public override void OnOpen()
    {
        // Clears whatever texts the window shows until InitData fills them in after opening.
        SetText("Text_Title", "");
        SetText("Text_Content", "");
        AddOnClickListener("Btn_Close", Btn_Close);
    }

    public override void OnRefresh()
    {
    }

    /// <summary>
    /// Called on the opened window; the title and content go straight into the texts, without
    /// translation.
    /// </summary>
    public void InitData(AnnouncementContent2Client content)
    {
        SetText("Text_Title", content.titleName);
        SetText("Text_Content", content.content);
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    public override void OnClose()
    {
        // Runs on every close, including the one from Btn_Close, so each closed window moves the
        // queue on by one.
        AnnouncementManager.Instance.ShowNext();
    }
}
