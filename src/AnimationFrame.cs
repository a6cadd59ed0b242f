/*
 * Serializable frame pairing a display length with its sprite.
 */
using UnityEngine;

[System.Serializable]
public struct AnimationFrame
{
    [SerializeField]
    public float Length;
    [SerializeField]
    public Sprite FrameImage;
}
