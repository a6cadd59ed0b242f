/*
 * Default key bindings held as writable static fields, which other classes read each frame for
 * crafting, inventory and pickup input.
 */
using UnityEngine;

public static class InputManager
{
    public static KeyCode UpKey = KeyCode.W;
    public static KeyCode DownKey = KeyCode.S;
    public static KeyCode LeftKey = KeyCode.A;
    public static KeyCode RightKey = KeyCode.D;
    public static KeyCode CraftingKey = KeyCode.C;
    public static KeyCode InventoryKey = KeyCode.I;
    public static KeyCode PickupKey = KeyCode.Space;
}
