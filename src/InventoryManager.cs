/*
 * Static state kept for the whole process: carried items, which Pickup caps at InventoryLimit, the
 * potion and item catalogues, and effects already discovered.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InventoryManager
{
    public const int InventoryLimit = 36;
    public static List<Item> InventoryItems = new List<Item>();
    public static List<Item> PotionItems = new List<Item>();
    public static List<Item> PossibleItems = new List<Item>();
    public static List<Effect> DiscoveredEffects = new List<Effect>();
}
