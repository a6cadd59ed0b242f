/*
 * Drives one roaming enemy that wanders the map and chases the player when it has line of sight.
 * It does not chase while the player is inside a safe circle around the world origin, and it
 * steers around that circle. It reacts to effects read from EffectsManager: Banishment starts a
 * win fade, touching the player starts a lose fade, and Delusion, Freeze, NightTime and
 * Invisibility change music, movement, speed and sight. Movement and screams stop while
 * "DisableMovement" holds, but the fades keep running.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float speedMult = 1.0f;
    public float seeDistance = 10.0f;
    public float wanderDistance = 20.0f;
    public float circleAvoidance = 2.5f;

    /// <summary>
    /// Speed factor applied while NightTime is active.
    /// </summary>
    public float nightMult = 2.0f;

    public float minScreamDelay = 20.0f;
    public float maxScreamDelay = 50.0f;
    /// <summary>
    /// Seconds until the next scream, rolled again between the min and max delays after each
    /// scream.
    /// </summary>
    public float screamDelay;
    float waitedTime = 0.0f;
    /// <summary>
    /// Seconds to stand still before picking a new wander point.
    /// </summary>
    public float waitTime = 3.0f;

    AudioSource audioSource;

    public Vector3 targetPosition = new Vector3(0.0f, 0.0f, 0.0f);

    /// <summary>
    /// Half the side of the square the enemy spawns and wanders in, read from LevelManager in
    /// Start.
    /// </summary>
    float mapSize = 10;

    /// <summary>
    /// True while the player is within circleAvoidance of the origin; the enemy then does not look
    /// for the player.
    /// </summary>
    public bool playerSafe = false;

    bool gamePaused = false;

    bool musicTriggered = false;

    public GameObject winScreenObject;
    public GameObject loseScreenObject;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.AddListener("EnableMovement", EnableMovement);
        EventManager.AddListener("DisableMovement", DisableMovement);

        mapSize = LevelManager.MapSize;

        // Spawns at a random point in the square with that point as its target, so it first waits
        // and then wanders.
        transform.position = new Vector2(Random.Range(-mapSize, mapSize), Random.Range(-mapSize, mapSize));
        targetPosition = transform.position;

        screamDelay = Random.Range(minScreamDelay, maxScreamDelay);

        audioSource = GetComponent<AudioSource>();
        audioSource.volume = SoundManager.Instance.SoundVolume * 4;
    }

    void OnDestroy()
    {
        EventManager.RemoveListener("EnableMovement", EnableMovement);
        EventManager.RemoveListener("DisableMovement", DisableMovement);
    }

    bool EnableMovement(GameEventArgs args)
    {
        gamePaused = false;

        return false;
    }

    bool DisableMovement(GameEventArgs args)
    {
        gamePaused = true;

        return false;
    }

    // Update is called once per frame
    void Update()
    {
        // Looks up the player by tag every frame and skips the whole update when there is none.
        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        if (playerObj == null)
        {
            Debug.Log("Spooky man can not find player, and he is upset");
            return;
        }

        // Banishment is acted on once: DisableMovement pauses this enemy through its own listener,
        // and the effect is switched off, so later frames skip this block. WinGame then stays
        // active because EffectsManager stops counting down while movement is off.
        if (EffectsManager.Instance.EffectActive(Effect.Banishment) && !gamePaused)
        {
            EventManager.RaiseEvent("ApplyEffect", new GameEventArgs(new RaiseEffectArgs(Effect.WinGame, 20.0f)));
            EventManager.RaiseEvent("DisableMovement", null);
            EffectsManager.Instance.DisableEffect(Effect.Banishment);

            // Hacky way to move the camera to current enemy
            Camera.main.transform.position = transform.position + new Vector3(0, 0, -10);
        }

        if (EffectsManager.Instance.EffectActive(Effect.WinGame))
        {
            SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();

            Color color = sprite.color;
            // Alpha falls by 0.5 per second, so a fully opaque sprite fades out in 2 seconds. The
            // effect is then turned off, so the screen is activated only once.
            color.a -= Time.deltaTime * 0.5f;
            sprite.color = color;

            if (color.a <= 0.0f)
            {
                EffectsManager.Instance.DisableEffect(Effect.WinGame);
                winScreenObject.SetActive(true);
            }
        }

        if (EffectsManager.Instance.EffectActive(Effect.LoseGame))
        {
            // Same fade as the win case, applied to the player's sprite.
            SpriteRenderer sprite = playerObj.GetComponent<SpriteRenderer>();

            Color color = sprite.color;
            color.a -= Time.deltaTime * 0.5f;
            sprite.color = color;

            if (color.a <= 0.0f)
            {
                EffectsManager.Instance.DisableEffect(Effect.LoseGame);
                loseScreenObject.SetActive(true);
            }
        }

        // While the game is paused, the enemy does not move
        if (gamePaused)
        {
            return;
        }

        screamDelay -= Time.deltaTime;
        if (screamDelay <= 0.0f)
        {
            audioSource.Play();
            screamDelay = Random.Range(minScreamDelay, maxScreamDelay);
        }

        Vector3 directionToTarget = (targetPosition - transform.position).normalized;

        // The safe circle is centred on the world origin, so the negated, normalised position
        // points toward its centre.
        Vector3 directionToCircle = -(transform.position.normalized);

        Vector2 playerDirection = playerObj.transform.position - transform.position;
        float sqrPlayerMagnitude = playerDirection.sqrMagnitude;

        // Delusion counts the player as always in sight for the music switch below.
        if (EffectsManager.Instance.EffectActive(Effect.Delusion))
        {
            sqrPlayerMagnitude = 0.0f;
        }

        // musicTriggered makes each switch fire once per crossing of seeDistance instead of every
        // frame. The track chosen depends on whether NightTime is active at that moment.
        if (sqrPlayerMagnitude < seeDistance * seeDistance && !musicTriggered)
        {
            if (EffectsManager.Instance.EffectActive(Effect.NightTime))
            {
                EventManager.RaiseEvent("MusicTransition", new GameEventArgs("GhostNight"));
            }
            else
            {
                EventManager.RaiseEvent("MusicTransition", new GameEventArgs("Ghost"));
            }
            musicTriggered = true;
        }

        if (sqrPlayerMagnitude > seeDistance * seeDistance && musicTriggered)
        {
            if (!EffectsManager.Instance.EffectActive(Effect.NightTime))
            {
                EventManager.RaiseEvent("MusicTransition", new GameEventArgs("Day"));
            }
            else
            {
                EventManager.RaiseEvent("MusicTransition", new GameEventArgs("Night"));
            }
            musicTriggered = false;
        }

        // Inside the circle and heading inward, the enemy turns to whichever perpendicular of the
        // inward direction still leads toward its target by more than 0.1. If neither does, it
        // stops and drops its target, so it waits and then wanders elsewhere.
        if (transform.position.sqrMagnitude < circleAvoidance * circleAvoidance && Vector3.Dot(directionToTarget, directionToCircle) > 0)
        {
            Vector3 perpDirection1 = new Vector3(-directionToCircle.y, directionToCircle.x, 0);
            Vector3 perpDirection2 = new Vector3(directionToCircle.y, -directionToCircle.x, 0);

            if (Vector3.Dot(perpDirection1, directionToTarget) > 0.1f)
            {
                directionToTarget = perpDirection1;
            }
            else if (Vector3.Dot(perpDirection2, directionToTarget) > 0.1f)
            {
                directionToTarget = perpDirection2;
            }
            else
            {
                directionToTarget = Vector3.zero;
                targetPosition = transform.position;
            }
        }

        // Freeze halts the enemy while the player is within 2.5 units, since 6.25 is 2.5 squared.
        if (EffectsManager.Instance.EffectActive(Effect.Freeze) && playerDirection.sqrMagnitude < 6.25f)
        {
            directionToTarget = Vector3.zero;
        }

        // When stopped or within 0.1 units of its target, the enemy adds up waiting time. After
        // waitTime it picks a new target up to wanderDistance away on each axis, clamped to the
        // map square. Example: target x 8, mapSize 10 and an offset of +5 give x 10.
        if (directionToTarget.sqrMagnitude < 0.01f || (transform.position - targetPosition).sqrMagnitude < 0.01f)
        {
            directionToTarget = Vector3.zero;

            waitedTime += Time.deltaTime;

            if (waitedTime > waitTime)
            {
                waitedTime = 0.0f;

                float x = Mathf.Clamp(targetPosition.x + Random.Range(-wanderDistance, wanderDistance), -mapSize, mapSize);
                float y = Mathf.Clamp(targetPosition.y + Random.Range(-wanderDistance, wanderDistance), -mapSize, mapSize);
                targetPosition = new Vector3(x, y);
            }
        }

        if (directionToTarget.sqrMagnitude > 0.0f)
        {
            // Speed is in units per second: speedMult, times nightMult at night, so 1 x 2 = 2 with
            // the defaults.
            float finalSpeed = speedMult;
            if (EffectsManager.Instance.EffectActive(Effect.NightTime))
            {
                finalSpeed *= nightMult;
            }

            directionToTarget = directionToTarget.normalized;

            // UPDATE ROTATION
            float angle = Mathf.Atan2(directionToTarget.y, directionToTarget.x) * Mathf.Rad2Deg - 90;
            Quaternion rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
            // Slerp eases the facing toward the travel direction instead of snapping; the minus 90
            // makes the sprite's up axis lead.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 10.0f * Time.deltaTime);

            // UPDATE POSITION
            transform.position += (directionToTarget * finalSpeed * Time.deltaTime);
        }

        // Line of sight is checked only when the player is outside the safe circle and not
        // invisible. If the first collider hit is the player, the player's current position
        // becomes the new target.
        playerSafe = (playerObj.transform.position.sqrMagnitude < circleAvoidance * circleAvoidance);

        if (!playerSafe && !EffectsManager.Instance.EffectActive(Effect.Invisibility))
        {
            RaycastHit2D hit = Physics2D.Raycast(transform.position, playerObj.transform.position - transform.position, seeDistance);
            if (hit.collider != null && hit.collider.gameObject.tag == "Player")
            {
                targetPosition = playerObj.transform.position;
            }
        }

        // Uses the distance measured before this frame's move. Within about 0.55 units, a squared
        // distance of 0.3, the lose sequence starts and movement is disabled, which also pauses
        // this enemy.
        sqrPlayerMagnitude = playerDirection.sqrMagnitude;
        if (sqrPlayerMagnitude < 0.3f)
        {
            EventManager.RaiseEvent("ApplyEffect", new GameEventArgs(new RaiseEffectArgs(Effect.LoseGame, 20.0f)));
            EventManager.RaiseEvent("DisableMovement", null);
        }
    }

    /// <summary>
    /// Sends the enemy toward a point. It keeps heading there until it arrives, is stopped at the
    /// circle, or sees the player.
    /// </summary>
    public bool Lure(Vector3 position)
    {
        targetPosition = position;
        return false;
    }

    public bool Banish(object obj)
    {
        return false;
    }
}
