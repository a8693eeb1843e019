/*
 * Keeps listeners in one static table keyed by event name, shared by Messenger, Messenger<T> and
 * Messenger<T, U>, so one name can hold delegates of different signatures. Each Broadcast fetches
 * only the listeners whose delegate type matches its own arguments and calls them in the order
 * they were added. A listener added under another signature is skipped silently. A handler that
 * throws stops the broadcast for the listeners after it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event bus shared by all Messenger classes: one list of listeners per event name, whatever the
/// number and types of their arguments.
/// </summary>
internal static class MessengerTable
{
    public static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

    public static void Add(string eventType, Delegate handler)
    {
        List<Delegate> list;
        // The list is made on the first AddListener for a name and stays in the table after its
        // last listener is removed; only RemoveAll deletes it.
        if (!eventTable.TryGetValue(eventType, out list))
        {
            list = new List<Delegate>();
            eventTable[eventType] = list;
        }
        // Duplicates are kept: adding the same handler twice makes each broadcast call it twice,
        // and one RemoveListener takes out only the first copy.
        list.Add(handler);
    }

    public static void Remove(string eventType, Delegate handler)
    {
        List<Delegate> list;
        if (eventTable.TryGetValue(eventType, out list))
        {
            // Removing a handler that was never added does nothing.
            list.Remove(handler);
        }
    }

    /// <summary>
    /// The listeners of this delegate type, copied, so a handler may add or remove listeners while
    /// the broadcast runs.
    /// </summary>
    public static List<T> Get<T>(string eventType) where T : Delegate
    {
        List<T> result = new List<T>();
        List<Delegate> list;
        if (eventTable.TryGetValue(eventType, out list))
        {
            foreach (Delegate d in list)
            {
                // This type test separates the signatures: a Messenger<int> broadcast never
                // reaches a listener added through the argument-free Messenger under the same
                // name.
                if (d is T)
                {
                    result.Add((T)d);
                }
            }
        }
        return result;
    }

    public static void RemoveAll(string eventType)
    {
        eventTable.Remove(eventType);
    }
}

public static class Messenger
{
    public static void AddListener(string eventType, Action handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action handler) { MessengerTable.Remove(eventType, handler); }
    public static bool CheckListener(string eventType) { return MessengerTable.Get<Action>(eventType).Count > 0; }

    public static void Broadcast(string eventType)
    {
        // Because the list is a copy, a listener removed by an earlier handler still runs in this
        // broadcast, and one added during it waits for the next.
        foreach (Action handler in MessengerTable.Get<Action>(eventType))
        {
            handler();
        }
    }
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action<T> handler) { MessengerTable.Remove(eventType, handler); }
    public static bool CheckListener(string eventType) { return MessengerTable.Get<Action<T>>(eventType).Count > 0; }
    /// <summary>
    /// RemoveAllListener drops the whole entry, so listeners of every signature under this name go,
    /// not just those taking T.
    /// </summary>
    public static void RemoveAllListener(string eventType) { MessengerTable.RemoveAll(eventType); }

    public static void Broadcast(string eventType, T arg1)
    {
        foreach (Action<T> handler in MessengerTable.Get<Action<T>>(eventType))
        {
            handler(arg1);
        }
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler) { MessengerTable.Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action<T, U> handler) { MessengerTable.Remove(eventType, handler); }
    public static bool CheckListener(string eventType) { return MessengerTable.Get<Action<T, U>>(eventType).Count > 0; }

    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        foreach (Action<T, U> handler in MessengerTable.Get<Action<T, U>>(eventType))
        {
            handler(arg1, arg2);
        }
    }
}
