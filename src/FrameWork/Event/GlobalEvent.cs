/*
 * Keeps four handler maps, a normal one and a once-only one for each of string-keyed and
 * type-keyed events, and combines handlers into multicast delegates. Dispatch reads both maps for
 * the key and removes the once-only entry before any handler runs. It then calls the normal
 * handlers before the once-only ones, each in its own try block, so one failure is logged and the
 * rest still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandle(params object[] args);
public delegate void EventHandle<T>(T e, params object[] args);

/// <summary>
/// The game-wide event bus: named events carry only arguments, typed events carry an object of
/// their type (listeners are found by the static type T it is dispatched as). A handler added with
/// isUseOnce is removed when it is first called. A throwing handler is logged and the others still
/// run.
/// </summary>
public static class GlobalEvent
{
    private static Dictionary<string, EventHandle> s_events = new Dictionary<string, EventHandle>();
    private static Dictionary<string, EventHandle> s_useOnceEvents = new Dictionary<string, EventHandle>();
    private static Dictionary<Type, Delegate> s_typeEvents = new Dictionary<Type, Delegate>();
    private static Dictionary<Type, Delegate> s_useOnceTypeEvents = new Dictionary<Type, Delegate>();

    #region Named events

    public static void AddEvent(string key, EventHandle handle, bool isUseOnce = false)
    {
        Dictionary<string, EventHandle> dict = isUseOnce ? s_useOnceEvents : s_events;
        EventHandle handles;
        dict.TryGetValue(key, out handles);
        // For a new key, TryGetValue leaves handles null, and null + handle yields just handle.
        dict[key] = handles + handle;
    }

    public static void RemoveEvent(string key, EventHandle handle, bool isUseOnce = false)
    {
        Dictionary<string, EventHandle> dict = isUseOnce ? s_useOnceEvents : s_events;
        EventHandle handles;
        if (dict.TryGetValue(key, out handles))
        {
            // Removing the last handler stores null under the key rather than deleting it; Invoke
            // treats null as no listeners.
            dict[key] = handles - handle;
        }
    }

    public static void DispatchEvent(string key, params object[] args)
    {
        EventHandle handles;
        s_events.TryGetValue(key, out handles);
        EventHandle onceHandles;
        if (s_useOnceEvents.TryGetValue(key, out onceHandles))
        {
            // Because the entry is removed before invoking, a once-only handler that re-adds
            // itself for the same key is kept for the next dispatch instead of being dropped.
            s_useOnceEvents.Remove(key);
        }
        Invoke(handles, args);
        Invoke(onceHandles, args);
    }

    private static void Invoke(EventHandle handles, object[] args)
    {
        if (handles == null)
        {
            return;
        }
        // Walking the invocation list one handler at a time, rather than invoking the multicast
        // delegate, lets each call be caught separately.
        foreach (EventHandle handle in handles.GetInvocationList())
        {
            try
            {
                handle(args);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    #endregion

    #region Typed events

    public static void AddTypeEvent<T>(EventHandle<T> handle, bool isUseOnce = false)
    {
        Dictionary<Type, Delegate> dict = isUseOnce ? s_useOnceTypeEvents : s_typeEvents;
        Delegate handles;
        dict.TryGetValue(typeof(T), out handles);
        // Delegate.Combine with a null first argument returns handle alone, and every delegate
        // stored under typeof(T) is an EventHandle<T>, which the casts in DispatchTypeEvent rely
        // on.
        dict[typeof(T)] = Delegate.Combine(handles, handle);
    }

    public static void RemoveTypeEvent<T>(EventHandle<T> handle, bool isUseOnce = false)
    {
        Dictionary<Type, Delegate> dict = isUseOnce ? s_useOnceTypeEvents : s_typeEvents;
        Delegate handles;
        if (dict.TryGetValue(typeof(T), out handles))
        {
            dict[typeof(T)] = Delegate.Remove(handles, handle);
        }
    }

    public static void DispatchTypeEvent<T>(T e, params object[] args)
    {
        Delegate handles;
        s_typeEvents.TryGetValue(typeof(T), out handles);
        Delegate onceHandles;
        if (s_useOnceTypeEvents.TryGetValue(typeof(T), out onceHandles))
        {
            s_useOnceTypeEvents.Remove(typeof(T));
        }
        // Casting a null Delegate yields null, which Invoke returns on.
        Invoke((EventHandle<T>)handles, e, args);
        Invoke((EventHandle<T>)onceHandles, e, args);
    }

    private static void Invoke<T>(EventHandle<T> handles, T e, object[] args)
    {
        if (handles == null)
        {
            return;
        }
        foreach (EventHandle<T> handle in handles.GetInvocationList())
        {
            try
            {
                // The same e and args array go to every handler, so a handler that changes args
                // affects the handlers after it.
                handle(e, args);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
    }

    #endregion
}
