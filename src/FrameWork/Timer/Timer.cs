using System.Collections.Generic;
using UnityEngine;

public delegate void TimerCallBack(params object[] args);

/// <summary>
/// Delayed calls, counted down frame by frame in game time (Time.deltaTime, so a paused game
/// holds them) by a hidden object made on first use.
/// </summary>
public class Timer : MonoBehaviour
{
    private class TimerEvent
    {
        public float m_timeLeft;
        public TimerCallBack m_callBack;
        public object[] m_objs;
    }

    private static Timer s_instance;
    private static List<TimerEvent> s_timers = new List<TimerEvent>();

    /// <summary>
    /// Calls callBack(objs) once, delayTime seconds from now.
    /// </summary>
    public static void DelayCallBack(float delayTime, TimerCallBack callBack, params object[] objs)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("[Timer]");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<Timer>();
        }
        TimerEvent timer = new TimerEvent();
        timer.m_timeLeft = delayTime;
        timer.m_callBack = callBack;
        timer.m_objs = objs;
        s_timers.Add(timer);
    }

    private void Update()
    {
        List<TimerEvent> dueTimers = new List<TimerEvent>();
        for (int i = 0; i < s_timers.Count; i++)
        {
            s_timers[i].m_timeLeft -= Time.deltaTime;
            if (s_timers[i].m_timeLeft <= 0)
            {
                dueTimers.Add(s_timers[i]);
            }
        }
        for (int i = 0; i < dueTimers.Count; i++)
        {
            s_timers.Remove(dueTimers[i]);
            dueTimers[i].m_callBack(dueTimers[i].m_objs);
        }
    }
}
