/*
 * Places this object on the player and turns it so its sprite points from the player to a target
 * found by tag. The target is the "Loop" object for the Compass effect or an "Enemy" for
 * DetectUndead. The sprite shows only while EffectsManager reports the chosen effect active. A
 * missing player or target is looked up again every frame.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{
    public GameObject target;
    public Effect EnableEffect;

    GameObject player;
    SpriteRenderer spriteRenderer;

    // Start is called before the first frame update
    void Start()
    {
        if (target == null)
        {
            if (EnableEffect == Effect.Compass)
            {
                target = GameObject.FindGameObjectWithTag("Loop");
            }
            else if (EnableEffect == Effect.DetectUndead)
            {
                target = GameObject.FindGameObjectWithTag("Enemy");
            }
        }

        player = GameObject.FindGameObjectWithTag("Player");
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        // A target assigned in the inspector is kept; the tag lookup only fills an empty field.
        // Any other effect value leaves the target null, which keeps the arrow hidden.
        if (target == null)
        {
            if (EnableEffect == Effect.Compass)
            {
                target = GameObject.FindGameObjectWithTag("Loop");
            }
            else if (EnableEffect == Effect.DetectUndead)
            {
                target = GameObject.FindGameObjectWithTag("Enemy");
            }
        }

        // With no target or no player there is nothing to point at, so the arrow is hidden.
        if (target == null || player == null)
        {
            spriteRenderer.enabled = false;
            return;
        }

        transform.position = player.transform.position;

        spriteRenderer.enabled = EffectsManager.Instance.EffectActive(EnableEffect);

        Vector2 direction = target.transform.position - player.transform.position;
        // Atan2 gives the angle from the +x axis, and subtracting 90 turns the sprite's up axis
        // toward the target. Example: a target straight to the right gives 0 - 90 = -90 degrees.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90;
        transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
    }
}
