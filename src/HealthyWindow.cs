using UnityEngine;

/// <summary>
/// The healthy-gaming notice shown after the logo; a tap or its show time leads on to the login.
/// </summary>
public class HealthyWindow : UIWindowBase
{
    private const float c_showTime = 3f;
    private float lifeTime;

    public override void OnOpen()
    {
        lifeTime = c_showTime;
        SetText("Text_Content", LanguageManager.GetContentByKey("UI/HealthyWindow/Content"));
        AddOnClickListener("Bg", OnClickBg);
    }

    public override void OnRefresh()
    {
    }

    private void OnClickBg(InputUIOnClickEvent inputEvent)
    {
        // A tap while the window is already closing does nothing.
        if (lifeTime > 0f)
        {
            Close();
        }
    }

    private void Update()
    {
        if (lifeTime > 0f)
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0f)
            {
                Close();
            }
        }
    }

    private void Close()
    {
        lifeTime = 0f;
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }

    public override void OnClose()
    {
        ApplicationStatusManager.EnterStatus<LoginStatus>(false);
    }
}
