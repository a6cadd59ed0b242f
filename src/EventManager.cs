/*
 * Provides a global event bus keyed by event name, storing each handler at most once per name.
 * RaiseEvent calls the handlers in the order they were added, all with the same arguments. A
 * handler that returns true consumes the event and skips the remaining handlers.
 */
using System.Collections.Generic;

public static class EventManager
{
    public delegate bool GameEvent(GameEventArgs args);

    private static Dictionary<string, List<GameEvent>> listeners = new Dictionary<string, List<GameEvent>>();

    public static void AddListener(string Event, GameEvent EventHandler)
    {
        if (!listeners.ContainsKey(Event))
        {
            listeners[Event] = new List<GameEvent>();
        }

        if (!listeners[Event].Contains(EventHandler))
        {
            listeners[Event].Add(EventHandler);
        }
    }

    public static void RemoveListener(string Event, GameEvent EventHandler)
    {
        if (!listeners.ContainsKey(Event))
        {
            return;
        }

        if (!listeners[Event].Contains(EventHandler))
        {
            return;
        }
        listeners[Event].Remove(EventHandler);
    }
    
    public static void RaiseEvent(string Event, GameEventArgs args)
    {
        // Raising an event that has no listeners does nothing.
        if (!listeners.ContainsKey(Event))
        {
            return;
        }

        foreach(GameEvent e in listeners[Event])
        {
            if (e(args))
            {
                return;
            }
        }
    }
}
