/*
 * Drives the game end to end through Play's typed commands and checks what they print and what the
 * scene holds afterward, with one scenario per fact: menu and sliders, level building and music,
 * walking and the camera, the day and night cycle, gathering, crafting, the inventory, the
 * tutorial and the end screen. Facts start from Play.Menu or Play.NewGame because managers such as
 * InventoryManager and SettingsManager are static and keep their state across facts. Most facts
 * then park the ghost far away with Play.PlaceGhost so it stays out of the way. The small helpers
 * below read UI text, whether an object is shown, and inventory names, all by hierarchy path.
 */
using System.Diagnostics;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Returns null when nothing exists at the path or no TextMeshProUGUI sits under it, so callers
    /// can drop missing rows with a null check.
    /// </summary>
    static string Text(string path) => GameObject.Find(path)?.GetComponentInChildren<TextMeshProUGUI>()?.text;
    /// <summary>
    /// GameObject.Find only returns active objects, so this answers whether the element is
    /// currently shown.
    /// </summary>
    static bool Shown(string path) => GameObject.Find(path) != null;
    static Transform Player => Play.Tagged("Player").transform;
    /// <summary>
    /// Takes the first item with this name from the ingredient list, the potion list and every
    /// pickup in the scene; First throws when none matches, which fails the fact.
    /// </summary>
    static Item Item(string name) => InventoryManager.PossibleItems.Concat(InventoryManager.PotionItems).Concat(Object.FindObjectsOfType<Pickup>().Select(p => p.GivenItem)).First(i => i.Name == name);
    /// <summary>
    /// Names are kept in inventory order, so the assertions check order as well as contents.
    /// </summary>
    static string[] Inventory => InventoryManager.InventoryItems.Select(i => i.Name).ToArray();

    [Fact]
    public void MenuPlaysTheTitleSetsVolumesFromTheSlidersAndExitEnds()
    {
        // Runs the built program as its own process, which shows that a real start plays the title
        // music and that clicking Exit ends it; the look typed after Exit prints no camera line.
        var start = Process.Start(new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true });
        start.StandardInput.WriteLine("click Canvas/Exit");
        start.StandardInput.WriteLine("look");
        string printed = start.StandardOutput.ReadToEnd();
        // Waits up to 30 seconds, so a process that is still running after Exit fails here.
        Assert.True(start.WaitForExit(30000));
        Assert.Contains("sound: Title", printed);
        Assert.DoesNotContain("camera", printed);

        Assert.Contains("sound: Title", Play.Menu());
        Play.Run("slide Canvas/Music 0.5");
        Assert.Equal(0.5f, SettingsManager.MusicVolume);
        // Moving the sound slider is expected to play the Pickup sound.
        Assert.Contains("sound: Pickup", Play.Run("slide Canvas/Sound 0.25"));
        Assert.Equal(0.25f, SettingsManager.SoundVolume);
        // Sets both sliders back to 0.75 because SettingsManager is static and SettingsStartQwerty
        // expects that value.
        Play.Run("slide Canvas/Music 0.75", "slide Canvas/Sound 0.75");
    }

    [Fact]
    public void PlayFadesInDayMusicAndBuildsTheLevel()
    {
        Assert.Contains("sound: Day", Play.NewGame());
        // Single throws unless exactly one source is playing the Day clip.
        var day = SoundManager.Instance.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name == "Day");
        // Just after Play, the volume sits between silent and full, so the fade-in is still under
        // way.
        Assert.InRange(day.volume, 0.01f, 0.7f);
        Play.Run("wait 2");
        // Two seconds later it has reached 0.75, the music volume, to three decimals.
        Assert.Equal(0.75f, day.volume, 3);

        // A square grid of 201 by 201 ground tiles.
        Assert.Equal(201 * 201, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.sprite.name == "Ground"));
        Assert.Equal(Vector3.zero, Play.Tagged("Loop").transform.position);
        Assert.Equal(396 + 50, GameObject.FindGameObjectsWithTag("Tree").Length);
        var pickups = Object.FindObjectsOfType<Pickup>();
        Assert.Equal(50, pickups.Length);
        Assert.Equal(15, pickups.Select(p => p.GivenItem).Distinct().Count());
        // Only the pickups after the first 15 are held to their own minimum and maximum distance
        // from the origin.
        Assert.All(pickups.Skip(15), p => Assert.InRange(p.transform.position.magnitude, p.minDistanceFromOrigin, p.maxDistanceFromOrigin));

        // The title ends and a silent wait begins before Play; the day music keeps playing.
        Play.Menu();
        Play.Run("wait 61", "click Canvas/Play", "wait 0.05");
        Play.PlaceGhost(new Vector3(90f, 90f));
        // During a further minute none of the music names is printed, so no track starts or
        // switches.
        Assert.DoesNotMatch("sound: (Title|Day|Night|Ghost)", Play.Run("wait 60"));
    }

    [Fact]
    public void WasdWalksAndTurnsThePlayerAtTwoTilesASecondAndTheCameraLags()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        // Holding D for one second moves the player 2 units right and turns them to 270 degrees
        // about z.
        Play.Run("hold D 1");
        Assert.Equal(2f, Player.position.x, 2);
        Assert.Equal(270f, Player.rotation.eulerAngles.z, 1);
        var camera = Camera.main.transform;
        // The camera has moved but has not yet reached x = 2, so it follows with a lag.
        Assert.InRange(camera.position.x, 0.01f, 1.9f);
        // Half a second per key from (2, 0): W goes to (2, 1), A to (1, 1) and S to (1, 0), and
        // the last key leaves the player facing 180 degrees.
        Play.Run("hold W 0.5", "hold A 0.5", "hold S 0.5");
        Assert.True((Player.position - new Vector3(1f, 0f)).magnitude < 0.01f);
        Assert.Equal(180f, Player.rotation.eulerAngles.z, 1);
        // After 20 seconds the camera has settled on the player at (1, 0) and kept its z of −10.
        Play.Run("wait 20");
        Assert.True((camera.position - new Vector3(1f, 0f, -10f)).magnitude < 0.01f);
        Assert.Equal(-10f, camera.position.z);
    }

    [Fact]
    public void NightFallsAfterTheCycleWithItsMusicAndDayReturns()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        var player = Player.GetComponent<PlayerController>();
        // A 2 second cycle and a 1 second transition bring night within a few seconds of waiting.
        player.cycleTime = 2f;
        player.transitionTime = 1f;
        var panel = GameObject.Find("Canvas/NightPanel").GetComponent<UnityEngine.UI.Image>();
        // At 2.5 s the night panel is partly opaque, partway through the transition.
        Play.Run("wait 2.5");
        Assert.InRange(panel.color.a, 0.1f, 0.7f);
        Assert.Contains("sound: Night", Play.Run("wait 0.6"));
        Assert.True(Play.Active(Effect.NightTime));
        // The panel's alpha follows the controller's alpha field.
        Assert.Equal(player.alpha, panel.color.a, 3);
        // Three seconds later day returns with its music, the effect ends and the panel is fully
        // clear again.
        Assert.Contains("sound: Day", Play.Run("wait 3"));
        Assert.False(Play.Active(Effect.NightTime));
        Assert.Equal(0f, panel.color.a, 3);
    }

    [Fact]
    public void SpaceGathersTheRedIngredientAndItRespawns()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        var pickup = Object.FindObjectsOfType<Pickup>().First();
        // A one second respawn lets the fact watch the sprite come back.
        pickup.RespawnTime = 1f;
        var sprite = pickup.GetComponent<SpriteRenderer>();
        // At 1.2 units the pickup is out of reach, so Space adds nothing, the sprite stays white
        // and the two starting items remain.
        Player.position = pickup.transform.position + new Vector3(1.2f, 0f);
        Play.Run("wait 0.1", "press Space");
        Assert.Equal(Color.white, sprite.color);
        Assert.Equal(2, Inventory.Length);

        // At 0.5 units it is in reach and turns red.
        Player.position = pickup.transform.position + new Vector3(0.5f, 0f);
        Play.Run("wait 0.1");
        Assert.Equal(Color.red, sprite.color);
        Player.position = pickup.transform.position + new Vector3(500f, 0f);
        // Pressing Space 500 units away still adds nothing.
        Play.Run("wait 0.1", "press Space");
        Assert.Equal(2, Inventory.Length);
        Player.position = pickup.transform.position + new Vector3(0.5f, 0f);
        Play.Run("wait 0.1");
        // Gathering plays Pickup, appends the item to the end of the inventory and hides the
        // sprite.
        Assert.Contains("sound: Pickup", Play.Run("press Space"));
        Assert.Equal(pickup.GivenItem.Name, Inventory.Last());
        Assert.False(sprite.enabled);
        // Pressing Space again while the sprite is hidden gathers nothing, and at 0.8 s the sprite
        // is still hidden.
        Play.Run("press Space", "wait 0.8");
        Assert.Equal(3, Inventory.Length);
        Assert.False(sprite.enabled);
        // 0.8 s + 0.3 s is past the 1 second respawn time, so the sprite shows again.
        Play.Run("wait 0.3");
        Assert.True(sprite.enabled);
    }

    [Fact]
    public void CraftingInsideTheLoopFillsSlotsShowsSharedEffectsAndCrafts()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        Player.position = new Vector3(5f, 5f);
        // At (5, 5) pressing C opens nothing; at the origin, inside the loop, it opens the panel.
        Play.Run("wait 0.1", "press C");
        Assert.False(Shown("Canvas/CraftingPanel"));
        Player.position = Vector3.zero;
        Play.Run("wait 0.1", "press C");
        Assert.True(Shown("Canvas/CraftingPanel"));

        InventoryManager.InventoryItems.AddRange(new[] { Item("Blue Flower"), Item("Haste Potion"), Item("Bone Dust"), Item("Frog Leg"), Item("Moss") });
        InventoryManager.DiscoveredEffects.Add(Effect.CreateCrystal);
        string slots = "click Canvas/CraftingPanel/Inventory/Slot";
        // Two C presses close and reopen the panel; of the four slot clicks only two move items
        // out, a Blue Flower and the Gravel, as the next assertion shows.
        Play.Run("press C", "press C", slots + "0", slots + "0", slots + "1", slots + "0");
        Assert.Equal(new[] { "Blue Flower", "Haste Potion", "Bone Dust", "Frog Leg", "Moss" }, Inventory);
        Play.Run(slots + "2");
        // Up to eight effect rows are read and the missing ones dropped: one effect shows as
        // <Unknown Effect>, and Create Crystal shows by name because it was added to
        // DiscoveredEffects.
        Assert.Equal(new[] { "<Unknown Effect>", "Create Crystal" }, Enumerable.Range(0, 8).Select(i => Text($"Canvas/CraftingPanel/Effect{i}")).Where(t => t != null));
        Play.Run(slots + "2", slots + "2");
        // Bone Dust and Frog Leg fill the craft slots up to the fourth; the third click leaves
        // Moss in the inventory.
        Assert.True(Shown("Canvas/CraftingPanel/CraftSlot3"));
        Assert.Equal(new[] { "Blue Flower", "Haste Potion", "Moss" }, Inventory);

        // Clicking a filled craft slot empties it, and Frog Leg goes back to the end of the
        // inventory, as the list after crafting shows.
        Play.Run("click Canvas/CraftingPanel/CraftSlot3");
        Assert.False(Shown("Canvas/CraftingPanel/CraftSlot3"));
        Assert.Contains("sound: Craft", Play.Run("click Canvas/CraftingPanel/CraftIt"));
        // Crafting uses up the three remaining ingredients and appends Compass Potion and Crystal.
        Assert.Equal(new[] { "Blue Flower", "Haste Potion", "Moss", "Frog Leg", "Compass Potion", "Crystal" }, Inventory);

        // An item moved to a craft slot just before Close is not lost: the count stays at six.
        Play.Run(slots + "0", "click Canvas/CraftingPanel/Close");
        Assert.False(Shown("Canvas/CraftingPanel"));
        Assert.Equal(6, Inventory.Length);
        Play.Run("hold D 0.5");
        Assert.True(Player.position.x > 0.9f);
    }

    [Fact]
    public void InventoryOpensAnywhereShowsTooltipsDiscardsIngredientsAndDrinksPotions()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        Player.position = new Vector3(5f, 5f);
        InventoryManager.InventoryItems.Add(Item("Haste Potion"));
        InventoryManager.DiscoveredEffects.Add(Effect.Compass);
        Play.Run("wait 0.1", "press I", "hover Canvas/InventoryPanel/Interior/Slot0");
        // The tooltip shows the name and then one line per effect: Compass, known from
        // DiscoveredEffects, and three unknown effects, each ending in a newline.
        Assert.Equal("Blue Flower\nCompass\n<Unknown Effect>\n<Unknown Effect>\n<Unknown Effect>\n", Text("Canvas/Tooltip"));
        Play.Run("hover Canvas/InventoryPanel/Interior/Slot2");
        Assert.Equal("Unknown Potion", Text("Canvas/Tooltip"));
        Play.Run("hover Canvas/InventoryPanel/Close");
        Assert.False(Shown("Canvas/Tooltip"));

        // Clicking an ingredient discards it and leaves the panel open.
        Play.Run("click Canvas/InventoryPanel/Interior/Slot0");
        Assert.Equal(new[] { "Gravel", "Haste Potion" }, Inventory);
        Assert.True(Shown("Canvas/InventoryPanel"));
        // Clicking a potion plays Drink, applies and reveals Haste, removes the potion and closes
        // the panel.
        string drink = Play.Run("click Canvas/InventoryPanel/Interior/Slot1", "wait 0.1");
        Assert.Contains("sound: Drink", drink);
        Assert.True(Play.Active(Effect.Haste));
        Assert.Contains(Effect.Haste, InventoryManager.DiscoveredEffects);
        Assert.Equal(new[] { "Gravel" }, Inventory);
        Assert.False(Shown("Canvas/InventoryPanel"));
        Play.Run("press I", "press I");
        Assert.False(Shown("Canvas/InventoryPanel"));
    }

    [Fact]
    public void TutorialWalksThroughItsSixMessagesAndHidesOutsideTheLoop()
    {
        Play.NewGame();
        Play.PlaceGhost(new Vector3(90f, 90f));
        // Stores the first message and then each text that differs from the last one stored, so
        // the list holds the distinct messages in order.
        var seen = new System.Collections.Generic.List<string> { Text("Canvas/Tutorial/text") };
        foreach (string step in new[] { "press C", "click Canvas/CraftingPanel/Inventory/Slot0", "click Canvas/CraftingPanel/Inventory/Slot0", "click Canvas/CraftingPanel/CraftIt", "press C", "press I", "click Canvas/InventoryPanel/Interior/Slot0" })
        {
            Play.Run(step, "wait 0.05");
            if (Text("Canvas/Tutorial/text") != seen.Last()) seen.Add(Text("Canvas/Tutorial/text"));
        }
        Assert.Equal(6, seen.Count);
        Assert.Contains("Press C to open crafting", seen[0]);
        Assert.StartsWith("Click on the Blue Flower and Gravel", seen[1]);
        Assert.StartsWith("We are done crafting now", seen[2]);
        Assert.Contains("Press I to open your inventory", seen[3]);
        Assert.Contains("Drink the potion you created", seen[4]);
        Assert.StartsWith("That potion gives you a compass", seen[5]);
        var background = GameObject.Find("Canvas/Tutorial/background").GetComponent<RectTransform>();
        // The background is 10 per character of the longest line plus 8 wide, and 5 × 20 + 8 = 108
        // high.
        Assert.Equal(new Vector2(seen[5].Split('\n').Max(line => line.Length) * 10 + 8, 5 * 20 + 8), background.sizeDelta);
        // Two seconds to the right is 4 units, which leaves the loop and hides the tutorial.
        Play.Run("hold D 2");
        Assert.False(Shown("Canvas/Tutorial/text"));
    }

    [Fact]
    public void EndScreenMenuGoesBackToTheTitleAndPlayStartsANewGame()
    {
        Play.NewGame();
        var ghost = Play.Tagged("Enemy");
        // The ghost is not parked here; placing it on the player leads to the lose screen within 3
        // seconds.
        ghost.transform.position = Player.position;
        Play.Run("wait 3");
        Assert.True(Shown("Canvas/LoseScreen"));
        Assert.Contains("sound: Title", Play.Run("click Canvas/LoseScreen/Menu", "wait 0.1"));
        Assert.True(Shown("Canvas/Play"));
        // Clears the inventory so the next check shows that Play gives the starting items again:
        // discarding Slot0 leaves Gravel.
        InventoryManager.InventoryItems.Clear();
        Assert.Contains("sound: Day", Play.Run("click Canvas/Play", "wait 0.1"));
        Play.PlaceGhost(new Vector3(90f, 90f));
        Play.Run("press I", "click Canvas/InventoryPanel/Interior/Slot0");
        Assert.Equal(new[] { "Gravel" }, Inventory);
    }
}
