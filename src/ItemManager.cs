/*
 * Copies its inspector-assigned lists into the static InventoryManager lists on Start: item
 * catalogue, starting inventory and potion catalogue. Entries are appended, not replaced, so each
 * run of Start adds them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public List<Item> StartItems;
    public List<Item> Items;
    public List<Item> Potions;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Item i in Items)
        {
            InventoryManager.PossibleItems.Add(i);
        }

        foreach (Item i in StartItems)
        {
            InventoryManager.InventoryItems.Add(i);
        }

        foreach (Item i in Potions)
        {
            InventoryManager.PotionItems.Add(i);
        }
    }
}
