/*
 * Shows the carried items as a grid of pre-placed buttons and turns clicks on them into inventory
 * changes. The panel opens through the OpenInventory event, which refreshes the grid, shows the
 * panel and freezes movement. The inventory key closes it again on a later frame. Each button
 * click is re-broadcast as InventoryClicked with its slot index. That handler either discards an
 * ordinary item or drinks a potion, raising ApplyEffect and marking the potion's first effect as
 * discovered. Tooltips name only effects already in DiscoveredEffects.
 */
using System.Text;
using UnityEngine;

public class InventoryPanelManager : MonoBehaviour
{
    public GameObject InventoryPanel;
    public GameObject InteriorPanel;

    /// <summary>
    /// Set when the panel opens, so the key press that opened it, still reported by GetKeyDown in
    /// that frame, does not close it at once; cleared after one Update.
    /// </summary>
    public bool firstUpdate = true;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.AddListener("OpenInventory", OpenInventory);
        EventManager.AddListener("InventoryClicked", InventoryClicked);

        for (int i = 0; i < InteriorPanel.transform.childCount; i++)
        {
            Transform t = InteriorPanel.transform.GetChild(i);
            UnityEngine.UI.Button button = t.GetComponent<UnityEngine.UI.Button>();
            // Copied on each pass so every lambda captures its own slot number rather than the
            // single shared loop variable.
            int index = i;

            button.onClick.AddListener(() => { InventoryButton(index); });

            // Slots start hidden; UpdateInventory later shows only as many as there are items.
            t.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(InputManager.InventoryKey) && !firstUpdate)
            ClosePanel();

        firstUpdate = false;
    }

    /// <summary>
    /// Both handlers are removed here, so a destroyed panel no longer answers a later scene's
    /// clicks.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.RemoveListener("OpenInventory", OpenInventory);
        EventManager.RemoveListener("InventoryClicked", InventoryClicked);
    }

    public void ClosePanel()
    {
        // With no panel assigned, closing does nothing at all, so movement is not re-enabled
        // either.
        if (InventoryPanel == null) return;

        InventoryPanel.SetActive(false);
        EventManager.RaiseEvent("EnableMovement", null);
        EventManager.RaiseEvent("InventoryClosed", null);

        Tooltip.HideTooltip_Static();
    }

    private bool OpenInventory(GameEventArgs args)
    {
        if (InventoryPanel != null)
        {
            // Refreshes before showing so the slots match the current item list.
            UpdateInventory();

            InventoryPanel.SetActive(true);
            EventManager.RaiseEvent("DisableMovement", null);

            // Re-arms the one-frame guard so that Update ignores the key press that opened the
            // panel.
            firstUpdate = true;
        }
        return false;
    }

    private void InventoryButton(int index)
    {
        // Clicks go through the event system instead of calling InventoryClicked directly, so
        // every InventoryClicked listener sees them.
        EventManager.RaiseEvent("InventoryClicked", new GameEventArgs(index));
    }

    private bool InventoryClicked(GameEventArgs args)
    {
        // The slot number equals the list index, because UpdateInventory fills slot i from
        // InventoryItems[i].
        int index = (int)args.Data;
        // Ordinary items are simply dropped and the grid is redrawn, leaving the panel open.
        if (!InventoryManager.InventoryItems[index].isPotion)
        {
            InventoryManager.InventoryItems.RemoveAt(index);
            UpdateInventory();
            return false;
        }
        else
        {
            // Only a potion's first effect is applied, with the potion's Duration, and drinking
            // also marks that effect as discovered.
            EventManager.RaiseEvent("ApplyEffect", new GameEventArgs(new RaiseEffectArgs(InventoryManager.InventoryItems[index].Effects[0], InventoryManager.InventoryItems[index].Duration)));
            if (!InventoryManager.DiscoveredEffects.Contains(InventoryManager.InventoryItems[index].Effects[0]))
                InventoryManager.DiscoveredEffects.Add(InventoryManager.InventoryItems[index].Effects[0]);
            // Removal comes after the effect and discovery steps because they still read the item
            // at this index.
            InventoryManager.InventoryItems.RemoveAt(index);
            EventManager.RaiseEvent("QueueSound", new GameEventArgs("Drink"));
            // Drinking closes the panel instead of redrawing; the grid is rebuilt the next time it
            // opens.
            ClosePanel();
        }
        return false;
    }

    /// <summary>
    /// Builds a multi-line tooltip: the name, then one line for each effect slot, shown through
    /// SpaceIt if discovered and as &lt;Unknown Effect&gt; otherwise; two effects with only the
    /// first known give three lines.
    /// </summary>
    private string GetItemDescription(Item i)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(i.Name + "\n");
        for (int j = 0; j < i.Effects.Length; j++)
        {
            if (InventoryManager.DiscoveredEffects.Contains(i.Effects[j]))
            {
                builder.Append(i.Effects[j].ToString().SpaceIt() + "\n");
            }
            else
            {
                builder.Append("<Unknown Effect>\n");
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Walks every child slot. Slot i shows InventoryItems[i] if that item exists, and is otherwise
    /// hidden with its sprite cleared. With 3 items, slots 0 to 2 are shown and all later ones
    /// hidden.
    /// </summary>
    private void UpdateInventory()
    {
        for (int i = 0; i < InteriorPanel.transform.childCount; i++)
        {
            Transform t = InteriorPanel.transform.GetChild(i);
            UnityEngine.UI.Button button = t.GetComponent<UnityEngine.UI.Button>();

            t.gameObject.SetActive(i < InventoryManager.InventoryItems.Count);

            if (i < InventoryManager.InventoryItems.Count)
            {
                button.image.sprite = InventoryManager.InventoryItems[i].Icon;

                DisplayTooltip dt = button.GetComponent<DisplayTooltip>();
                // Potions are labelled by their first effect only, and only once it is discovered;
                // other items get the full description.
                if (InventoryManager.InventoryItems[i].isPotion)
                {
                    if (InventoryManager.DiscoveredEffects.Contains(InventoryManager.InventoryItems[i].Effects[0]))
                        dt.TooltipText = InventoryManager.InventoryItems[i].Effects[0].ToString().SpaceIt() + " Potion";
                    else
                        dt.TooltipText = "Unknown Potion";
                }
                else
                    dt.TooltipText = GetItemDescription(InventoryManager.InventoryItems[i]);
            }
            else
                button.image.sprite = null;
        }
    }
}
