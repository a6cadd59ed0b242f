/// <summary>
/// Keyboard layout choices: two fixed presets, then Custom.
/// </summary>
public enum KeySets{
    Qwerty,
    Azerty,
    Custom
}
