/*
 * One button in the login window's channel list, built from a login config row. InitItem stores
 * the row and the owning window, rebinds the Btn click and draws the text, icon and selection
 * marker. A click records the channel as the window's login type; account login opens the account
 * panel, and every other channel logs in directly with empty credentials.
 */
using UnityEngine.UI;

public class LoginItem : UIBase
{
    private LoginConfigDataGenerate loginConfigDataGenerate;
    private LoginWindow loginWindow;

    public void InitItem(LoginConfigDataGenerate l_loginConfigDataGenerate, LoginWindow l_loginWindow)
    {
        this.loginConfigDataGenerate = l_loginConfigDataGenerate;
        this.loginWindow = l_loginWindow;

        this.RemoveAllListener();
        this.AddOnClickListener("Btn", Btn_Login);

        this.UpdateShow();
    }

    public void Btn_Login(InputUIOnClickEvent inputEvent)
    {        
        LoginPlatform loginType = this.loginConfigDataGenerate.m_loginName;
        
        loginWindow.ChangeLoginType(this.loginConfigDataGenerate.m_loginName.ToString());

        if(loginType == LoginPlatform.AccountLogin)
        {
            loginWindow.ShowLoginAccountPanel();

            return;
        }

        LoginGameController.Login(loginType, "", "", "");

        WaitingWindow.OpenWindow(LanguageManager.GetContentByKey("UI/WaitingWindow/WaitingLogin"));
    }

    private void UpdateShow()
    {
        SetText("Text", LanguageManager.GetContentByKey(this.loginConfigDataGenerate.m_Description));
        SetImageSprite(GetImage("Btn"), this.loginConfigDataGenerate.m_UIIcon);
        this.ChangeSelect();
    }

    public void ChangeSelect()
    {
        // Selected when the channel's enum name equals the saved login type string.
        SetActive("img_select", this.loginConfigDataGenerate.m_loginName.ToString() == loginWindow.LoginInfo.loginType);
    }
}
