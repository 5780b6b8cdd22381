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
    private static Dictionary<string, List<Action<IInputEventBase>>> s_listeners = new Dictionary<string, List<Action<IInputEventBase>>>();
    private static List<KeyValuePair<Type, Func<IInputEventBase, bool>>> s_filters = new List<KeyValuePair<Type, Func<IInputEventBase, bool>>>();

    public static void AddListener<T>(InputEventHandle<T> handle) where T : IInputEventBase
    {
        AddListener(typeof(T).Name, handle);
    }

    public static void AddListener<T>(string eventKey, InputEventHandle<T> handle) where T : IInputEventBase
    {
        List<Action<IInputEventBase>> list;
        if (!s_listeners.TryGetValue(eventKey, out list))
        {
            list = new List<Action<IInputEventBase>>();
            s_listeners.Add(eventKey, list);
        }
        list.Add(e => handle((T)e));
    }

    /// <summary>
    /// A filter returning false stops events of type T (or derived) from reaching anyone.
    /// </summary>
    public static void AddFilter<T>(CallBackR<bool, T> filter) where T : IInputEventBase
    {
        s_filters.Add(new KeyValuePair<Type, Func<IInputEventBase, bool>>(typeof(T), e => filter((T)e)));
    }

    /// <summary>
    /// Returns false when a filter dropped the event.
    /// </summary>
    public static bool Dispatch(IInputEventBase inputEvent)
    {
        KeyValuePair<Type, Func<IInputEventBase, bool>>[] filters = s_filters.ToArray();
        for (int i = 0; i < filters.Length; i++)
        {
            if (filters[i].Key.IsInstanceOfType(inputEvent) && !filters[i].Value(inputEvent))
            {
                return false;
            }
        }

        List<Action<IInputEventBase>> list;
        if (s_listeners.TryGetValue(inputEvent.EventKey, out list))
        {
            Action<IInputEventBase>[] listeners = list.ToArray();
            for (int i = 0; i < listeners.Length; i++)
            {
                listeners[i](inputEvent);
            }
        }
        return true;
    }
}
