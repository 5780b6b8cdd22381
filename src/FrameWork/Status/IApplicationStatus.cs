using System.Collections.Generic;

/// <summary>
/// A stage of the game (logo, login, main menu). ApplicationStatusManager creates each status once
/// and keeps it, so OnCreate runs once; OnEnterStatus and OnExitStatus run on every entry and exit.
/// The windows a status opens belong to it and are closed when it is left (EnterStatus with
/// isCloseUI true).
/// </summary>
public abstract class IApplicationStatus
{
    public virtual void OnCreate()
    {
    }

    public virtual void OnEnterStatus()
    {
    }

    public virtual void OnExitStatus()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnGUI()
    {
    }

    public T OpenUI<T>() where T : UIWindowBase
    {
        return (T)UIManager.OpenUIWindow(typeof(T).Name, this);
    }

    public void CloseUI<T>(bool isPlayAnim = true) where T : UIWindowBase
    {
        T ui = GetUI<T>();
        if (ui != null)
        {
            UIManager.CloseUIWindow(ui, isPlayAnim);
        }
    }

    public void CloseUI(UIWindowBase ui, bool isPlayAnim = true)
    {
        UIManager.CloseUIWindow(ui, isPlayAnim);
    }

    public void CloseAllUI(bool isPlayAnim = false)
    {
        List<UIWindowBase> list = GetUIList(false);
        for (int i = 0; i < list.Count; i++)
        {
            UIManager.CloseUIWindow(list[i], isPlayAnim);
        }
    }

    /// <summary>
    /// The open window of type T this status opened, or null.
    /// </summary>
    public T GetUI<T>() where T : UIWindowBase
    {
        List<UIWindowBase> list = GetUIList(false);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] is T)
            {
                return (T)list[i];
            }
        }
        return null;
    }

    public UIWindowBase GetUI(string UIName)
    {
        List<UIWindowBase> list = GetUIList(false);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].UIName == UIName)
            {
                return list[i];
            }
        }
        return null;
    }

    public bool IsUIOpen<T>() where T : UIWindowBase
    {
        return GetUI<T>() != null;
    }

    /// <summary>
    /// The open windows of this status: in opening order, or with isSort bottom to top as they
    /// are drawn.
    /// </summary>
    public List<UIWindowBase> GetUIList(bool isSort)
    {
        List<UIWindowBase> list = UIManager.GetOpenUIList(isSort);
        list.RemoveAll(ui => ui.m_status != this);
        return list;
    }

    public UIWindowBase GetStatusTopUIWindow()
    {
        List<UIWindowBase> list = GetUIList(true);
        return list.Count > 0 ? list[list.Count - 1] : null;
    }
}
