/*
 * Checks the ghost's sight, chasing, wandering, music and the potions that act on it. Each fact
 * starts with the local NewGame, which puts the player at Out and parks the ghost at the given
 * point through Play.PlaceGhost, whose long waitTime keeps it there until it sees the player or is
 * lured. Facts then change public ghost fields, drink potions or raise effects, and read back
 * targetPosition, position, alpha and printed sounds.
 */
using UnityEngine;
using Xunit;

public class GhostTests
{
    static Transform Player => Play.Tagged("Player").transform;
    /// <summary>
    /// The point where the player stands in every fact, outside the loop.
    /// </summary>
    static readonly Vector3 Out = new Vector3(40.5f, 40.5f);

    /// <summary>A fresh game with the player out of the loop at Out and the ghost standing at ghostAt.</summary>
    static Enemy NewGame(Vector3 ghostAt)
    {
        Play.NewGame();
        Player.position = Out;
        return Play.PlaceGhost(ghostAt);
    }

    static float Alpha(GameObject go) => go.GetComponent<SpriteRenderer>().color.a;

    [Fact]
    public void TheGhostWandersAndScreams()
    {
        var ghost = NewGame(new Vector3(-50f, -50f));
        // A short wait and scream delay make it wander and scream within six seconds; afterwards
        // screamDelay has been reset to a value between 10 and 50.
        ghost.waitTime = 0.5f;
        ghost.screamDelay = 0.05f;
        Assert.Contains("sound: Scream", Play.Run("wait 6"));
        Assert.True((ghost.transform.position - new Vector3(-50f, -50f)).magnitude > 1f);
        Assert.InRange(ghost.screamDelay, 10f, 50f);
    }

    [Fact]
    public void TheGhostChasesThePlayerItSeesWithinTenAndATreeHidesThem()
    {
        var ghost = NewGame(Out + new Vector3(12f, 0f));
        Play.Run("wait 0.05");
        // At 12 units the player is not seen, so the target stays where the ghost stands; at 6
        // units the target becomes the player's position.
        Assert.Equal(Out + new Vector3(12f, 0f), ghost.targetPosition);
        Play.PlaceGhost(Out + new Vector3(6f, 0f));
        Play.Run("wait 0.05");
        Assert.Equal(Out, ghost.targetPosition);

        var tree = GameObject.FindGameObjectWithTag("Tree");
        // A tree halfway between, at 3 units, blocks sight at the same 6 units.
        tree.transform.position = Out + new Vector3(3f, 0f);
        Play.PlaceGhost(Out + new Vector3(6f, 0f));
        Play.Run("wait 0.05");
        Assert.Equal(Out + new Vector3(6f, 0f), ghost.targetPosition);
    }

    [Fact]
    public void TheGhostKeepsOutOfTheLoopAndMovesTwiceAsFastAtNight()
    {
        var ghost = NewGame(new Vector3(6f, 0f));
        Player.position = Vector3.zero;
        ghost.targetPosition = Vector3.zero;
        Play.Run("wait 8");
        // Sent to the origin, the ghost stops about 2.5 units out and the player does not lose.
        Assert.InRange(ghost.transform.position.magnitude, 2.4f, 2.6f);
        Assert.Null(GameObject.Find("Canvas/LoseScreen"));

        Play.PlaceGhost(new Vector3(-60f, 60f));
        ghost.targetPosition = new Vector3(-40f, 60f);
        // Aimed 20 units right, the ghost covers 1 unit in a second by day, from −60 to −59, and 2
        // units in the next second under NightTime, reaching −57.
        Play.Run("wait 1");
        Assert.Equal(-59f, ghost.transform.position.x, 2);
        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.NightTime, 100f));
        Play.Run("wait 1");
        Assert.Equal(-57f, ghost.transform.position.x, 2);
    }

    [Fact]
    public void GhostMusicPlaysWhenTheGhostIsNearAndDayOrNightWhenFar()
    {
        NewGame(Out + new Vector3(6f, 6f));
        // About 8.5 units away the Ghost music plays; far away the Day music plays, or Night and
        // GhostNight once NightTime is active; Delusion brings GhostNight back while the ghost is
        // far.
        Assert.Contains("sound: Ghost", Play.Run("wait 0.05"));
        Play.PlaceGhost(new Vector3(-60f, -60f));
        Assert.Contains("sound: Day", Play.Run("wait 0.05"));
        Play.Raise("ApplyEffect", new RaiseEffectArgs(Effect.NightTime, 100f));
        Play.PlaceGhost(Out + new Vector3(0f, 9f));
        Assert.Contains("sound: GhostNight", Play.Run("wait 0.05"));
        Play.PlaceGhost(new Vector3(-60f, -60f));
        Assert.Contains("sound: Night", Play.Run("wait 0.05"));
        Assert.Contains("sound: GhostNight", Play.Drink("Delusion Potion") + Play.Run("wait 0.05"));
    }

    [Fact]
    public void LureDrawsTheGhostFreezeStopsItAndInvisibilityHidesThePlayer()
    {
        var ghost = NewGame(new Vector3(-60f, -60f));
        // Lure sets the target to the player's position and ends within 0.05 s.
        Play.Drink("Lure Potion");
        Play.Run("wait 0.05");
        Assert.Equal(Out, ghost.targetPosition);
        Assert.False(Play.Active(Effect.Lure));

        // Freeze adds a FreezeLoop under the player and holds a ghost 2 units away in place for a
        // second even with the player as its target.
        Play.Drink("Freeze Potion");
        Play.Run("wait 0.05");
        Assert.NotNull(GameObject.Find("Player/FreezeLoop"));
        Play.PlaceGhost(Out + new Vector3(2f, 0f));
        ghost.targetPosition = Out;
        Play.Run("wait 1");
        Assert.Equal(Out + new Vector3(2f, 0f), ghost.transform.position);
        // Freeze is switched off so that Invisibility alone stops the ghost seeing the player at 6
        // units.
        EffectsManager.Instance.DisableEffect(Effect.Freeze);

        Play.Drink("Invisibility Potion");
        Play.PlaceGhost(Out + new Vector3(6f, 0f));
        Play.Run("wait 0.05");
        Assert.Equal(Out + new Vector3(6f, 0f), ghost.targetPosition);
    }

    [Fact]
    public void CaughtByTheGhostThePlayerStopsFadesAndLoses()
    {
        NewGame(Out + new Vector3(0.3f, 0f));
        // A ghost 0.3 units away catches the player: D no longer moves them, they are half faded
        // after a second, and the lose screen follows a second later.
        Play.Run("wait 0.05", "hold D 1");
        Assert.Equal(Out.x, Player.position.x, 2);
        Assert.InRange(Alpha(Player.gameObject), 0.4f, 0.6f);
        Assert.Null(GameObject.Find("Canvas/LoseScreen"));
        Play.Run("wait 1");
        Assert.Equal("The ghost caught you.", GameObject.Find("Canvas/LoseScreen/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void BanishmentStopsThePlayerMovesTheCameraToTheGhostFadesItAndWins()
    {
        var ghost = NewGame(new Vector3(-60f, 60f));
        // Banishment stops the player, puts the camera over the ghost at z −10, fades the ghost
        // and shows the win screen after about 2 seconds.
        Play.Drink("Banishment Potion");
        Play.Run("hold D 1");
        Assert.Equal(Out.x, Player.position.x, 2);
        Assert.Equal(new Vector3(-60f, 60f, -10f), Camera.main.transform.position);
        Assert.InRange(Alpha(ghost.gameObject), 0.4f, 0.6f);
        Assert.Null(GameObject.Find("Canvas/WinScreen"));
        Play.Run("wait 1.1");
        Assert.NotNull(GameObject.Find("Canvas/WinScreen"));
    }
}
