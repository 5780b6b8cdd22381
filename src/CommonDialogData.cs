using System;

/// <summary>
/// What CommonDialogWindow shows: the content, an optional title and one button per entry.
/// </summary>
public class CommonDialogData
{
    public string content;
    public CommonDialogButtonData[] buttons;
    public string title;

    public CommonDialogData(string content, CommonDialogButtonData[] buttons, string title)
    {
        this.content = content;
        this.buttons = buttons;
        this.title = title;
    }
}

/// <summary>
/// One dialog button: its text, whether the dialog stays open after the tap, and what the tap does
/// (given the dialog). A button with text only just closes the dialog.
/// </summary>
public class CommonDialogButtonData
{
    public string text;
    public bool keepOpen;
    public Action<CommonDialogWindow> onClick;

    public CommonDialogButtonData(string text) : this(text, false, null)
    {
    }

    public CommonDialogButtonData(string text, bool keepOpen, Action<CommonDialogWindow> onClick)
    {
        this.text = text;
        this.keepOpen = keepOpen;
        this.onClick = onClick;
    }
}
