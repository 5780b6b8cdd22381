/// <summary>
/// The reward pop-up: the reward's icon and description; Btn_OK closes it. A reward that comes
/// while it is open takes its place.
/// </summary>
public class RewardWindow : UIWindowBase
{
    /// <summary>
    /// Resolves the effect's icon and description through EffectAddManager and shows them in the
    /// Normal style.
    /// </summary>
    public static RewardWindow OpenWindow(EffectEnum effect, string number, string parameter = "")
    {
        return OpenWindow(EffectAddManager.GetEffectIcon(effect, number, parameter),
            EffectAddManager.GetEffectDescription(effect, number, parameter), RewardTyppe.Normal);
    }

    /// <summary>
    /// Reuses an open window instead of stacking a second one, so content always replaces the text
    /// already shown.
    /// </summary>
    public static RewardWindow OpenWindow(string icon, string content, RewardTyppe type)
    {
        RewardWindow window = ApplicationStatusManager.s_currentAppStatus.IsUIOpen<RewardWindow>()
            ? ApplicationStatusManager.s_currentAppStatus.GetUI<RewardWindow>()
            : ApplicationStatusManager.s_currentAppStatus.OpenUI<RewardWindow>();
        // A null or empty icon hides the Icon image, so an earlier reward's sprite is not left
        // showing with the new text.
        window.SetActive("Icon", !string.IsNullOrEmpty(icon));
        if (!string.IsNullOrEmpty(icon))
        {
            window.SetImageSprite(window.GetImage("Icon"), icon);
        }
        window.SetText("txt_Content", content);
        return window;
    }

    public override void OnOpen()
    {
        AddOnClickListener("Btn_OK", Btn_OK);
    }

    void Btn_OK(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        // Closes only this window; rewards that arrived while it was open were already replaced,
        // not queued.
        ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
    }
}
