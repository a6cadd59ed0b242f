/*
 * Rocks the camera about z while the Nausea effect is active, easing between +TiltAngle and
 * -TiltAngle every TiltTime seconds, and eases it back to level when the effect ends. Update
 * compares this frame's Nausea state with the last frame's. From that it either starts a swing,
 * starts the return, or flips direction at the end of a swing. DisableMovement and EnableMovement
 * events pause and resume the motion.
 */
using UnityEngine;

public class NauseaCamera : MonoBehaviour
{
    public float TiltAngle = 22.5f;
    public float TiltTime = 3f;

    /// <summary>
    /// Side the current swing heads for; it flips at every swing start, so successive nausea spells
    /// begin on alternating sides.
    /// </summary>
    bool left = false;
    float elapsedTiltTime = 0f;
    float startTilt;
    float endTilt;

    bool gamePaused = false;

    // Start is called before the first frame update
    void Start()
    {
        EventManager.AddListener("DisableMovement", PauseGame);
        EventManager.AddListener("EnableMovement", ResumeGame);
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener("DisableMovement", PauseGame);
        EventManager.RemoveListener("EnableMovement", ResumeGame);
    }

    private bool PauseGame(GameEventArgs args)
    {
        gamePaused = true;
        return false;
    }

    private bool ResumeGame(GameEventArgs args)
    {
        gamePaused = false;
        return false;
    }

    /// <summary>
    /// Edge detection: comparing doingTilt with this flag tells a start, an end or a continuing
    /// spell.
    /// </summary>
    private bool lastFrameNausea = false;
    // Update is called once per frame
    void Update()
    {
        // While paused, elapsed time stops too, so the swing resumes where it left off.
        if (gamePaused) return;

        elapsedTiltTime += Time.deltaTime;

        bool doingTilt = EffectsManager.Instance.EffectActive(Effect.Nausea);

        if (doingTilt && !lastFrameNausea)
        {
            // Starts from the current angle, which may be partway back from an earlier spell.
            startTilt = transform.rotation.eulerAngles.z;
            elapsedTiltTime = 0f;
            left = !left;
            if (left)
                endTilt = TiltAngle;
            else
                endTilt = -TiltAngle;
        }
        else if (!doingTilt && lastFrameNausea)
        {
            startTilt = transform.rotation.eulerAngles.z;
            elapsedTiltTime = 0f;
            endTilt = 0f;
        }
        else if (doingTilt && lastFrameNausea)
        {
            // Subtracting TiltTime instead of zeroing keeps the leftover, so swings hold a steady
            // period; 3.1 s elapsed with TiltTime 3 starts the next swing 0.1 s in.
            if (elapsedTiltTime > TiltTime)
            {
                // Later swings go from one extreme to the other, 2·TiltAngle wide, 45° by default.
                startTilt = endTilt;
                left = !left;
                if (left)
                    endTilt = TiltAngle;
                else
                    endTilt = -TiltAngle;

                elapsedTiltTime -= TiltTime;
            }
        }

        // Clamped because elapsed time keeps growing once nausea ends, and the angle should stay
        // at 0. LerpAngle takes the short way, since eulerAngles gives a left tilt as 337.5.
        float t = Mathf.Clamp01(elapsedTiltTime / TiltTime);
        float angle = Mathf.LerpAngle(startTilt, endTilt, t);
        transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0f, 0f, 1f));


        lastFrameNausea = doingTilt;
    }
}
