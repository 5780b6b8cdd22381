using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every window. UIManager loads the prefab named like the class, puts it in the layer of
/// m_UIType and calls OnInit once, then on each opening OnOpen, OnRefresh and EnterAnim; closing
/// calls OnClose and ExitAnim, and the window is destroyed (OnUIDestroy) when ExitAnim reports
/// its end. m_uiRoot and m_bgMask are set in the prefab.
/// </summary>
public class UIWindowBase : UIBase
{
    public UIType m_UIType = UIType.Normal;
    public GameObject m_uiRoot;
    public GameObject m_bgMask;

    /// <summary>
    /// The window's prefab name, also its GameObject's name.
    /// </summary>
    public string UIName { get; set; }

    /// <summary>
    /// The status that opened the window.
    /// </summary>
    public IApplicationStatus m_status;

    private List<GameObject> m_guideList = new List<GameObject>();

    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnRefresh()
    {
    }

    /// <summary>
    /// Overrides play their animation and then run this base, which reports the end.
    /// </summary>
    public virtual IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        animComplete(this, callBack, objs);
        yield break;
    }

    public virtual IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        animComplete(this, callBack, objs);
        yield break;
    }

    #region Guide

    /// <summary>
    /// The object of the window (not of its items) that a guide step names, or null.
    /// </summary>
    public GameObject GetGuideFixGameObject(string name)
    {
        return HaveObject(name) ? GetGameObject(name) : null;
    }

    /// <summary>
    /// Marks an object as highlighted by the running guide step.
    /// </summary>
    public void SetGuideMode(string objName, int order = 1)
    {
        SetGuideMode(GetGameObject(objName), order);
    }

    public void SetGuideMode(GameObject go, int order = 1)
    {
        if (!m_guideList.Contains(go))
        {
            m_guideList.Add(go);
        }
    }

    /// <summary>
    /// Highlights every item of the window with that name.
    /// </summary>
    public void SetItemGuideMode(string itemName, int order = 1)
    {
        for (int i = 0; i < m_ChildList.Count; i++)
        {
            if (m_ChildList[i] != null && m_ChildList[i].name == itemName)
            {
                SetGuideMode(m_ChildList[i].gameObject, order);
            }
        }
    }

    public List<GameObject> GetHeightLightObjects()
    {
        return new List<GameObject>(m_guideList);
    }

    public void ClearGuideModel()
    {
        m_guideList.Clear();
    }

    #endregion
}
