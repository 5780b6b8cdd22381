/// <summary>
/// A dialog with a content text, an optional title and up to three buttons (Btn_0 to Btn_2, with
/// their texts Txt_0 to Txt_2) taken from a CommonDialogData.
/// </summary>
public class CommonDialogWindow : UIWindowBase
{
    private const int c_maxButtonNum = 3;

    private CommonDialogData m_Data;

    public static CommonDialogWindow OpenWindow(CommonDialogData data)
    {
        CommonDialogWindow window = ApplicationStatusManager.s_currentAppStatus.OpenUI<CommonDialogWindow>();
        window.SetData(data);
        return window;
    }

    public override void OnOpen()
    {
        for (int i = 0; i < c_maxButtonNum; i++)
        {
            int index = i;
            AddOnClickListener("Btn_" + i, (inputEvent) => { OnClickButton(index); });
        }
    }

    public override void OnRefresh()
    {
    }

    private void SetData(CommonDialogData data)
    {
        m_Data = data;
        SetText("Txt_Content", data.content);
        SetActive("Txt_Title", !string.IsNullOrEmpty(data.title));
        SetText("Txt_Title", data.title);
        int buttonNum = data.buttons == null ? 0 : data.buttons.Length;
        for (int i = 0; i < c_maxButtonNum; i++)
        {
            SetActive("Btn_" + i, i < buttonNum);
            if (i < buttonNum)
            {
                SetText("Txt_" + i, data.buttons[i].text);
            }
        }
    }

    private void OnClickButton(int index)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button");
        CommonDialogButtonData button = m_Data.buttons[index];
        // The dialog closes before the button's action, so the action may open another window.
        if (!button.keepOpen)
        {
            ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
        }
        if (button.onClick != null)
        {
            button.onClick(this);
        }
    }
}
