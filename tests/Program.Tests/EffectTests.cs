/*
 * Each test starts a new game, drinks potions by name through Play, moves time on with Play.Run
 * commands, and then checks the result. The checks cover the player's position, the main camera's
 * size and rotation, objects found by name or tag, and the state kept in EffectsManager and
 * InventoryManager. Several effects are switched off directly through
 * EffectsManager.Instance.DisableEffect, so a test can check what the other effects still active
 * do.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    static Transform Player => Play.Tagged("Player").transform;
    static Camera Camera => Camera.main;

    /// <summary>A fresh game with the ghost standing at a far corner.</summary>
    static Enemy NewGame()
    {
        Play.NewGame();
        return Play.PlaceGhost(new Vector3(90f, 90f));
    }

    /// <summary>
    /// Gives the change in the player's x after holding the key for one second, so a move to the
    /// right is positive and standing still gives 0.
    /// </summary>
    static float Walked(string key)
    {
        float x = Player.position.x;
        Play.Run($"hold {key} 1");
        return Player.position.x - x;
    }

    [Fact]
    public void MovementPotionsChangeSpeedReverseTheKeysOrStopThePlayer()
    {
        NewGame();
        Play.Drink("Haste Potion");
        Assert.Equal(4f, Walked("D"), 2);
        Play.Drink("Slow Potion");
        Assert.Equal(2f, Walked("D"), 2);
        EffectsManager.Instance.DisableEffect(Effect.Haste);
        Assert.Equal(1f, Walked("D"), 2);
        Play.Drink("Reverse Potion");
        // With Reverse active, A is expected to move the player right by the same 1 that D moved
        // before.
        Assert.Equal(1f, Walked("A"), 2);
        Play.Drink("Paralysis Potion");
        Assert.Equal(0f, Walked("D"), 2);
    }

    [Fact]
    public void VisionPotionsSetTheCameraSizeBlindnessShowsItsPanelAndInversionFlipsTheSize()
    {
        NewGame();
        // Each short wait gives the camera a frame to pick up the new size before it is read.
        Play.Drink("Vision Increase Potion");
        Play.Run("wait 0.1");
        Assert.Equal(7f, Camera.orthographicSize);
        Play.Drink("Vision Decrease Potion");
        Play.Run("wait 0.1");
        // Decrease drunk on top of Increase is expected to give 3, and Inversion then negates it
        // to -3; switching both off leaves Increase's 7.
        Assert.Equal(3f, Camera.orthographicSize);
        Play.Drink("Inversion Potion");
        Play.Run("wait 0.1");
        Assert.Equal(-3f, Camera.orthographicSize);
        EffectsManager.Instance.DisableEffect(Effect.Inversion);
        EffectsManager.Instance.DisableEffect(Effect.VisionDecrease);
        Play.Run("wait 0.1");
        Assert.Equal(7f, Camera.orthographicSize);

        // GameObject.Find skips inactive objects, so a panel that exists but is inactive also
        // counts as absent here.
        Assert.Null(GameObject.Find("Canvas/BlindnessPanel"));
        Play.Drink("Blindness Potion");
        Play.Run("wait 0.1");
        Assert.NotNull(GameObject.Find("Canvas/BlindnessPanel"));
    }

    [Fact]
    public void HiccupsPlayNowAndThenAndTeleportLandsClearOfTheTrees()
    {
        NewGame();
        Play.Drink("Hiccups Potion");
        // Run's output is searched for the sound line, so the hiccup must play at least once
        // within 15 seconds.
        Assert.Contains("sound: Hiccup", Play.Run("wait 15"));

        Play.Drink("Teleport Potion");
        Play.Run("wait 0.1");
        // The teleport must move the player more than 3 units from the origin, at least 1.5 from
        // every Tree, and end its own effect.
        Assert.True(Player.position.magnitude > 3f);
        Assert.All(GameObject.FindGameObjectsWithTag("Tree"), tree => Assert.True((tree.transform.position - Player.position).magnitude >= 1.5f));
        Assert.False(Play.Active(Effect.Teleport));
    }

    [Fact]
    public void NauseaSwaysTheCameraAndEasesItBack()
    {
        NewGame();
        Play.Run("wait 5");
        Play.Drink("Nausea Potion");
        // Each "wait 0" call is one sample, 360 in all. LerpAngle(0, z, 1) maps an angle in 0..360
        // onto -180..180, so for example 337.5 becomes -22.5, and the sway's two sides can then be
        // compared.
        float[] angles = Enumerable.Range(0, 6 * 60).Select(_ => { Play.Run("wait 0"); return Mathf.LerpAngle(0f, Camera.transform.rotation.eulerAngles.z, 1f); }).ToArray();
        Assert.Equal(22.5f, angles.Max(), 0);
        Assert.Equal(-22.5f, angles.Min(), 0);
        // No step between two samples may exceed half a degree, so the sway is expected to be
        // smooth, not to jump.
        Assert.All(angles.Zip(angles.Skip(1)), pair => Assert.InRange(pair.Second - pair.First, -0.5f, 0.5f));
        EffectsManager.Instance.DisableEffect(Effect.Nausea);
        Play.Run("wait 1.5");
        // After Nausea ends, the camera must be back within 12 degrees after 1.5 seconds and at
        // exactly 0 after 2 more.
        Assert.InRange(Mathf.LerpAngle(0f, Camera.transform.rotation.eulerAngles.z, 1f), -12f, 12f);
        Play.Run("wait 2");
        Assert.Equal(0f, Camera.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void CompassPointsToTheLoopAndDetectUndeadToTheGhost()
    {
        var ghost = NewGame();
        Player.position = new Vector3(10f, 0f);
        Play.Drink("Compass Potion");
        Play.Drink("Detect Undead Potion");
        // The ghost sits straight above the player and is expected at 0 degrees, so here 0 means
        // the arrow points up, not along +x.
        Play.PlaceGhost(new Vector3(10f, 30f));
        Play.Run("wait 0.1");
        var loopArrow = GameObject.Find("Compass Compass/Arrow").transform;
        var ghostArrow = GameObject.Find("DetectUndead Compass/Arrow").transform;
        Assert.True(loopArrow.GetComponent<SpriteRenderer>().enabled);
        // The arrow is expected to sit on the player, not out at its target.
        Assert.Equal(new Vector3(10f, 0f), loopArrow.position);
        Assert.Equal(90f, loopArrow.rotation.eulerAngles.z, 1);
        Assert.Equal(0f, ghostArrow.rotation.eulerAngles.z, 1);
        EffectsManager.Instance.DisableEffect(Effect.Compass);
        Play.Run("wait 0.1");
        Assert.False(loopArrow.GetComponent<SpriteRenderer>().enabled);
        // Setting this animation on the ghost is expected to hide its arrow.
        ghost.GetComponent<SpriteAnimationController>().SetAnimation("KILL_ME");
        Play.Run("wait 0.1");
        Assert.False(ghostArrow.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void SenseIngredientRevealsOneUndiscoveredEffectOfTheNextPickupThenEnds()
    {
        NewGame();
        // Compass is marked as known ahead of time, so that the revealed effect must be one of the
        // flower's others.
        InventoryManager.DiscoveredEffects.Add(Effect.Compass);
        Play.Drink("Sense Ingredient Potion");
        var pickup = Object.FindObjectsOfType<Pickup>().First(p => p.GivenItem.Name == "Blue Flower");
        Player.position = pickup.transform.position;
        // Space is pressed while standing on the pickup; only CreateCrystal may be revealed, not
        // Reverse, and the effect must then end.
        Play.Run("wait 0.1", "press Space");
        Assert.Contains(Effect.CreateCrystal, InventoryManager.DiscoveredEffects);
        Assert.DoesNotContain(Effect.Reverse, InventoryManager.DiscoveredEffects);
        Assert.False(Play.Active(Effect.SenseIngredient));
    }
}
