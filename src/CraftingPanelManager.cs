/*
 * Runs a crafting panel that opens on an "OpenCrafting" event only while the player is inside the
 * circle, and that freezes movement while it is open. Inventory buttons move non-potion items into
 * a fixed set of craft slots, and slot buttons move them back. Clicks go through EventManager as
 * "CraftInventoryClicked" and "CraftCraftingClicked" with the button index. Each change rebuilds
 * the buttons, the tooltips and the effects the slotted items would produce. CraftIt uses up the
 * slotted items and adds one crafted item per qualifying effect, and ClosePanel returns slotted
 * items to InventoryManager and restores movement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CraftingPanelManager : MonoBehaviour
{
    /// <summary>
    /// Set by the circle enter and leave events; OpenCrafting does nothing while it is false.
    /// </summary>
    [SerializeField] bool panelEnabled = false;

    public GameObject CraftItButton;

    public GameObject CraftingPanel;
    public GameObject InventoryPanel;

    public GameObject[] CraftButtons;
    /// <summary>
    /// Effects the current slot contents qualify for, rebuilt by UpdateEffects and read by CraftIt.
    /// </summary>
    List<Effect> CurrentEffects = new List<Effect>();
    public GameObject[] EffectPanels;
    public TextMeshProUGUI[] EffectText;

    // internal to logic
    Item[] CraftItems;

    /// <summary>
    /// Set when the panel opens; Update ignores the crafting key once while it is true, then clears
    /// it.
    /// </summary>
    public bool firstUpdate = true;

    // Start is called before the first frame update
    void Start()
    {
        if (CraftingPanel == null)
        {
            CraftingPanel = GameObject.FindGameObjectWithTag("CraftingPanel");
        }

        // One slot per craft button. Filled slots stay packed at the front with no gaps:
        // CraftInventoryClicked fills the first free slot, CraftCraftingClicked shifts later items
        // left, and UpdateEffects stops at the first null.
        CraftItems = new Item[CraftButtons.Length];

        EventManager.AddListener("OpenCrafting", OpenCrafting);
        EventManager.AddListener("PlayerEnteredCircle", PlayerEnteredCircle);
        EventManager.AddListener("PlayerLeftCircle", PlayerLeftCircle);

        EventManager.AddListener("CraftInventoryClicked", CraftInventoryClicked);
        EventManager.AddListener("CraftCraftingClicked", CraftCraftingClicked);

        // Each inventory child is wired once to report its own position as the index. It starts
        // hidden until UpdateInventory shows the children that hold an item.
        for (int i = 0; i < InventoryPanel.transform.childCount; i++)
        {
            var child = InventoryPanel.transform.GetChild(i);
            Button button = child.GetComponent<Button>();

            // A copy is needed because a lambda capturing the for-loop variable would see its
            // final value.
            int index = i;
            button.onClick.AddListener(() => InventoryButton(index));

            child.gameObject.SetActive(false);
        }

        for (int i = 0; i < CraftButtons.Length; i++)
        {
            Button button = CraftButtons[i].GetComponent<Button>();

            int index = i;
            button.onClick.AddListener(() => CraftButton(index));

            CraftButtons[i].SetActive(false);
        }
    }

    /// <summary>
    /// The event bus is static and outlives this object, so the handlers are unregistered here to
    /// keep it from calling a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        EventManager.RemoveListener("OpenCrafting", OpenCrafting);
        EventManager.RemoveListener("PlayerEnteredCircle", PlayerEnteredCircle);
        EventManager.RemoveListener("PlayerLeftCircle", PlayerLeftCircle);

        EventManager.RemoveListener("CraftInventoryClicked", CraftInventoryClicked);
        EventManager.RemoveListener("CraftCraftingClicked", CraftCraftingClicked);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(InputManager.CraftingKey) && !firstUpdate)
        {
            ClosePanel();
        }
        firstUpdate = false;
    }

    /// <summary>
    /// Slotted items go back to the inventory before the panel check, so they are returned even
    /// with no panel object. The array keeps its length, with every slot null.
    /// </summary>
    public void ClosePanel()
    {
        // put items back in inventory
        for (int i = 0; i < CraftItems.Length; i++)
        {
            if (CraftItems[i] != null)
            {
                InventoryManager.InventoryItems.Add(CraftItems[i]);
                CraftItems[i] = null;
            }
        }

        if (CraftingPanel == null)
        {
            return;
        }

        CraftingPanel.SetActive(false);

        // unlock player movement
        EventManager.RaiseEvent("EnableMovement", null);
        EventManager.RaiseEvent("CloseCrafting", null);

        // make sure the tooltip is removed
        Tooltip.HideTooltip_Static();
    }

    /// <summary>
    /// Every handler here returns false so the event still reaches other listeners. UpdateInventory
    /// runs before the panel is shown so it opens with current contents.
    /// </summary>
    bool OpenCrafting(GameEventArgs args)
    {
        if (panelEnabled == false)
        {
            return false;
        }

        if (CraftingPanel != null)
        {
            UpdateInventory();

            CraftingPanel.SetActive(true);
            // lock player movement
            EventManager.RaiseEvent("DisableMovement", null);

            firstUpdate = true;
        }

        return false;
    }

    /// <summary>
    /// Entering and leaving the circle only decide whether OpenCrafting is honoured; neither closes
    /// a panel that is already open.
    /// </summary>
    bool PlayerEnteredCircle(GameEventArgs args)
    {
        panelEnabled = true;

        return false;
    }

    bool PlayerLeftCircle(GameEventArgs args)
    {
        panelEnabled = false;

        return false;
    }

    /// <summary>
    /// Clicks are routed through the event bus, so every listener of these events receives the
    /// button index.
    /// </summary>
    public void InventoryButton(int index)
    {
        EventManager.RaiseEvent("CraftInventoryClicked", new GameEventArgs(index));
    }

    public void CraftButton(int index)
    {
        EventManager.RaiseEvent("CraftCraftingClicked", new GameEventArgs(index));
    }

    /// <summary>
    /// Builds a multi-line tooltip: the item name, then one line per effect slot. An effect is
    /// named only if it is in DiscoveredEffects, and otherwise the line reads "&lt;Unknown
    /// Effect&gt;".
    /// </summary>
    string GetItemDescription(Item i)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append(i.Name);
        builder.Append('\n');
        for (int j = 0; j < i.Effects.Length; j++)
        {
            if (InventoryManager.DiscoveredEffects.Contains(i.Effects[j]))
            {
                builder.Append(i.Effects[j].ToString().SpaceIt());
                builder.Append('\n');
            }
            else
            {
                builder.Append("<Unknown Effect>");
                builder.Append('\n');
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Shows one inventory button per InventoryItems entry, matched by position, and hides the
    /// rest. Button i always stands for InventoryItems[i], which the click handlers rely on.
    /// Potions get a one-line tooltip from their first effect, and other items get the full
    /// description.
    /// </summary>
    void UpdateInventory()
    {
        for (int i = 0; i < InventoryPanel.transform.childCount; i++)
        {
            var child = InventoryPanel.transform.GetChild(i);
            Button button = child.GetComponent<Button>();

            child.gameObject.SetActive(i < InventoryManager.InventoryItems.Count);

            if (i < InventoryManager.InventoryItems.Count)
            {
                button.image.sprite = InventoryManager.InventoryItems[i].Icon;

                var tooltip = button.GetComponent<DisplayTooltip>();
                if (InventoryManager.InventoryItems[i].isPotion)
                {
                    if (InventoryManager.DiscoveredEffects.Contains(InventoryManager.InventoryItems[i].Effects[0]))
                    {
                        tooltip.TooltipText = InventoryManager.InventoryItems[i].Effects[0].ToString().SpaceIt() + " Potion";
                    }
                    else
                    {
                        tooltip.TooltipText = "Unknown Potion";
                    }
                }
                else
                {
                    tooltip.TooltipText = GetItemDescription(InventoryManager.InventoryItems[i]);
                }
            }
            else
            {
                button.image.sprite = null;
            }
        }

        // Craft slot buttons mirror CraftItems: a filled slot shows its icon and description, and
        // an empty one is hidden and cleared.
        for (int i = 0; i < CraftButtons.Length; i++)
        {
            if (CraftItems[i] != null)
            {
                CraftButtons[i].SetActive(true);
                CraftButtons[i].GetComponent<DisplayTooltip>().TooltipText = GetItemDescription(CraftItems[i]);

                Image image = CraftButtons[i].GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = CraftItems[i].Icon;
                }
            }
            else
            {
                CraftButtons[i].SetActive(false);

                Image image = CraftButtons[i].GetComponent<Image>();
                if (image != null)
                {
                    image.sprite = null;
                }
            }
        }

        UpdateEffects();
    }

    /// <summary>
    /// Counts how often each effect other than None occurs across all slots of the slotted items,
    /// then keeps the effects that qualify. Each kept effect fills the next effect panel in order.
    /// </summary>
    void UpdateEffects()
    {
        CurrentEffects.Clear();

        for (int i = 0; i < EffectPanels.Length; i++)
        {
            EffectPanels[i].SetActive(false);
        }

        Dictionary<Effect, int> effects = new Dictionary<Effect, int>();

        int j;
        // Stops at the first empty slot, relying on the packed order.
        for (j = 0; j < CraftItems.Length && CraftItems[j] != null; j++)
        {
            for (int k = 0; k < CraftItems[j].Effects.Length; k++)
            {
                if (CraftItems[j].Effects[k] != Effect.None)
                {
                    if (!effects.ContainsKey(CraftItems[j].Effects[k]))
                    {
                        effects[CraftItems[j].Effects[k]] = 1;
                    }
                    else
                    {
                        ++effects[CraftItems[j].Effects[k]];
                    }
                }
            }
        }

        // Banishment needs exactly three occurrences, and any other effect needs at least two. An
        // item that lists the same effect in two slots already reaches two. Example: two items
        // with Freeze and one with Delusion keep only Freeze.
        foreach(KeyValuePair<Effect, int> kv in effects)
        {
            if (kv.Value == 3 && kv.Key == Effect.Banishment)
            {
                CurrentEffects.Add(kv.Key);
            }
            else if (kv.Value > 1 && kv.Key != Effect.Banishment)
            {
                CurrentEffects.Add(kv.Key);
            }
        }

        // Requires no more qualifying effects than there are EffectPanels and EffectText entries.
        for (int i = 0; i < CurrentEffects.Count; i++)
        {
            EffectPanels[i].SetActive(true);

            if (InventoryManager.DiscoveredEffects.Contains(CurrentEffects[i]))
            {
                EffectText[i].text = CurrentEffects[i].ToString().SpaceIt();
            }
            else
            {
                EffectText[i].text = "<Unknown Effect>";
            }
        }

        // The craft button is shown only when something would be made.
        if (CurrentEffects.Count > 0)
        {
            CraftItButton.SetActive(true);
        }
        else
        {
            CraftItButton.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the inventory item at the given index into the first free slot, and ignores potions.
    /// An item whose name is already slotted, or a click when all slots are full, returns true.
    /// That stops the event from reaching later listeners and leaves everything unchanged.
    /// </summary>
    bool CraftInventoryClicked(GameEventArgs args)
    {
        int index = (int)args.Data;

        if (InventoryManager.InventoryItems[index].isPotion)
        {
            return false;
        }

        int firstNull;
        // Walks back from the end over empty slots. With packed slots this gives the number of
        // filled slots, which is also the first free index. Example: four slots [X, Y, null, null]
        // give 2.
        for (firstNull = CraftItems.Length; firstNull > 0 && CraftItems[firstNull - 1] == null; --firstNull) ;

        for (int i = 0; i < firstNull; i++)
        {
            if (CraftItems[i].Name == InventoryManager.InventoryItems[index].Name)
            {
                return true;
            }
        }

        if (firstNull == CraftItems.Length)
        {
            return true;
        }

        CraftItems[firstNull] = InventoryManager.InventoryItems[index];
        // Removing an item shifts later inventory entries down, so UpdateInventory must run to
        // realign the buttons with their new indices.
        InventoryManager.InventoryItems.RemoveAt(index);

        Tooltip.HideTooltip_Static();

        UpdateInventory();

        return false;
    }

    /// <summary>
    /// Returns the item in slot oldIndex to the end of the inventory. It then slides each following
    /// item left one place until it reaches an empty slot, which keeps the slots packed. Example:
    /// [A, B, C, null] with index 0 becomes [B, C, null, null].
    /// </summary>
    bool CraftCraftingClicked(GameEventArgs args)
    {
        int oldIndex = (int)args.Data;

        InventoryManager.InventoryItems.Add(CraftItems[oldIndex]);
        CraftItems[oldIndex] = null;

        for(int i = oldIndex; i < CraftItems.Length - 1; i++)
        {
            if (CraftItems[i+1] != null)
            {
                CraftItems[i] = CraftItems[i + 1];
                CraftItems[i + 1] = null;
            }
            else
            {
                break;
            }
        }

        Tooltip.HideTooltip_Static();

        UpdateInventory();

        return false;
    }

    /// <summary>
    /// Uses up all slotted items without returning them and adds one item per effect in
    /// CurrentEffects, as computed by the last UpdateEffects. Effects whose name contains "Create"
    /// make the matching PossibleItems entry and become discovered. Other effects make the matching
    /// "Potion" entry from PotionItems. An effect with no matching name adds nothing.
    /// </summary>
    public void CraftIt()
    {
        // Clear out Crafting Panel
        for (int i = 0; i < CraftItems.Length; i++)
        {
            CraftItems[i] = null;
        }

        for(int i = 0; i < CurrentEffects.Count; i++)
        {
            if (CurrentEffects[i].ToString().Contains("Create"))
            {
                // Drops the first six characters, the length of "Create", and spaces the rest to
                // match an item name.
                string ItemName = CurrentEffects[i].ToString().Substring(6).SpaceIt();

                for (int j = 0; j < InventoryManager.PossibleItems.Count; j++)
                {
                    if (InventoryManager.PossibleItems[j].Name == ItemName)
                    {
                        InventoryManager.InventoryItems.Add(InventoryManager.PossibleItems[j]);
                        EventManager.RaiseEvent("ItemCrafted", new GameEventArgs(InventoryManager.PossibleItems[j]));
                        
                        if (!InventoryManager.DiscoveredEffects.Contains(CurrentEffects[i]))
                        {
                            InventoryManager.DiscoveredEffects.Add(CurrentEffects[i]);
                        }

                        break;
                    }
                }
            }
            else
            {
                // Example: NightTime looks for an item named "Night Time Potion".
                string ItemName = CurrentEffects[i].ToString().SpaceIt() + " Potion";
                for (int j = 0; j < InventoryManager.PotionItems.Count; j++)
                {
                    if (InventoryManager.PotionItems[j].Name == ItemName)
                    {
                        InventoryManager.InventoryItems.Add(InventoryManager.PotionItems[j]);
                        EventManager.RaiseEvent("ItemCrafted", new GameEventArgs(InventoryManager.PotionItems[j]));
                        break;
                    }
                }
            }
        }

        EventManager.RaiseEvent("PlaySound", new GameEventArgs("Craft"));

        // With every slot now empty, this hides the slot buttons and effect panels and clears
        // CurrentEffects.
        UpdateInventory();
    }
}
