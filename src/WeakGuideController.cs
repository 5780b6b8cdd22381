/*
 * Shows one cat-paw click hint at a time and removes it after a set life. Each ShowClickHint
 * destroys any current paw, sets the life to 1.5 seconds per loop (3 loops give 4.5 seconds) and
 * creates a new paw. The update subscribed in the constructor counts the life down, pins the paw
 * to tracePos when that is set, and destroys it at zero.
 */
using System.Diagnostics;
using FrameWork;
using UnityEngine;

public class WeakGuideModel
{
    public float lifeTimer;
    public Vector2? tracePos;
}
/// <summary>
/// 弱引导点击提示
/// </summary>
public class WeakGuideController : Singleton<WeakGuideController>
{
    private WeakGuide_CatPaw m_CurClickView = null;
    private WeakGuideModel m_Model;
    /// <summary>
    /// Unity's overloaded bool makes this false once the paw's GameObject has been destroyed, even
    /// while the field still holds it.
    /// </summary>
    public bool IsActive => m_CurClickView;

    public WeakGuideController()
    {
        m_Model = new WeakGuideModel();
        ApplicationManager.s_OnApplicationUpdate += Update;
    }

    public void ShowClickHint(Vector2 pos, int loopTimes)
    {
        DestroyClick();
        m_Model.lifeTimer = loopTimes * 1.5f;
        m_CurClickView = WeakGuide_CatPaw.CreateCatPaw(pos);
    }

    public void ShowClickHint(Transform parent, int loopTimes = 3, Vector2? forceLocalPosition = null)
    {
        if (!parent)
        {
            UnityEngine.Debug.LogError($"showClickHint Fail, parent={parent}");
            return;
        }

        DestroyClick();
        Vector2 pos = parent.transform.localPosition;
        if (forceLocalPosition != null)
        {
            pos = forceLocalPosition.Value;
        }

        m_Model.lifeTimer = loopTimes * 1.5f;
        m_CurClickView = WeakGuide_CatPaw.CreateCatPaw(pos, parent);
    }

    public void Update()
    {
        if (!m_CurClickView)
        {
            // Clears a reference to a paw destroyed elsewhere so later checks see a true null.
            m_CurClickView = null;
            return;
        }

        if (m_Model.tracePos != null)
        {
            m_CurClickView.transform.position = m_Model.tracePos.Value;
        }

        m_Model.lifeTimer -= Time.deltaTime;
        if (m_Model.lifeTimer <= 0)
        {
            DestroyClick();
        }
    }

    public void DestroyClick()
    {
        if (!m_CurClickView)
        {
            return;
        }

        m_Model.lifeTimer = 0;
        m_Model.tracePos = null;
        UnityEngine.Object.Destroy(m_CurClickView.gameObject);
        m_CurClickView = null;
    }
}
