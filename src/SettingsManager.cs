/*
 * Holds the global sound and music volumes and the movement key bindings as static state that
 * other scripts read and write directly. The static constructor sets both volumes to 0.75 and
 * QWERTY keys before first use.
 */
using UnityEngine;

public static class SettingsManager
{
    public static Keyset CurrentKeyset;
    public static KeySets Keyset;
    
    public static float SoundVolume;
    public static float MusicVolume;

    public static void SetAzertyKeys()
    {
        CurrentKeyset = new Keyset();
        CurrentKeyset.Left = KeyCode.Q;
        CurrentKeyset.Right = KeyCode.D;
        CurrentKeyset.Up = KeyCode.Z;
        CurrentKeyset.Down = KeyCode.S;
        // Keyset records which preset is active, alongside the actual key codes.
        Keyset = KeySets.Azerty;
    }

    public static void SetQwertyKeys()
    {
        CurrentKeyset = new Keyset();
        CurrentKeyset.Left = KeyCode.A;
        CurrentKeyset.Right = KeyCode.D;
        CurrentKeyset.Up = KeyCode.W;
        CurrentKeyset.Down = KeyCode.S;
        Keyset = KeySets.Qwerty;
    }

    static SettingsManager()
    {
        SoundVolume = 0.75f;
        MusicVolume = 0.75f;
        SetQwertyKeys();
    }
}
