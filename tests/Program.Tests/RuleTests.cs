/*
 * Checks the rules that EventManager, EffectsManager and the SpaceIt extension keep.
 */
using System.Collections.Generic;
using Xunit;

public class RuleTests
{
    [Fact]
    public void EventManagerStopsAtTrueRunsATwiceAddedHandlerOnceAndRemoves()
    {
        var calls = new List<string>();
        // The first handler returns the event's data, so raising true stops the dispatch before
        // the second handler.
        EventManager.GameEvent first = args => { calls.Add("first"); return (bool)args.Data; };
        EventManager.GameEvent second = args => { calls.Add("second"); return false; };
        EventManager.AddListener("RuleTest", first);
        // Adding the same handler twice still runs it once.
        EventManager.AddListener("RuleTest", first);
        EventManager.AddListener("RuleTest", second);

        EventManager.RaiseEvent("RuleTest", new GameEventArgs(false));
        Assert.Equal(new[] { "first", "second" }, calls);

        calls.Clear();
        EventManager.RaiseEvent("RuleTest", new GameEventArgs(true));
        Assert.Equal(new[] { "first" }, calls);

        calls.Clear();
        EventManager.RemoveListener("RuleTest", first);
        // Removing a handler a second time does nothing harmful.
        EventManager.RemoveListener("RuleTest", first);
        EventManager.RaiseEvent("RuleTest", new GameEventArgs(true));
        Assert.Equal(new[] { "second" }, calls);
        // EventManager is static, so the fact removes its handlers to leave nothing behind for
        // other facts.
        EventManager.RemoveListener("RuleTest", second);
    }

    [Fact]
    public void EffectsLastTheirDurationReapplyReplacesAndPausedMovementFreezesTheCountdown()
    {
        Play.NewGame();
        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.Haste, 1f));
        Play.Run("wait 0.9");
        Assert.True(Play.Active(Effect.Haste));
        Play.Run("wait 0.2");
        Assert.False(Play.Active(Effect.Haste));

        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.Slow, 1f));
        Play.Run("wait 0.5");
        // Reapplying replaces the time left: 0.2 s set after 0.5 s ends by 0.8 s rather than at 1
        // s.
        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.Slow, 0.2f));
        Play.Run("wait 0.3");
        Assert.False(Play.Active(Effect.Slow));

        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.Nausea, 0.5f));
        // While movement is disabled the 0.5 s countdown stops, so Nausea outlasts a 1 second
        // wait.
        Play.Raise("DisableMovement");
        Play.Run("wait 1");
        Assert.True(Play.Active(Effect.Nausea));
        Play.Raise("EnableMovement");
        Play.Run("wait 0.6");
        Assert.False(Play.Active(Effect.Nausea));

        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.Delusion, 5f));
        // DisableEffect ends an effect before its duration runs out.
        EffectsManager.Instance.DisableEffect(Effect.Delusion);
        Assert.False(Play.Active(Effect.Delusion));
    }

    [Fact]
    public void SpaceItPutsASpaceBeforeEachCapitalAfterTheFirst()
    {
        Assert.Equal("Night Time", "NightTime".SpaceIt());
        Assert.Equal("Create Peculiar Salve", "CreatePeculiarSalve".SpaceIt());
        Assert.Equal("Haste", "Haste".SpaceIt());
        // An empty string stays empty.
        Assert.Equal("", "".SpaceIt());
    }
}
