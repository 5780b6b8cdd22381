/*
 * Builds tweens and runs them. Each public factory method creates an AnimData through NewAnim,
 * sets the fields its type needs and hands it to Play, which makes the runner object on the first
 * call, starts undelayed tweens at once and adds the tween to the shared static list. The runner's
 * Update advances every listed tween each frame and removes it when it finishes or its object is
 * gone. The returned AnimData is the handle for StopAnim; stopping leaves the target where the
 * tween last put it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens run frame by frame by a hidden object made on first use. A tween calls its callBack with
/// its parameter when it finishes; a tween whose object has been destroyed is dropped silently.
/// Unless told otherwise tweens run on unscaled time, so they also play while the game is paused.
/// </summary>
public class AnimSystem : MonoBehaviour
{
    /// <summary>
    /// Created lazily by Play; the one component whose Update drives s_anims.
    /// </summary>
    private static AnimSystem s_instance;
    /// <summary>
    /// Every running tween; list order decides which tween writes last in a frame when two drive
    /// the same property.
    /// </summary>
    private static List<AnimData> s_anims = new List<AnimData>();

    public static AnimData UguiAlpha(GameObject animObject, float? from, float to, float time = 0.5f, float delayTime = 0,
        InterpType interpType = InterpType.Default, bool isChild = true, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        // A null from is read from the object when the tween starts; isChild defaults to true, so
        // child graphics fade too unless a CanvasGroup is present.
        AnimData data = NewAnim(AnimData.AnimType.UguiAlpha, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        data.m_fromFloat = from;
        data.m_toFloat = to;
        data.m_isChild = isChild;
        return Play(data);
    }

    public static AnimData UguiMove(GameObject animObject, Vector3? from, Vector3 to, float time = 0.5f, float delayTime = 0,
        InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        AnimData data = NewAnim(AnimData.AnimType.UguiMove, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        // The z of to is dropped when written to anchoredPosition.
        data.m_fromV3 = from;
        data.m_toV3 = to;
        return Play(data);
    }

    public static AnimData UguiSizeDelta(GameObject animObject, Vector2? from, Vector2 to, float time = 0.5f, float delayTime = 0,
        InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        AnimData data = NewAnim(AnimData.AnimType.UguiSizeDelta, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        // The Vector2 values widen to Vector3 with z 0.
        data.m_fromV3 = from;
        data.m_toV3 = to;
        return Play(data);
    }

    /// <summary>
    /// Moves the transform (local or world position); with toTransform it moves to that
    /// transform's position as it is each frame.
    /// </summary>
    public static AnimData Move(GameObject animObject, Vector3? from, Vector3 to, float delayTime = 0, float time = 0.5f,
        bool isLocal = true, InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, Transform toTransform = null,
        AnimCallBack callBack = null, params object[] parameter)
    {
        // Positional order differs here: delayTime comes before time, unlike UguiMove.
        AnimData data = NewAnim(AnimData.AnimType.Move, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        data.m_fromV3 = from;
        data.m_toV3 = to;
        data.m_isLocal = isLocal;
        // When set, the to value is replaced by this transform's position from the first applied
        // frame on.
        data.m_toTransform = toTransform;
        return Play(data);
    }

    public static AnimData Scale(GameObject animObject, Vector3? from, Vector3 to, float time = 0.5f,
        InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, float delayTime = 0,
        AnimCallBack callBack = null, params object[] parameter)
    {
        // Here delayTime follows repeatCount, so positional calls differ from the other methods.
        AnimData data = NewAnim(AnimData.AnimType.Scale, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        data.m_fromV3 = from;
        data.m_toV3 = to;
        return Play(data);
    }

    /// <summary>
    /// Turns the Euler angles from start to end (so 0 to 1080 is three turns).
    /// </summary>
    public static AnimData Rotate(GameObject animObject, Vector3? from, Vector3 to, float time = 0.5f, float delayTime = 0,
        bool isLocal = true, InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        AnimData data = NewAnim(AnimData.AnimType.Rotate, animObject, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        data.m_fromV3 = from;
        data.m_toV3 = to;
        data.m_isLocal = isLocal;
        return Play(data);
    }

    public static AnimData BezierMove(GameObject animObject, Vector3? from, Vector3 to, Vector3[] bezierControlPoints,
        float time = 0.5f, float delayTime = 0, RepeatType repeatType = RepeatType.Once, int repeatCount = -1,
        InterpType interpType = InterpType.Default, bool isLocal = true, PathType pathType = PathType.Bezier2,
        Transform toTransform = null, AnimCallBack callBack = null, params object[] parameter)
    {
        // Always passes true for unscaled time; BezierMove has no parameter for it.
        AnimData data = NewAnim(AnimData.AnimType.BezierMove, animObject, time, delayTime, interpType, true, repeatType, repeatCount, callBack, parameter);
        data.m_fromV3 = from;
        // The target's position is read once here, unlike Move, so later movement of toTransform
        // is not followed.
        data.m_toV3 = toTransform != null ? (isLocal ? toTransform.localPosition : toTransform.position) : to;
        data.m_bezierPoints = bezierControlPoints;
        data.m_isLocal = isLocal;
        data.m_pathType = pathType;
        return Play(data);
    }

    /// <summary>
    /// The same curve from the object's current local position.
    /// </summary>
    public static AnimData BezierMove(GameObject animObject, Vector3 to, Vector3[] bezierControlPoints, float time = 0.5f)
    {
        // Uses the defaults: no delay, one pass, linear ease, local space and a Bezier2 path, so
        // Play starts it at once.
        return BezierMove(animObject, null, to, bezierControlPoints, time);
    }

    /// <summary>
    /// Calls method every frame with the eased value between from and to.
    /// </summary>
    public static AnimData CustomMethodToFloat(AnimCustomMethodFloat method, float from, float to, float time = 0.5f, float delayTime = 0,
        InterpType interpType = InterpType.Default, bool IsIgnoreTimeScale = true,
        RepeatType repeatType = RepeatType.Once, int repeatCount = -1, AnimCallBack callBack = null, params object[] parameter)
    {
        // No GameObject: IsAlive stays true, so only finishing or StopAnim on the returned
        // AnimData ends it; StopAnim by GameObject never matches it.
        AnimData data = NewAnim(AnimData.AnimType.CustomFloat, null, time, delayTime, interpType, IsIgnoreTimeScale, repeatType, repeatCount, callBack, parameter);
        data.m_customMethodFloat = method;
        data.m_fromFloat = from;
        data.m_toFloat = to;
        return Play(data);
    }

    /// <summary>
    /// Stops every tween of the object; with isCallBack their callbacks still run.
    /// </summary>
    public static void StopAnim(GameObject animObject, bool isCallBack = false)
    {
        // FindAll copies the matches first, so the loop can remove from s_anims as it goes;
        // callbacks run in list order.
        List<AnimData> stopped = s_anims.FindAll(data => data.m_animGameObject == animObject && data.m_animType != AnimData.AnimType.CustomFloat);
        for (int i = 0; i < stopped.Count; i++)
        {
            StopAnim(stopped[i], isCallBack);
        }
    }

    public static void StopAnim(AnimData animData, bool isCallBack = false)
    {
        // Remove is false for a tween already finished or stopped, so its callback never runs
        // twice; the target keeps its current value.
        if (s_anims.Remove(animData) && isCallBack)
        {
            CallBack(animData);
        }
    }

    private static AnimData NewAnim(AnimData.AnimType animType, GameObject animObject, float time, float delayTime, InterpType interpType,
        bool IsIgnoreTimeScale, RepeatType repeatType, int repeatCount, AnimCallBack callBack, object[] parameter)
    {
        AnimData data = new AnimData();
        data.m_animType = animType;
        data.m_animGameObject = animObject;
        // No check on time: 0 makes the tween finish on its first Update.
        data.m_totalTime = time;
        data.m_delayTime = delayTime;
        data.m_interpType = interpType;
        data.m_ignoreTimeScale = IsIgnoreTimeScale;
        data.m_repeatType = repeatType;
        data.m_repeatCount = repeatCount;
        data.m_callBack = callBack;
        data.m_parameter = parameter;
        return data;
    }

    private static AnimData Play(AnimData data)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("[AnimSystem]");
            // Survives scene loads, so tweens keep running across them until their objects are
            // destroyed.
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<AnimSystem>();
        }
        // With no delay the start value is read and applied now, inside the caller's frame; a
        // delayed tween leaves the object untouched until the delay ends.
        if (data.m_delayTime <= 0)
        {
            data.Start();
        }
        s_anims.Add(data);
        return data;
    }

    private static void CallBack(AnimData data)
    {
        if (data.m_callBack != null)
        {
            // The parameter array is passed whole as the params argument.
            data.m_callBack(data.m_parameter);
        }
    }

    private void Update()
    {
        // A snapshot, so callbacks may start or stop tweens during the loop; tweens added now are
        // first advanced next frame.
        AnimData[] anims = s_anims.ToArray();
        for (int i = 0; i < anims.Length; i++)
        {
            AnimData data = anims[i];
            // Skips tweens that an earlier callback in this frame stopped.
            if (!s_anims.Contains(data))
            {
                continue;
            }
            if (!data.IsAlive)
            {
                // Dropped without its callback.
                s_anims.Remove(data);
            }
            else if (data.Update())
            {
                // Removed before the callback, so the callback can start a new tween on the same
                // object, and a StopAnim on this one finds nothing to remove.
                s_anims.Remove(data);
                CallBack(data);
            }
        }
    }
}
