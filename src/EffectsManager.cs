/*
 * Keeps a list of timed effects, each with its seconds remaining, and counts them all down every
 * frame unless movement is disabled. Effects arrive through the "ApplyEffect" event and are
 * queried through the static Instance set in Start. An effect counts as active only while its
 * duration is above zero. Expired entries stay in the list and are reused when the effect is
 * applied again.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    List<RaiseEffectArgs> ActiveEffects = new List<RaiseEffectArgs>();

    /// <summary>
    /// Cleared by "DisableMovement", so durations freeze while movement is off. This applies to
    /// WinGame and LoseGame, which Enemy applies together with DisableMovement.
    /// </summary>
    bool enableUpdate = true;

    static EffectsManager _instance;
    public static EffectsManager Instance { get { return _instance; } }

    // Start is called before the first frame update
    void Start()
    {
        _instance = this;

        EventManager.AddListener("ApplyEffect", ApplyEffect);

        EventManager.AddListener("DisableMovement", DisableMovement);
        EventManager.AddListener("EnableMovement", EnableMovement);
    }

    void OnDestroy()
    {
        _instance = null;

        EventManager.RemoveListener("ApplyEffect", ApplyEffect);

        EventManager.RemoveListener("DisableMovement", DisableMovement);
        EventManager.RemoveListener("EnableMovement", EnableMovement);
    }

    bool DisableMovement(GameEventArgs args)
    {
        enableUpdate = false;
        return false;
    }

    bool EnableMovement(GameEventArgs args)
    {
        enableUpdate = true;
        return false;
    }

    RaiseEffectArgs FindEffect(Effect effect)
    {
        foreach (RaiseEffectArgs rea in ActiveEffects)
        {
            if (rea.Effect == effect)
            {
                return rea;
            }
        }

        return null;
    }

    bool ApplyEffect(GameEventArgs args)
    {
        // Data of any other type returns true, which stops the event here.
        if (typeof(RaiseEffectArgs) != args.Data.GetType())
            return true;

        RaiseEffectArgs effect = (RaiseEffectArgs)args.Data;

        RaiseEffectArgs currentEffect = FindEffect(effect.Effect);

        if (currentEffect == null)
        {
            currentEffect = new RaiseEffectArgs(effect.Effect, effect.duration);
            ActiveEffects.Add(currentEffect);
        }

        // Applying an effect again replaces its remaining time instead of adding to it. Example:
        // an effect with 3 s left, applied with 10, ends up with 10.
        currentEffect.duration = effect.duration;

        return false;
    }

    /// <summary>
    /// Zeroing the duration ends the effect but keeps its entry.
    /// </summary>
    public void DisableEffect(Effect effect)
    {
        if (!EffectActive(effect))
            return;

        RaiseEffectArgs currentEffect = FindEffect(effect);
        currentEffect.duration = 0;
    }

    public bool EffectActive(Effect effect)
    {
        RaiseEffectArgs currentEffect = FindEffect(effect);

        if (currentEffect == null)
        {
            return false;
        }

        return (currentEffect.duration > 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (!enableUpdate)
            return;

        foreach (RaiseEffectArgs rea in ActiveEffects)
        {
            rea.duration -= Time.deltaTime;
        }
    }
}
