/*
 * Makes a world object collectable. While the player is inside its trigger and within
 * pickupDistance, it turns red, is marked pickable and raises PickupEntered, then PickupLeft when
 * that ends. A Pickup event reaches every listening pickup, but only pickable ones act. Those add
 * GivenItem to the inventory, hide for RespawnTime seconds and count down in Update to reappear.
 * Under SenseIngredient a pickup also reveals one undiscovered effect of its item.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public float RespawnTime;
    public Item GivenItem;

    public bool PickupDisablesRenderer = true;
    public float pickupDistance = 1f;
    public float minDistanceFromOrigin = 4f;
    public float maxDistanceFromOrigin = 10f;

    /// <summary>
    /// Above 0 while hidden, counted down to 0 in Update; 0 means available.
    /// </summary>
    private float RespawnRemaining;
    private SpriteRenderer spriteRenderer;
    private BoxCollider2D trigger;
    private bool pickable = false;

    // Start is called before the first frame update
    void Start()
    {
        // Caps the spawn ring at the map's half-diagonal as LevelManager does, reading the static
        // MapSize, so a LevelManager must be live when this starts.
        if (maxDistanceFromOrigin > LevelManager.MapSize * 1.414f)
            maxDistanceFromOrigin = LevelManager.MapSize * 1.414f;

        EventManager.AddListener("Pickup", DoPickup);
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The first trigger collider found is the one switched off while respawning; non-trigger
        // box colliders stay on.
        BoxCollider2D[] boxes = GetComponents<BoxCollider2D>();
        foreach (BoxCollider2D box in boxes)
        {
            if (box.isTrigger) { trigger = box; break; }
        }
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener("Pickup", DoPickup);
    }

    // Update is called once per frame
    void Update()
    {
        if (RespawnRemaining > 0)
        {
            RespawnRemaining -= Time.deltaTime;
            // At 0 the object shows again and its trigger returns, so OnTriggerStay2D can mark it
            // pickable once more.
            if (RespawnRemaining <= 0)
            {
                RespawnRemaining = 0;
                spriteRenderer.enabled = true;
                trigger.enabled = true;
            }
        }
    }

    private bool DoPickup(GameEventArgs args)
    {
        // Every pickup hears the event, so ones out of range must ignore it.
        if (!pickable)
            return false;

        if (RespawnRemaining > 0) return false;

        // With the inventory at InventoryLimit, nothing is taken and the object stays pickable and
        // visible.
        if (InventoryManager.InventoryItems.Count == InventoryManager.InventoryLimit)
            return true;

        pickable = false;

        // PickupLeft goes out before the trigger is disabled, so the player drops this object from
        // its in-range list.
        EventManager.RaiseEvent("PickupLeft", new GameEventArgs(this));

        EventManager.RaiseEvent("PlaySound", new GameEventArgs("Pickup"));
        InventoryManager.InventoryItems.Add(GivenItem);

        trigger.enabled = false;
        if (PickupDisablesRenderer)
            spriteRenderer.enabled = false;
        RespawnRemaining = RespawnTime;
        // Clears the red in-range tint so the object reappears white.
        spriteRenderer.color = Color.white;

        // SenseIngredient reveals at most one effect, the first undiscovered one in array order,
        // and is used up by this pickup even when nothing was new.
        if (EffectsManager.Instance.EffectActive(Effect.SenseIngredient))
        {
            for (int i = 0; i < GivenItem.Effects.Length; i++)
            {
                if (!InventoryManager.DiscoveredEffects.Contains(GivenItem.Effects[i]))
                {
                    InventoryManager.DiscoveredEffects.Add(GivenItem.Effects[i]);
                    break;
                }
            }

            EffectsManager.Instance.DisableEffect(Effect.SenseIngredient);
        }
        return true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Range is checked again on every stay frame, as the trigger can reach past
        // pickupDistance; hidden objects and ones with no item never become pickable.
        if (collision.tag == "Player" && RespawnRemaining <= 0 && GivenItem != null)
        {
            Vector3 distance = collision.transform.position - transform.position;
            if (distance.magnitude < pickupDistance)
            {
                spriteRenderer.color = Color.red;
                // Events fire only when pickable changes, so each visit gives the player's list
                // one entry and one removal.
                if (!pickable)
                    EventManager.RaiseEvent("PickupEntered", new GameEventArgs(this));
                pickable = true;
            }
            else
            {
                spriteRenderer.color = Color.white;
                if (pickable)
                    EventManager.RaiseEvent("PickupLeft", new GameEventArgs(this));
                pickable = false;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Leaving the trigger, by walking or by teleport, ends the range as a stay frame out of
        // reach does.
        if (collision.tag == "Player" && pickable)
        {
            spriteRenderer.color = Color.white;
            EventManager.RaiseEvent("PickupLeft", new GameEventArgs(this));
            pickable = false;
        }
    }
}
