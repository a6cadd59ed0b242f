/*
 * Wraps one untyped payload for EventManager handlers, which cast Data to the type they expect.
 */
using UnityEngine;

public class GameEventArgs
{
    public object Data;

    public GameEventArgs(object data)
    {
        Data = data;
    }
};
