/*
 * Asset holding a named list of frames and the name of the animation to switch to when it ends;
 * "N/A" means it loops in place.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Animation", menuName = "Sprite Animation", order = 1)]
public class SpriteAnimation : ScriptableObject
{
    [SerializeField] public string Name;
    [SerializeField] public string NextAnimation = "N/A";
    [SerializeField] public List<AnimationFrame> AnimationFrames = new List<AnimationFrame>();
}
