/*
 * Walks the player through a fixed tutorial by chaining EventManager listeners. Each handler shows
 * the next message in a box sized to fit, registers the handler for the next step and asks for its
 * own removal. The order is OpenCrafting, ItemCrafted with a Compass Potion, CloseCrafting,
 * OpenInventory, EnableMovement, then PlayerLeftCircle, which hides the box; the component
 * disables itself once that last listener is gone. Removal is deferred: RemoveListener only records
 * the pair, and Update unregisters it on a later frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public TextMeshProUGUI tutorialText;
    public RectTransform backgroundRectTransform;
    /// <summary>
    /// One pending listener removal; an empty Event means none is waiting.
    /// </summary>
    private struct RemoveEvent
    {
        public string Event;
        public EventManager.GameEvent Function;
    }

    private RemoveEvent toRemove;

    private void Awake()
    {
        // When the fields are not set in the Inspector, falls back to a child named background and
        // to the first TextMeshProUGUI among the children.
        if (backgroundRectTransform == null)
        {
            backgroundRectTransform = transform.Find("background").GetComponent<RectTransform>();
        }
            
        if (tutorialText == null)
        {
            tutorialText = transform.GetComponentInChildren<TextMeshProUGUI>();
        }

        toRemove.Event = "";
    }

    // Update is called once per frame
    void Update()
    {
        // Unregisters outside the handler that asked for it. Only one removal is held, so a second
        // request before this runs replaces the first.
        if (toRemove.Event != null && toRemove.Event != "")
        {
            EventManager.RemoveListener(toRemove.Event, toRemove.Function);
            // Disabled only after the last step's listener is removed, or Update would never run it.
            if (toRemove.Event == "PlayerLeftCircle") enabled = false;
            toRemove.Event = "";
        }
    }

    private void ShowTutorial(string tutorialString)
    {
        backgroundRectTransform.gameObject.SetActive(true);
        tutorialText.gameObject.SetActive(true);
        tutorialText.text = tutorialString;
        
        float padding = 4f;

        
        // Sizes the background to the text's preferred size plus 4 units on each side, e.g. text
        // of 200 by 40 gives a background of 208 by 48.
        Vector2 backgroundSize = new Vector2(tutorialText.preferredWidth + padding * 2f, tutorialText.preferredHeight + padding * 2f);
        backgroundRectTransform.sizeDelta = backgroundSize;
        
    }

    private void HideTutorial()
    {
        backgroundRectTransform.gameObject.SetActive(false);
        tutorialText.gameObject.SetActive(false);
    }

    private void Start()
    {
        ShowTutorial("You have been provided with some alchemy components.\nPress C to open crafting.");
        EventManager.AddListener("OpenCrafting", CraftingOpen);
    }

    /// <summary>
    /// Stores the removal for Update instead of unregistering from inside the handler that is
    /// running.
    /// </summary>
    private void RemoveListener(string name, EventManager.GameEvent Event)
    {
        toRemove.Event = name;
        toRemove.Function = Event;
    }
    
    private bool CraftingOpen(GameEventArgs args)
    {
        RemoveListener("OpenCrafting", CraftingOpen);
        ShowTutorial("Click on the Blue Flower and Gravel. Then, click the craft button.\n<color=red><b>Some recipes require three items.</b></color> Using three items can also result\nin mutliple potions.");
        EventManager.AddListener("ItemCrafted", ItemCrafted);
        return false;
    }

    private bool ItemCrafted(GameEventArgs args)
    {
        Item item = (Item) args.Data;
        // Any other crafted item repeats the hint and keeps this listener, so the tutorial waits
        // until a Compass Potion is made.
        if (item.Name != "Compass Potion")
        {
            ShowTutorial("You must use a Blue Flower and Gravel to craft to continue.");
            return false;
        }
        
        RemoveListener("ItemCrafted", ItemCrafted);
        ShowTutorial("We are done crafting now.\nClose the Crafting menu with C or the button.");
        EventManager.AddListener("CloseCrafting", CloseCrafting);
        return false;
    }

    private bool CloseCrafting(GameEventArgs args)
    {
        RemoveListener("CloseCrafting", CloseCrafting);
        ShowTutorial("Now that you have created a potion you should use it.\nPress I to open your inventory.");
        EventManager.AddListener("OpenInventory", OpenInventory);
        return false;
    }
    
    private bool OpenInventory(GameEventArgs args)
    {
        RemoveListener("OpenInventory", OpenInventory);
        ShowTutorial("In the inventory, clicking an ingredient will drop it.\nClicking a potion will drink it.\nDrinking a potion will reveal its effects.\nDrink the potion you created.");
        // Movement being enabled again is taken as the inventory closing.
        EventManager.AddListener("EnableMovement", InventoryClosed);
        return false;
    }
    
    private bool InventoryClosed(GameEventArgs args)
    {
        RemoveListener("EnableMovement", InventoryClosed);
        ShowTutorial("That potion gives you a compass to find the Stasis Infusion Loop.\nYou are safe while in the loop, but you will need ingredients.\nPress space to collect ingredients while next to them.\nInventory works outside the loop, crafting does not.\nBe safe out there!");
        EventManager.AddListener("PlayerLeftCircle", PlayerLeftCircle);
        return false;
    }
    
    private bool PlayerLeftCircle(GameEventArgs args)
    {
        RemoveListener("PlayerLeftCircle", PlayerLeftCircle);
        HideTutorial();
        return false;
    }
}
