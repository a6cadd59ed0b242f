/*
 * Exercises single components directly rather than through full play: the SoundManager's source
 * pool, sound queue and music crossfade, the sprite animation controller, LoopModulate's colour
 * blend, the six by six inventory grids, the custom input module, SettingsManager's key presets
 * and the TextMeshPro sample helper. Facts call component methods or raise events through Play,
 * then read volumes, sprite names, colours, layout lines and printed sounds one frame or a set
 * time later.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartTests
{
    static SoundManager Sound => SoundManager.Instance;
    /// <summary>
    /// The number of AudioSource components on the manager, which is its pool of sources.
    /// </summary>
    static int Sources => Sound.GetComponents<AudioSource>().Length;

    [Fact]
    public void SoundManagerPlaysKnownNamesGrowsItsPoolAndPlaysQueuedSoundsOneAFrame()
    {
        Play.NewGame();
        // The kept manager may still hold the pause that ended the last game.
        Play.Raise("EnableMovement");
        // An unknown name prints nothing.
        Assert.Equal("", Play.Capture(() => Sound.PlaySound("Nothing")));
        int sources = Sources;
        // Playing two more sounds than there are sources makes the pool add sources.
        Play.Capture(() => { for (int i = 0; i < sources + 2; i++) Sound.PlaySound("Craft"); });
        Assert.True(Sources > sources);

        foreach (string name in new[] { "Craft", "Drink", "Craft" }) Play.Raise("QueueSound", name);
        // Queued sounds play one per frame: Craft, then Drink, then nothing on the third frame.
        Assert.Equal("sound: Craft\n", Play.Run("wait 0"));
        Assert.Equal("sound: Drink\n", Play.Run("wait 0"));
        Assert.Equal("", Play.Run("wait 0"));
        Play.Raise("DisableMovement");
        // While movement is disabled a queued sound waits, and it plays on the first frame after
        // EnableMovement.
        Play.Raise("QueueSound", "Hiccup");
        Assert.Equal("", Play.Run("wait 0.1"));
        Play.Raise("EnableMovement");
        Assert.Equal("sound: Hiccup\n", Play.Run("wait 0"));
    }

    [Fact]
    public void SoundManagerCrossfadesMusicRepeatsOrEndsATrackAndPicksASongAfterSilence()
    {
        Play.Run("wait 3");
        Play.Menu();
        // An unknown track returns false; a known one returns true and crossfades over the given 2
        // seconds.
        Assert.False(Sound.PlayMusic("Nothing", true, 1f));
        Assert.True(Sound.PlayMusic("Ghost", true, 2f));
        var playing = Sound.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip.name is "Title" or "Ghost").ToArray();
        Play.Run("wait 1");
        // One second into the 2 s fade both tracks stand at 0.375, half of the 0.75 music volume.
        Assert.Equal(0.375f, playing.Single(s => s.clip.name == "Ghost").volume, 3);
        Assert.Equal(0.375f, playing.Single(s => s.clip.name == "Title").volume, 3);
        Play.Run("wait 1.1");
        // Once the fade ends the old source stops and the new track is at full volume.
        Assert.False(playing.Single(s => s.clip.name == "Title").isPlaying);
        Assert.Equal(0.75f, playing.Single(s => s.clip.name == "Ghost").volume, 2);

        int finished = 0;
        SoundManager.MusicFinished count = () => finished++;
        SoundManager.OnMusicFinished += count;
        Sound.LoopMusic = true;
        Sound.PlayMusic("Ghost");
        // With LoopMusic on, Ghost restarts and prints within 46 s; with it off, OnMusicFinished
        // fires exactly once across both waits.
        Assert.Contains("sound: Ghost", Play.Run("wait 46"));
        Sound.LoopMusic = false;
        Play.Run("wait 46");
        SoundManager.OnMusicFinished -= count;
        Assert.Equal(1, finished);
        // After a minute of silence a song is picked and printed.
        Assert.Matches("sound: (Title|Day|Night|Ghost|GhostNight)", Play.Run("wait 60"));
    }

    [Fact]
    public void GhostAnimationAdvancesByFrameLengthsLoopsHandsOnStopsAndKills()
    {
        Play.NewGame();
        var animator = Play.Tagged("Enemy").GetComponent<SpriteAnimationController>();
        var sprite = animator.GetComponent<SpriteRenderer>();
        animator.SetAnimation("STOP");
        animator.SetAnimation("Float");
        // One frame per sample: every tenth sample shows the next image, and the fifth one wraps
        // back to Ghost 0.
        string[] shown = Enumerable.Range(0, 41).Select(_ => { Play.Run("wait 0"); return sprite.sprite.name; }).ToArray();
        Assert.Equal(new[] { "Ghost 0", "Ghost 1", "Ghost 2", "Ghost 3", "Ghost 0" }, shown.Where((s, i) => i % 10 == 0));

        var blink = ScriptableObject.CreateInstance<SpriteAnimation>();
        blink.Name = "Blink";
        blink.NextAnimation = "Float";
        // A length of 150 lasts past 0.1 s and ends before 0.2 s, after which Float starts from
        // its first image.
        blink.AnimationFrames.Add(new AnimationFrame { Length = 150f, FrameImage = sprite.sprite });
        animator.Animations.Add(blink);
        animator.SetAnimation("Blink");
        Play.Run("wait 0.1");
        Assert.Equal("Blink", animator.CurrentAnimation());
        Play.Run("wait 0.1");
        Assert.Equal("Float", animator.CurrentAnimation());
        Assert.Equal("Ghost 0", sprite.sprite.name);
        // An animation whose next animation is itself keeps running and prints nothing.
        blink.NextAnimation = "Blink";
        animator.SetAnimation("Blink");
        Assert.Equal("", Play.Run("wait 0.5"));
        Assert.Equal("Blink", animator.CurrentAnimation());

        // An unknown name logs the failure and clears the sprite.
        Assert.Contains("Failed to find animation: Dance", Play.Capture(() => animator.SetAnimation("Dance")));
        Assert.Null(sprite.sprite);
        animator.SetAnimation("Float");
        // STOP prints nothing, clears the sprite and reports N/A.
        Assert.Equal("", Play.Capture(() => animator.SetAnimation("STOP")));
        Assert.Null(sprite.sprite);
        Assert.Equal("N/A", animator.CurrentAnimation());
        // KILL_ME removes the ghost within one frame.
        animator.SetAnimation("KILL_ME");
        Play.Run("wait 0");
        Assert.Null(Play.Tagged("Enemy"));
    }

    /// <summary>
    /// Over half a second each colour channel moves a third of the gap between the first two colour
    /// points.
    /// </summary>
    static void AssertBlends(LoopModulate modulate, System.Func<Color> colour)
    {
        Color from = modulate.ColorCycles[0].Color, to = modulate.ColorCycles[1].Color, before = colour();
        Play.Run("wait 0.5");
        Color after = colour();
        Assert.Equal((to.r - from.r) / 3f, after.r - before.r, 3);
        Assert.Equal((to.g - from.g) / 3f, after.g - before.g, 3);
        Assert.Equal((to.b - from.b) / 3f, after.b - before.b, 3);
    }

    [Fact]
    public void LoopModulateBlendsTowardTheNextPointOnAnImageOrASprite()
    {
        Play.Menu();
        var title = GameObject.Find("Canvas/Title").GetComponent<Image>();
        AssertBlends(title.GetComponent<LoopModulate>(), () => title.color);
        Play.NewGame();
        var loop = Play.Tagged("Loop").GetComponent<SpriteRenderer>();
        AssertBlends(loop.GetComponent<LoopModulate>(), () => loop.color);
    }

    [Fact]
    public void EachInventoryGridLaysOutItsSlotsSixBySixInsideItsRectangle()
    {
        Play.NewGame();
        while (InventoryManager.InventoryItems.Count < 36) InventoryManager.InventoryItems.Add(InventoryManager.PotionItems[0]);
        string look = Play.Run("press I", "look");
        // Each slot is 88.33 square and the step is 98.33, so Slot35 sits at 10 + 5 × 98.33 =
        // 501.67, and crafting's Slot7 (row 1, column 1) sits at 108.33.
        Assert.Contains("Canvas/InventoryPanel/Interior/Slot0 sprite Blue Flower rect (10.00, -10.00) size (88.33, 88.33)", look);
        Assert.Contains("Canvas/InventoryPanel/Interior/Slot35 sprite Haste Potion rect (501.67, -501.67) size (88.33, 88.33)", look);
        look = Play.Run("press I", "press C", "look");
        Assert.Contains("Canvas/CraftingPanel/Inventory/Slot7 sprite Haste Potion rect (108.33, -108.33) size (88.33, 88.33)", look);
    }

    [Fact]
    public void InputModuleGivesWhatThePointerIsOverAndNullBeforeItHasData()
    {
        Play.NewGame();
        var module = GameObject.Find("EventSystem").GetComponent<CustomStandaloneInputModule>();
        // Both methods return null before the pointer has any data.
        Assert.Null(module.GetHovered());
        Assert.Null(module.GetAllHovered());
        Play.Run("press I", "hover Canvas/InventoryPanel/Close");
        Assert.Equal(GameObject.Find("Canvas/InventoryPanel/Close"), module.GetHovered());
        // The list runs from the object under the pointer up through its parents.
        Assert.Equal(new[] { "Close", "InventoryPanel", "Canvas" }, module.GetAllHovered().Select(go => go.name));
    }

    [Fact]
    public void SettingsStartQwertyAtThreeQuartersAndSwitchPresets()
    {
        // Relies on other facts leaving both volumes at 0.75.
        Assert.Equal(0.75f, SettingsManager.MusicVolume);
        Assert.Equal(0.75f, SettingsManager.SoundVolume);
        Assert.Equal(KeySets.Qwerty, SettingsManager.Keyset);
        SettingsManager.SetAzertyKeys();
        Assert.Equal(KeySets.Azerty, SettingsManager.Keyset);
        // Azerty puts left, right, up and down on Q, D, Z and S.
        Assert.Equal(new[] { KeyCode.Q, KeyCode.D, KeyCode.Z, KeyCode.S }, new[] { SettingsManager.CurrentKeyset.Left, SettingsManager.CurrentKeyset.Right, SettingsManager.CurrentKeyset.Up, SettingsManager.CurrentKeyset.Down });
        SettingsManager.SetQwertyKeys();
        Assert.Equal(KeySets.Qwerty, SettingsManager.Keyset);
        Assert.Equal(new[] { KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S }, new[] { SettingsManager.CurrentKeyset.Left, SettingsManager.CurrentKeyset.Right, SettingsManager.CurrentKeyset.Up, SettingsManager.CurrentKeyset.Down });
    }

    [Fact]
    public void ExampleDoesTextMeshProsPartForTheSamples()
    {
        Assert.Equal("Selected values:\n2 - 3", Example.Run(new[] { "dropdown", "2", "3" }));
        Assert.Equal("Error: Please make a selection", Example.Run(new[] { "dropdown", "2", "-1" }));
        Assert.Equal("123", Example.Run(new[] { "digits", "12a3" }));
        Assert.Equal("(555) 123-4567", Example.Run(new[] { "phone", "555x1234567" }));
    }
}
