/// <summary>
/// Window around ShowResearchInfoDialog: the details of one research item and its one-diamond
/// reading reward. A tap on the mask closes it.
/// </summary>
public class ShowResearchInfoDialogWindow : UIWindowBase
{
    public ShowResearchInfoDialog dialog;

    public static ShowResearchInfoDialogWindow OpenWindow(DevelopTreeItemLevelUpData2 item, bool fromDevelop)
    {
        ShowResearchInfoDialogWindow window = ApplicationStatusManager.s_currentAppStatus.OpenUI<ShowResearchInfoDialogWindow>();
        window.dialog.Init(item, fromDevelop);
        return window;
    }

    public override void OnOpen()
    {
        AddOnClickListener("Button_Mask", Btn_Close);
    }

    public override void OnClose()
    {
        dialog.OnClose();
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_02");
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
