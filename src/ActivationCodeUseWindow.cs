/// <summary>
/// Asked for by the server before it lets the account in: the code typed here is sent with the
/// same login again.
/// </summary>
public class ActivationCodeUseWindow : UIWindowBase
{
    public override void OnOpen()
    {
        GetInputField("InputField_Code").text = "";
        AddOnClickListener("Btn_OK", Btn_OK);
        AddOnClickListener("Btn_Close", Btn_Close);
    }

    public override void OnRefresh()
    {
    }

    private void Btn_OK(InputUIOnClickEvent inputEvent)
    {
        string code = GetInputField("InputField_Code").text;
        if (string.IsNullOrEmpty(code))
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/ActivationCodeUseWindow/CodeEmpty"));
            return;
        }
        LoginGameController.UseActivationCode(code);
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    private void Btn_Close(InputUIOnClickEvent inputEvent)
    {
        WaitingWindow.CloseWindow();
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
