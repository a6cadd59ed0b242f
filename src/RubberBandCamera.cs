/*
 * Makes the camera trail the Player-tagged object: each frame it closes part of the gap, snaps on
 * when very close, and never lags more than maxDistance behind. It keeps its own z and stops
 * following once WinGame or LoseGame is active.
 */
using UnityEngine;

public class RubberBandCamera : MonoBehaviour
{
    public float SnapTime = 1.5f;
    public float maxDistance = 2f;
    public float snapThreshold = 0.0001f;

    private Transform player;

    // Start is called before the first frame update
    void Start()
    {
        GameObject p = GameObject.FindGameObjectWithTag("Player");
        player = p.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (EffectsManager.Instance.EffectActive(Effect.WinGame) || EffectsManager.Instance.EffectActive(Effect.LoseGame))
            return;


        float zCoord = transform.position.z;

        Vector2 newPos = transform.position;
        // Moves deltaTime/SnapTime of the gap each frame; at 60 fps and 1.5 s that is about 1.1%
        // per frame.
        newPos = Vector2.Lerp(newPos, player.position, Time.deltaTime / SnapTime);

        Vector2 displacement = newPos - (Vector2)player.position;

        // Below the threshold the camera lands exactly on the player, ending an endless shrinking
        // approach.
        if (displacement.sqrMagnitude < snapThreshold * snapThreshold)
        {
            newPos = player.position;
        }
        else if (displacement.sqrMagnitude > maxDistance * maxDistance)
        {
            // A gap over maxDistance is cut back along the same direction, so a large jump such as
            // a teleport leaves the camera exactly maxDistance behind, 2 units by default.
            newPos = (Vector2)player.position + displacement.normalized * maxDistance;
        }

        transform.position = new Vector3(newPos.x, newPos.y, zCoord);

    }
}
