/*
 * Drives the player each frame: it reads input, moves and turns the character, runs the day-night
 * cycle and applies the effects EffectsManager reports active. It keeps a list of pickups in
 * range, fed by PickupEntered and PickupLeft, and raises Pickup only when that list is not empty.
 * DisableMovement and EnableMovement, raised by open panels, stop and resume everything except the
 * blindness overlay and the NightTime check, the day-night clock included. One-shot effects such
 * as Teleport and Lure run once and then disable themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Seconds of steady day or night before each fade begins.
    /// </summary>
    public float cycleTime = 60f;
    public float transitionTime = 10f;
    public float tilesPerSecond = 2f;
    public float speedMultiplier = 1f;
    /// <summary>
    /// Opacity the night overlay reaches at full night.
    /// </summary>
    public float alpha = 0.74509805f;

    public Image NightPanel;
    public GameObject BlindnessPanel;

    public GameObject FreezeLoop;

    private bool movementEnabled = true;

    /// <summary>
    /// Distinct pickups in range; the Contains checks keep repeated events from adding duplicates.
    /// </summary>
    private List<Pickup> PickupsAvailable = new List<Pickup>();

    [SerializeField]
    private bool goingToNight = true;

    [SerializeField]
    private float cycleElapsed = 0f;

    [SerializeField]
    private bool nightActive = false;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.AddListener("DisableMovement", DisableMovement);
        EventManager.AddListener("EnableMovement", EnableMovement);
        EventManager.AddListener("PickupEntered", PickupEntered);
        EventManager.AddListener("PickupLeft", PickupLeft);
    }

    private bool PickupEntered(GameEventArgs args)
    {
        Pickup p = (Pickup)args.Data;
        if (!PickupsAvailable.Contains(p))
            PickupsAvailable.Add(p);
        return false;
    }

    private bool PickupLeft(GameEventArgs args)
    {
        Pickup p = (Pickup)args.Data;
        if (PickupsAvailable.Contains(p))
            PickupsAvailable.Remove(p);
        return false;
    }

    private bool DisableMovement(GameEventArgs args)
    {
        movementEnabled = false;
        return false;
    }

    private bool EnableMovement(GameEventArgs args)
    {
        movementEnabled = true;
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        if (EffectsManager.Instance.EffectActive(Effect.Blindness))
            BlindnessPanel.SetActive(true);
        else
            BlindnessPanel.SetActive(false);

        // Mirrors the NightTime effect; the fade below is driven by cycleElapsed and goingToNight
        // instead.
        nightActive = EffectsManager.Instance.EffectActive(Effect.NightTime);
        if (movementEnabled)
        {
            // One phase is cycleTime steady plus transitionTime fading; with 60 and 10 the fade
            // runs from 60 s to 70 s, then the phase restarts at 0.
            cycleElapsed += Time.deltaTime;
            if (cycleElapsed > cycleTime)
            {
                float transitionElapsed = cycleElapsed - cycleTime;
                // t runs from 0 to 1 across the fade; 65 s elapsed gives transitionElapsed 5 and t
                // 0.5, half the target opacity on the way to night.
                float t = Mathf.Clamp01(transitionElapsed / transitionTime);
                Color c = NightPanel.color;
                if (goingToNight)
                    c.a = Mathf.Lerp(0f, alpha, t);
                else
                    c.a = Mathf.Lerp(alpha, 0f, t);
                NightPanel.color = c;

                if (transitionElapsed > transitionTime)
                {
                    if (goingToNight)
                    {
                        // NightTime is applied for a whole phase, cycleTime + transitionTime,
                        // covering the steady night and the fade back; the end of the next phase
                        // also removes it directly.
                        EventManager.RaiseEvent("ApplyEffect",
                            new GameEventArgs(new RaiseEffectArgs(Effect.NightTime, cycleTime + transitionTime)));
                        EventManager.RaiseEvent("MusicTransition", new GameEventArgs("Night"));
                    }
                    else
                    {
                        EffectsManager.Instance.DisableEffect(Effect.NightTime);
                        EventManager.RaiseEvent("MusicTransition", new GameEventArgs("Day"));
                    }
                    // Resetting to 0 drops any time that ran past the end of the fade.
                    cycleElapsed = 0f;
                    goingToNight = !goingToNight;
                }
            }

            // Crafting wins if both keys go down in the same frame.
            if (Input.GetKeyDown(InputManager.CraftingKey))
            {
                EventManager.RaiseEvent("OpenCrafting", null);
            }
            else if (Input.GetKeyDown(InputManager.InventoryKey))
            {
                EventManager.RaiseEvent("OpenInventory", null);
            }

            // Pickup is broadcast only when something is in range; each in-range Pickup decides
            // for itself whether to act.
            if (PickupsAvailable.Count > 0 && Input.GetKeyDown(InputManager.PickupKey))
            {
                EventManager.RaiseEvent("Pickup", null);
            }

            Vector2 movement = Vector2.zero;
            movement.x = Input.GetAxis("Horizontal");
            movement.y = Input.GetAxis("Vertical");

            // Reverse mirrors both axes, so pushing right moves left.
            if (EffectsManager.Instance.EffectActive(Effect.Reverse))
            {
                movement.x = -movement.x;
                movement.y = -movement.y;
            }

            // Reset to 5 every frame and then adjusted, so vision effects stop as soon as they
            // lapse; VisionDecrease takes priority over VisionIncrease.
            Camera.main.orthographicSize = 5f;

            if (EffectsManager.Instance.EffectActive(Effect.VisionDecrease))
            {
                Camera.main.orthographicSize = 3f;
            }
            else if (EffectsManager.Instance.EffectActive(Effect.VisionIncrease))
            {
                Camera.main.orthographicSize = 7f;
            }

            // Inversion is shown as a negative orthographic size, which flips the view; the sign
            // is made to match the effect every frame.
            if (EffectsManager.Instance.EffectActive(Effect.Inversion) && Camera.main.orthographicSize > 0)
                Camera.main.orthographicSize = -Camera.main.orthographicSize;
            else if(!EffectsManager.Instance.EffectActive(Effect.Inversion) && Camera.main.orthographicSize < 0)
                Camera.main.orthographicSize = -Camera.main.orthographicSize;


            // Slow and Haste multiply together, so both at once give 1.
            speedMultiplier = 1f;
            if (EffectsManager.Instance.EffectActive(Effect.Slow))
                speedMultiplier *= 0.5f;
            if (EffectsManager.Instance.EffectActive(Effect.Haste))
                speedMultiplier *= 2f;

            if (EffectsManager.Instance.EffectActive(Effect.Hiccups))
            {
                // A 5 in 1000 chance each frame, since the integer range is 0 to 999.
                if (Random.Range(0, 1000) < 5)
                {
                    EventManager.RaiseEvent("PlaySound", new GameEventArgs("Hiccup"));
                }
            }

            // Diagonal input is cut to length 1 so it is no faster than straight input; smaller
            // analog input is kept as it is.
            if (movement.sqrMagnitude > 1f)
                movement = movement.normalized;

            if (EffectsManager.Instance.EffectActive(Effect.Paralysis))
                movement = Vector2.zero;

            // Speed in tiles per second: 2 with Haste gives 4.
            Vector2 displacement = movement * tilesPerSecond * speedMultiplier * Time.deltaTime;
            Vector2 position = transform.position;
            position += displacement;
            transform.position = position;
            // Turns the player only while moving, so the last facing stays when idle; moving up
            // gives 0° and moving right -90°.
            if (movement.sqrMagnitude > 0)
            {
                float angle = Mathf.Atan2(displacement.y, displacement.x);
                transform.rotation = Quaternion.AngleAxis((angle * Mathf.Rad2Deg) - 90f, new Vector3(0f, 0f, 1f));
            }

            // Picks random whole-number cells, x and y from -MapSize+4 up to but not including
            // MapSize-4, retrying until no Tree-tagged object is within 1.5 units (squared
            // distance 2.25).
            if (EffectsManager.Instance.EffectActive(Effect.Teleport))
            {
                bool tooClose = true;
                int x = 0;
                int y = 0;
                GameObject[] TreesInScene = GameObject.FindGameObjectsWithTag("Tree");
                while (tooClose)
                {
                    x = Random.Range(-LevelManager.MapSize + 4, LevelManager.MapSize - 4);
                    y = Random.Range(-LevelManager.MapSize + 4, LevelManager.MapSize - 4);
                    transform.position = new Vector2(x, y);

                    tooClose = false;
                    foreach (GameObject tree in TreesInScene)
                    {
                        if ((tree.transform.position - transform.position).sqrMagnitude < 2.25)
                        {
                            tooClose = true;
                            break;
                        }
                    }
                }
                EffectsManager.Instance.DisableEffect(Effect.Teleport);
            }

            // Sends one Enemy-tagged object toward the player's current position; the effect ends
            // even when no enemy is found.
            if (EffectsManager.Instance.EffectActive(Effect.Lure))
            {
                GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
                if (enemy != null)
                {
                    enemy.GetComponent<Enemy>().Lure(transform.position);
                }
                EffectsManager.Instance.DisableEffect(Effect.Lure);
            }

            if (EffectsManager.Instance.EffectActive(Effect.Freeze))
            {
                FreezeLoop.SetActive(true);
            }
            else
            {
                FreezeLoop.SetActive(false);
            }
            // Forces the freeze loop's rotation back to none each frame, so it stays upright
            // whatever way the player faces.
            FreezeLoop.transform.rotation = Quaternion.identity;
        }
    }
}
