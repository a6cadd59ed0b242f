/*
 * Plays SpriteAnimation assets on a SpriteRenderer, advancing frames by their millisecond lengths
 * and then either looping or handing over to the asset's NextAnimation. SetAnimation picks an
 * animation by name and also handles the special names KILL_ME and STOP.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationController : MonoBehaviour
{
    [SerializeField] public List<SpriteAnimation> Animations;
    public string DefaultAnimation;
    public SpriteAnimation currentAnimation;
    private float frameElapsedTime;
    private int frameNum;
    [SerializeField] private SpriteRenderer spriteRenderer;

    private void Start()
    {
        // Disables the controller when no renderer is found, because Update and SetAnimation write
        // to it.
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (spriteRenderer == null)
        {
            Debug.LogError("No Sprite Renderer Found!");
            enabled = false;
            return;
        }
        // An empty DefaultAnimation leaves nothing playing until SetAnimation is called.
        if (DefaultAnimation == null || DefaultAnimation == "") return;
        SetAnimation(DefaultAnimation);
    }

    // Update is called once per frame
    void Update()
    {
        if (currentAnimation == null) return;

        // track time passed for animation since last frame
        frameElapsedTime += Time.deltaTime * 1000;
        
        // Leftover time carries over. For example, a 100 ms frame at 20 ms per Update advances on
        // the sixth Update (120 ms) and keeps 20 ms for the next frame. Only one frame advances
        // per Update.
        if (frameElapsedTime > currentAnimation.AnimationFrames[frameNum].Length)
        {
            frameElapsedTime -= currentAnimation.AnimationFrames[frameNum].Length;
            frameNum++;
            // Passing the last frame hands over to NextAnimation unless it is "N/A" or the animation
            // itself, in which case the modulo wraps back to frame 0.
            if (frameNum == currentAnimation.AnimationFrames.Count && currentAnimation.NextAnimation != "N/A" && currentAnimation.NextAnimation != currentAnimation.Name)
            {
                // End of animation - change to next animation
                SetAnimation(currentAnimation.NextAnimation);
            }
            else
            {
                frameNum %= currentAnimation.AnimationFrames.Count;
            }
            // SetAnimation can leave no animation (after STOP, an unknown name or KILL_ME), so the
            // sprite is cleared instead.
            if (currentAnimation != null)
            {
                spriteRenderer.sprite = currentAnimation.AnimationFrames[frameNum].FrameImage;
            }
            else
            {
                spriteRenderer.sprite = null;
            }
        }
    }

    public string CurrentAnimation()
    {
        if (currentAnimation == null)
            return "N/A";
        return currentAnimation.Name;
    }

    public void SetAnimation(string animName)
    {
        // KILL_ME destroys the whole GameObject and clears the animation so that Update stops.
        if (animName == "KILL_ME")
        {
            Destroy(this.gameObject);
            currentAnimation = null;
            return;
        }
        // Asking for the animation already playing does nothing, so it does not restart.
        if ((currentAnimation != null && currentAnimation.Name == animName) || spriteRenderer == null) return;
        SpriteAnimation anim = null;
        foreach (var a in Animations) {
            if (a != null && a.Name == animName) {
                anim = a;
                break;
            }
        }
        // An unknown name clears the sprite and stops animating; STOP does the same without
        // logging.
        if (anim == null) {
            if (animName != "STOP") {
                Debug.Log($"Failed to find animation: {animName}");
            }
            spriteRenderer.sprite = null;
            currentAnimation = null;
            return;
        }

        currentAnimation = anim;
        frameElapsedTime = 0.0f;
        frameNum = 0;
        spriteRenderer.sprite = currentAnimation.AnimationFrames[frameNum].FrameImage;
    }
}
