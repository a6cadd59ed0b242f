/*
 * Pairs an effect with its remaining seconds; EffectsManager lowers the duration each frame.
 */
using UnityEngine;

public class RaiseEffectArgs
{
    public Effect Effect;
    public float duration;

    public RaiseEffectArgs(Effect effect, float duration)
    {
        this.Effect = effect;
        this.duration = duration;
    }
}
