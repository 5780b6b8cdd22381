using System;
using System.Collections.Generic;

public delegate void InputEventHandle<T>(T inputEvent);

/// <summary>
/// Hands input events to their listeners. A listener added for type T hears the events whose
/// EventKey is T's name (the default key); one added with an event key hears the events given that
/// key. Filters added for a type see each such event first and can drop it.
/// </summary>
public static class InputManager
{
    private class Listener
    {
        public Delegate m_handle;
        public Action<IInputEventBase> m_invoke;
    }

    private class Filter
    {
        public Type m_type;
        public Delegate m_filter;
        public Func<IInputEventBase, bool> m_check;
    }

    private static Dictionary<string, List<Listener>> s_listeners = new Dictionary<string, List<Listener>>();
    private static List<Filter> s_filters = new List<Filter>();

    public static void AddListener<T>(InputEventHandle<T> handle) where T : IInputEventBase
    {
        AddListener(typeof(T).Name, handle);
    }

    public static void AddListener<T>(string eventKey, InputEventHandle<T> handle) where T : IInputEventBase
    {
        List<Listener> list;
        if (!s_listeners.TryGetValue(eventKey, out list))
        {
            list = new List<Listener>();
            s_listeners.Add(eventKey, list);
        }
        Listener listener = new Listener();
        listener.m_handle = handle;
        listener.m_invoke = e => handle((T)e);
        list.Add(listener);
    }

    public static void RemoveListener<T>(InputEventHandle<T> handle) where T : IInputEventBase
    {
        RemoveListener(typeof(T).Name, handle);
    }

    public static void RemoveListener<T>(string eventKey, InputEventHandle<T> handle) where T : IInputEventBase
    {
        List<Listener> list;
        if (s_listeners.TryGetValue(eventKey, out list))
        {
            int index = list.FindIndex(l => Equals(l.m_handle, handle));
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// A filter returning false stops events of type T (or derived) from reaching anyone.
    /// </summary>
    public static void AddFilter<T>(CallBackR<bool, T> filter) where T : IInputEventBase
    {
        Filter f = new Filter();
        f.m_type = typeof(T);
        f.m_filter = filter;
        f.m_check = e => filter((T)e);
        s_filters.Add(f);
    }

    public static void RemoveFilter<T>(CallBackR<bool, T> filter) where T : IInputEventBase
    {
        s_filters.RemoveAll(f => Equals(f.m_filter, filter));
    }

    /// <summary>
    /// Returns false when a filter dropped the event.
    /// </summary>
    public static bool Dispatch(IInputEventBase inputEvent)
    {
        Filter[] filters = s_filters.ToArray();
        for (int i = 0; i < filters.Length; i++)
        {
            if (filters[i].m_type.IsInstanceOfType(inputEvent) && !filters[i].m_check(inputEvent))
            {
                return false;
            }
        }

        List<Listener> list;
        if (s_listeners.TryGetValue(inputEvent.EventKey, out list))
        {
            Listener[] listeners = list.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                listeners[i].m_invoke(inputEvent);
            }
        }
        return true;
    }
}
