/*
 * Account-and-password login form: Login refuses empty fields with a hint, otherwise starts an
 * account login and opens the waiting window; Cancel only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoginAccountPanel:MonoBehaviour
{
    public InputField InputField_Key;
    public InputField InputField_Password;


    public void OnButton_Cancel()
    {
        this.gameObject.SetActive(false);
    }

    public void OnButton_Login()
    {
        string key = this.InputField_Key.text;
        string password = this.InputField_Password.text;

        // Both fields must be non-empty; nothing is sent otherwise.
        if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(password))
        {
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/LoginWindow/KeyPasswordEmpty"));
            return;
        }

        LoginGameController.Login(LoginPlatform.AccountLogin, key, password, "");

        WaitingWindow.OpenWindow(LanguageManager.GetContentByKey("UI/WaitingWindow/WaitingLogin"));
    }

}
