using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Static event bus keyed by the GameManager event names. Every handler added under a name runs on
/// its dispatch, in the order added; a name without handlers is ignored.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, UnityAction> eventTable = new Dictionary<string, UnityAction>();

    public static void AddListener(string eventType, UnityAction handler)
    {
        UnityAction current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = current + handler;
    }

    public static void RemoveListener(string eventType, UnityAction handler)
    {
        UnityAction current;
        if (eventTable.TryGetValue(eventType, out current))
        {
            current -= handler;
            if (current == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = current;
            }
        }
    }

    public static void DispatchEvent(string eventType)
    {
        UnityAction handlers;
        if (eventTable.TryGetValue(eventType, out handlers))
        {
            handlers();
        }
    }
}
