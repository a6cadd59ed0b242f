/*
 * Holds an item's name, icon, potion flag and effect list; Effects starts with four slots.
 */
using UnityEngine;

public class GameItem
{
    public string Name;
    public bool isPotion = false;
    public Sprite Icon;
    public Effect[] Effects = new Effect[4];
}
