/// <summary>
/// Naming the player: the typed name goes to the server, and the window closes when the server
/// accepts it. At first login it has no close button.
/// </summary>
public class ChangeNameWindow : UIWindowBase
{
    public void InitWindow(bool canClose)
    {
        SetActive("Btn_Close", canClose);
    }

    public override void OnOpen()
    {
        AddOnClickListener("Btn_OK", Btn_OK);
        AddOnClickListener("Btn_Close", Btn_Close);
        GlobalEvent.AddTypeEvent<PlayerRename2Client>(OnPlayerRename);
    }

    public override void OnClose()
    {
        GlobalEvent.RemoveTypeEvent<PlayerRename2Client>(OnPlayerRename);
    }

    void Btn_OK(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        string newName = GetInputField("InputField_Name").text.Trim();
        if (string.IsNullOrEmpty(newName))
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/ChangeNameWindow/NameEmpty"));
            return;
        }
        PlayerRename2Server.Rename(newName);
    }

    void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    void OnPlayerRename(PlayerRename2Client e, params object[] args)
    {
        if (e.code == 0)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
        else
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("ErrorCodeMessage/" + e.code));
        }
    }
}
