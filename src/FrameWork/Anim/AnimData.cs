/*
 * Holds every setting of one tween plus its progress, and turns elapsed time into a value on one
 * of eight targets: UI alpha, anchored position, size delta, transform position, scale, Euler
 * angles, a curved path or a float callback. AnimSystem fills the public fields, may call Start at
 * once, then calls Update each frame until it returns true; Update calls Start itself when a delay
 * runs out. Start fills any missing start value from the object, Apply maps a progress value onto
 * the target, and GetInterp bends linear progress into the chosen easing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One running tween of AnimSystem. After its delay it takes its start value (the given one, or
/// the object's current one), then each frame sets the eased value between start and end; after
/// its last pass it sets the exact end value and reports it is finished.
/// </summary>
public class AnimData
{
    public enum AnimType
    {
        UguiAlpha,
        UguiMove,
        UguiSizeDelta,
        Move,
        Scale,
        Rotate,
        BezierMove,
        CustomFloat,
    }

    public AnimType m_animType;
    public GameObject m_animGameObject;
    public float m_delayTime;
    public float m_totalTime;
    public InterpType m_interpType;
    public bool m_ignoreTimeScale;
    public RepeatType m_repeatType;
    /// <summary>
    /// Total passes for PingPang; any negative value repeats until stopped, and 0 or 1 both end
    /// after the first pass.
    /// </summary>
    public int m_repeatCount;
    public bool m_isChild;
    public bool m_isLocal;
    /// <summary>
    /// Null when the caller gave no start value; Start then reads it from the object, so the start
    /// is taken when the delay ends, not when the tween is created.
    /// </summary>
    public Vector3? m_fromV3;
    public Vector3 m_toV3;
    public float? m_fromFloat;
    public float m_toFloat;
    /// <summary>
    /// Only the first point is used, as the control point of a quadratic curve.
    /// </summary>
    public Vector3[] m_bezierPoints;
    public PathType m_pathType;
    /// <summary>
    /// Move only: when set, Apply re-reads its position into m_toV3 every frame, so the given end
    /// value is replaced from the first applied frame on.
    /// </summary>
    public Transform m_toTransform;
    public AnimCustomMethodFloat m_customMethodFloat;
    public AnimCallBack m_callBack;
    public object[] m_parameter;

    private bool m_isStart;
    /// <summary>
    /// Time into the current pass, carrying any overshoot into the next pass.
    /// </summary>
    private float m_currentTime;
    /// <summary>
    /// Passes completed so far; odd while a PingPang tween runs backwards.
    /// </summary>
    private int m_passCount;

    /// <summary>
    /// Whether the object it moves still exists (a tween without one, CustomFloat, always does).
    /// </summary>
    public bool IsAlive
    {
        // A destroyed GameObject compares equal to null under Unity's operator, so a destroyed
        // target counts as dead here.
        get { return m_animType == AnimType.CustomFloat || m_animGameObject != null; }
    }

    /// <summary>
    /// Advances the tween; true once it has finished.
    /// </summary>
    public bool Update()
    {
        // Unscaled time lets the tween keep running while Time.timeScale is 0.
        float deltaTime = m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // Tweens that Play started with no delay skip this block.
        if (!m_isStart)
        {
            m_delayTime -= deltaTime;
            if (m_delayTime > 0)
            {
                return false;
            }
            Start();
            // Only the part of this frame past the delay counts; e.g. delay 0.3 with 0.2-second
            // frames: after the second frame the delay is -0.1, so the tween begins 0.1 into its
            // first pass.
            deltaTime = -m_delayTime;
        }

        m_currentTime += deltaTime;
        // With m_totalTime 0 this test fails at once, so the tween finishes on its first update
        // without dividing by zero.
        if (m_currentTime < m_totalTime)
        {
            float t = m_currentTime / m_totalTime;
            // Odd pass counts occur only for PingPang tweens still repeating, so those passes
            // retrace the same eased curve from 1 back to 0.
            Apply(GetInterp(m_interpType, m_passCount % 2 == 1 ? 1 - t : t));
            return false;
        }

        m_passCount++;
        bool isBack = m_passCount % 2 == 0;
        // Once ends after one pass; PingPang ends when the pass count reaches m_repeatCount, e.g.
        // repeatCount 2 ends after one forward and one backward pass, while -1 never ends here.
        if (m_repeatType == RepeatType.Once || (m_repeatCount >= 0 && m_passCount >= m_repeatCount))
        {
            // The last value is set without easing, so the target lands exactly on its end, or
            // back on its start after a backward PingPang pass.
            Apply(m_repeatType == RepeatType.PingPang && isBack ? 0 : 1);
            return true;
        }
        // Keeps the overshoot as time into the next pass; at most one pass ends per frame.
        m_currentTime -= m_totalTime;
        return false;
    }

    /// <summary>
    /// Takes the start value and sets it.
    /// </summary>
    public void Start()
    {
        // Set first so later Updates skip the delay block even when Play called Start directly.
        m_isStart = true;
        // CustomFloat has no case because its start value is always given.
        switch (m_animType)
        {
            case AnimType.UguiAlpha:
                if (m_fromFloat == null)
                {
                    m_fromFloat = GetAlpha();
                }
                break;
            case AnimType.UguiMove:
                if (m_fromV3 == null)
                {
                    m_fromV3 = m_animGameObject.GetComponent<RectTransform>().anchoredPosition;
                }
                break;
            case AnimType.UguiSizeDelta:
                if (m_fromV3 == null)
                {
                    m_fromV3 = m_animGameObject.GetComponent<RectTransform>().sizeDelta;
                }
                break;
            case AnimType.Move:
            case AnimType.BezierMove:
                if (m_fromV3 == null)
                {
                    // Read in the same space that SetPosition later writes.
                    m_fromV3 = m_isLocal ? m_animGameObject.transform.localPosition : m_animGameObject.transform.position;
                }
                break;
            case AnimType.Scale:
                if (m_fromV3 == null)
                {
                    // Scale is always local, whatever m_isLocal says.
                    m_fromV3 = m_animGameObject.transform.localScale;
                }
                break;
            case AnimType.Rotate:
                if (m_fromV3 == null)
                {
                    m_fromV3 = m_isLocal ? m_animGameObject.transform.localEulerAngles : m_animGameObject.transform.eulerAngles;
                }
                break;
        }
        // Places the target on its start value at once, before any easing.
        Apply(0);
    }

    private void Apply(float t)
    {
        switch (m_animType)
        {
            case AnimType.UguiAlpha:
                // t leaves 0..1 with the Back easings, so the value overshoots past from or to.
                SetAlpha(m_fromFloat.Value + (m_toFloat - m_fromFloat.Value) * t);
                break;
            case AnimType.UguiMove:
                // The Vector3 to Vector2 conversion drops z.
                m_animGameObject.GetComponent<RectTransform>().anchoredPosition = Lerp(t);
                break;
            case AnimType.UguiSizeDelta:
                m_animGameObject.GetComponent<RectTransform>().sizeDelta = Lerp(t);
                break;
            case AnimType.Move:
                if (m_toTransform != null)
                {
                    // Re-read every frame so the tween chases a moving target, with the distance
                    // still measured from the fixed start.
                    m_toV3 = m_isLocal ? m_toTransform.localPosition : m_toTransform.position;
                }
                SetPosition(Lerp(t));
                break;
            case AnimType.BezierMove:
                // Unlike Move, the curve's end is not refreshed from m_toTransform here.
                SetPosition(GetBezierPoint(t));
                break;
            case AnimType.Scale:
                m_animGameObject.transform.localScale = Lerp(t);
                break;
            case AnimType.Rotate:
                if (m_isLocal)
                {
                    m_animGameObject.transform.localEulerAngles = Lerp(t);
                }
                else
                {
                    m_animGameObject.transform.eulerAngles = Lerp(t);
                }
                break;
            case AnimType.CustomFloat:
                m_customMethodFloat(m_fromFloat.Value + (m_toFloat - m_fromFloat.Value) * t);
                break;
        }
    }

    private Vector3 Lerp(float t)
    {
        return m_fromV3.Value + (m_toV3 - m_fromV3.Value) * t;
    }

    private Vector3 GetBezierPoint(float t)
    {
        // Line, or no control points, falls back to the straight Lerp.
        if (m_pathType == PathType.Line || m_bezierPoints == null || m_bezierPoints.Length == 0)
        {
            return Lerp(t);
        }
        Vector3 from = m_fromV3.Value;
        Vector3 control = m_bezierPoints[0];
        // Quadratic Bezier; at t 0.5 the point is 0.25 start + 0.5 control + 0.25 end, halfway
        // between the straight line's midpoint and the control point, so the curve bends toward
        // the control point without passing through it.
        return from * ((1 - t) * (1 - t)) + control * (2 * t * (1 - t)) + m_toV3 * (t * t);
    }

    private void SetPosition(Vector3 pos)
    {
        if (m_isLocal)
        {
            m_animGameObject.transform.localPosition = pos;
        }
        else
        {
            m_animGameObject.transform.position = pos;
        }
    }

    /// <summary>
    /// A CanvasGroup's alpha when the object has one, else the colour alpha of its graphics (and
    /// its children's with m_isChild).
    /// </summary>
    private float GetAlpha()
    {
        // A CanvasGroup takes precedence for both reading and writing alpha.
        CanvasGroup group = m_animGameObject.GetComponent<CanvasGroup>();
        if (group != null)
        {
            return group.alpha;
        }
        // Only the object's own Graphic is read, even with m_isChild; with none the start alpha is
        // 1.
        Graphic graphic = m_animGameObject.GetComponent<Graphic>();
        return graphic != null ? graphic.color.a : 1;
    }

    private void SetAlpha(float alpha)
    {
        CanvasGroup group = m_animGameObject.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = alpha;
            return;
        }
        // With m_isChild every Graphic below, inactive ones included, gets the same alpha; only
        // alpha changes, RGB is kept.
        Graphic[] graphics = m_isChild ? m_animGameObject.GetComponentsInChildren<Graphic>(true) : m_animGameObject.GetComponents<Graphic>();
        for (int i = 0; i < graphics.Length; i++)
        {
            Color color = graphics[i].color;
            color.a = alpha;
            graphics[i].color = color;
        }
    }

    public static float GetInterp(InterpType interpType, float t)
    {
        // c1 sets how far the Back easings overshoot; c2 is the larger overshoot of InOutBack; c3
        // is c1 + 1 so InBack and OutBack still give exactly 1 at t 1.
        const float c1 = 1.70158f;
        const float c2 = c1 * 1.525f;
        const float c3 = c1 + 1;
        switch (interpType)
        {
            case InterpType.InBack:
                // Dips below 0 first: at t 0.5 it gives about -0.088.
                return c3 * t * t * t - c1 * t * t;
            case InterpType.OutBack:
                // At t 0.5 it already gives about 1.088, then settles back to 1.
                return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
            case InterpType.InOutBack:
                return t < 0.5f
                    ? (2 * t) * (2 * t) * ((c2 + 1) * 2 * t - c2) / 2
                    : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
            case InterpType.InCubic:
                return t * t * t;
            case InterpType.OutCubic:
                return 1 - (1 - t) * (1 - t) * (1 - t);
            case InterpType.InoutCubic:
                // Both halves give 0.5 at t 0.5, so the curve is continuous.
                return t < 0.5f ? 4 * t * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) * (2 - 2 * t) / 2;
            case InterpType.InSine:
                return 1 - (float)Math.Cos(t * Math.PI / 2);
            case InterpType.OutSine:
                return (float)Math.Sin(t * Math.PI / 2);
            case InterpType.OutQuad:
                return 1 - (1 - t) * (1 - t);
            default:
                // Default and any unlisted value are linear.
                return t;
        }
    }
}
