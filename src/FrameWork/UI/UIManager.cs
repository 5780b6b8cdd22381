using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Opens, closes and finds windows. A window is loaded by its name from Resources and put in the
/// layer of its UIType under the default UI camera (the UI root also holds the EventSystem);
/// windows of a class marked [PoolMember(true)] are kept hidden when closed and reused by the next
/// opening, until their status is left (DestroyPoolUI).
/// </summary>
public static class UIManager
{
    private static UILayerManager s_UILayerManager;
    private static List<UIWindowBase> s_UIs = new List<UIWindowBase>();
    private static Dictionary<string, List<UIWindowBase>> s_UIPool = new Dictionary<string, List<UIWindowBase>>();
    private static int s_UIID;

    public static UILayerManager UILayerManager
    {
        get
        {
            if (s_UILayerManager == null)
            {
                GameObject root = new GameObject("UIManager");
                UnityEngine.Object.DontDestroyOnLoad(root);
                s_UILayerManager = root.AddComponent<UILayerManager>();
                s_UILayerManager.AddCamera(UILayerManager.c_defaultCameraKey);
                s_UILayerManager.AddCamera("TopCamera");
                GameObject eventSystem = new GameObject("EventSystem");
                eventSystem.transform.SetParent(root.transform, false);
                eventSystem.AddComponent<EventSystem>();
            }
            return s_UILayerManager;
        }
    }

    /// <summary>
    /// Opens a window for status: OnInit when new, then OnOpen, OnRefresh and its EnterAnim.
    /// </summary>
    public static UIWindowBase OpenUIWindow(string UIName, IApplicationStatus status)
    {
        UIWindowBase ui = TakeFromPool(UIName);
        if (ui == null)
        {
            ui = CreateUIWindow(UIName);
        }
        ui.m_status = status;
        s_UIs.Add(ui);
        ui.gameObject.SetActive(true);
        UILayerManager.SetLayer(ui);

        ui.OnOpen();
        ui.OnRefresh();
        ui.StartCoroutine(ui.EnterAnim(OnEnterAnimEnd, null));
        return ui;
    }

    private static UIWindowBase CreateUIWindow(string UIName)
    {
        GameObject go = GameObjectManager.CreateGameObject(UIName);
        UIWindowBase ui = go.GetComponent<UIWindowBase>();
        if (ui == null)
        {
            throw new Exception("UIManager: the prefab " + UIName + " has no UIWindowBase component");
        }
        ui.UIName = UIName;
        UILayerManager.SetLayer(ui);
        ui.Init(null, s_UIID++);
        return ui;
    }

    /// <summary>
    /// Closes an open window: OnClose, then ExitAnim (unless isPlayAnim is false or the window is
    /// hidden), then it is destroyed or pooled. Closing a window that is not open does nothing.
    /// </summary>
    public static void CloseUIWindow(UIWindowBase ui, bool isPlayAnim = true)
    {
        if (ui == null || !s_UIs.Remove(ui))
        {
            return;
        }
        ui.OnClose();
        UISystemEvent.Dispatch(ui, UIEvent.OnClose);

        if (isPlayAnim && ui.gameObject.activeInHierarchy)
        {
            ui.StartCoroutine(ui.ExitAnim(OnExitAnimEnd, null));
        }
        else
        {
            OnExitAnimEnd(ui, null);
        }
    }

    private static void OnEnterAnimEnd(UIWindowBase ui, UICallBack callBack, params object[] objs)
    {
        UISystemEvent.Dispatch(ui, UIEvent.OnCompleteEnterAnim, objs);
        if (callBack != null)
        {
            callBack(ui, objs);
        }
    }

    private static void OnExitAnimEnd(UIWindowBase ui, UICallBack callBack, params object[] objs)
    {
        if (callBack != null)
        {
            callBack(ui, objs);
        }
        if (s_UIs.Contains(ui))
        {
            return;
        }

        object[] atts = ui.GetType().GetCustomAttributes(typeof(PoolMemberAttribute), true);
        if (atts.Length > 0 && ((PoolMemberAttribute)atts[0]).IsPool)
        {
            ui.gameObject.SetActive(false);
            List<UIWindowBase> pool;
            if (!s_UIPool.TryGetValue(ui.UIName, out pool))
            {
                pool = new List<UIWindowBase>();
                s_UIPool.Add(ui.UIName, pool);
            }
            pool.Add(ui);
        }
        else
        {
            ui.DestroyUI();
        }
    }

    /// <summary>
    /// Destroys the closed windows kept for reuse, with their items.
    /// </summary>
    public static void DestroyPoolUI()
    {
        foreach (List<UIWindowBase> pool in s_UIPool.Values)
        {
            pool.ForEach(ui => ui.DestroyUI());
        }
        s_UIPool.Clear();
    }

    private static UIWindowBase TakeFromPool(string UIName)
    {
        List<UIWindowBase> pool;
        if (s_UIPool.TryGetValue(UIName, out pool))
        {
            pool.RemoveAll(ui => ui == null);
            if (pool.Count > 0)
            {
                UIWindowBase ui = pool[0];
                pool.RemoveAt(0);
                return ui;
            }
        }
        return null;
    }

    public static T GetUI<T>() where T : UIWindowBase
    {
        for (int i = 0; i < s_UIs.Count; i++)
        {
            if (s_UIs[i] is T)
            {
                return (T)s_UIs[i];
            }
        }
        return null;
    }

    public static UIWindowBase GetUI(string UIName)
    {
        for (int i = 0; i < s_UIs.Count; i++)
        {
            if (s_UIs[i].UIName == UIName)
            {
                return s_UIs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The open windows, in opening order or, with isSort, bottom to top as drawn.
    /// </summary>
    public static List<UIWindowBase> GetOpenUIList(bool isSort)
    {
        s_UIs.RemoveAll(ui => ui == null);
        if (!isSort)
        {
            return new List<UIWindowBase>(s_UIs);
        }
        return s_UIs.OrderBy(ui => UILayerManager.GetLayerOrder(ui))
            .ThenBy(ui => ui.transform.GetSiblingIndex()).ToList();
    }

    /// <summary>
    /// Hides an open window; it stays open (GetUI still finds it) until ShowUI or a close.
    /// </summary>
    public static void HideUI(string UIName)
    {
        UIWindowBase ui = GetUI(UIName);
        if (ui != null)
        {
            ui.OnHide();
            ui.gameObject.SetActive(false);
        }
    }

    public static void ShowUI(string UIName)
    {
        UIWindowBase ui = GetUI(UIName);
        if (ui != null)
        {
            ui.gameObject.SetActive(true);
            ui.OnShow();
        }
    }

    public static Camera GetCamera(string cameraKey)
    {
        return UILayerManager.GetUICameraDataByKey(cameraKey).m_camera;
    }

    /// <summary>
    /// Moves the window to the layers of another UI camera (above the guide mask for the top one).
    /// </summary>
    public static void ChangeUICamera(UIWindowBase ui, string cameraKey)
    {
        UILayerManager.SetLayer(ui, cameraKey);
    }

    public static void ResetUICamera(UIWindowBase ui)
    {
        UILayerManager.SetLayer(ui);
    }
}
