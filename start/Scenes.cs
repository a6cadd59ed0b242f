// The build list's two scenes, 0 Menu and 1 Game: every object, component and Inspector value
// that the scripts read, made in the order the scenes hold them.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// Objects are made in this order, but no Awake runs until the whole scene exists, because
    /// BuildScene wakes the new objects only after this method returns.
    /// </summary>
    public static void Menu()
    {
        MainCamera();
        Make("GameManager").AddComponent<GameManager>();
        var sound = Make("SoundManager").AddComponent<SoundManager>();
        // Names and lengths of the music and sound clips; each file's name and its clip's name are
        // the same.
        sound.musicFiles = Assets.Files(("Title", 60f), ("Day", 90f), ("Night", 90f), ("Ghost", 45f), ("GhostNight", 45f));
        sound.soundFiles = Assets.Files(("Pickup", 0.5f), ("Craft", 1f), ("Drink", 1f), ("Hiccup", 0.5f));

        var canvas = Ui("Canvas", null, 1920, 1080);
        var menu = canvas.AddComponent<MenuHandler>();
        MakeButton(canvas, "Play", "Play", menu.Game);
        MakeButton(canvas, "Exit", "Exit", menu.Exit);
        // The sliders' listeners ignore the new value and call the sound manager's update methods.
        Set(sound, "musicSlider", MakeSlider(canvas, "Music", () => sound.UpdateMusicVolume()));
        Set(sound, "soundSlider", MakeSlider(canvas, "Sound", () => sound.UpdateSoundVolume()));
        // Names one of the sound files made above.
        Set(sound, "PlayOnSoundVolumeChange", "Pickup");
        var title = Ui("Title", canvas.transform, 800, 200);
        title.AddComponent<Image>().sprite = Assets.Sprite("Title");
        var modulate = Modulate(title, new Color(0.6f, 0.2f, 0.8f), new Color(0.2f, 0.8f, 0.8f));
        modulate.UseImage = true;

        // Program's hover command finds this object by the exact name EventSystem.
        Make("EventSystem").AddComponent<CustomStandaloneInputModule>();
    }

    public static void Game()
    {
        var prefabs = Make("Prefabs");
        // An inactive parent keeps every template under it out of activeInHierarchy. Awaken skips
        // them, and their scripts never Start or Update, while they remain available to copy.
        prefabs.SetActive(false);
        var tile = Make("Tile", prefabs.transform);
        Sprite(tile, "Ground");
        var loop = Make("Loop", prefabs.transform, "Loop");
        Sprite(loop, "Loop");
        Modulate(loop, new Color(0.5f, 0.3f, 1f), new Color(0.3f, 1f, 1f));
        // Loop gets a 5-unit trigger box, while Tree below gets a solid 1-unit box.
        Box(loop, 5f, true);
        var tree = Make("Tree", prefabs.transform, "Tree");
        Sprite(tree, "Tree");
        Box(tree, 1f, false);

        var level = Make("LevelManager").AddComponent<LevelManager>();
        level.TilePrefab = tile;
        level.LoopPrefab = loop;
        level.TreePrefab = tree;
        level.TileContainer = Make("Tiles");
        level.DecorationContainer = Make("Decorations");
        // Makes one pickup prefab per ingredient, in list order. Because i % 3 * 5f groups as (i %
        // 3) * 5, the distance cycles 10, 15, 20: Blue Flower 10, Gravel 15, Red Cap 20, Bone Dust
        // 10.
        level.ObjectPrefabs = Assets.Ingredients.Select((item, i) =>
        {
            var prefab = Make(item.Name, prefabs.transform);
            Sprite(prefab, item.Name);
            var pickup = prefab.AddComponent<Pickup>();
            pickup.GivenItem = item;
            pickup.RespawnTime = 30f;
            pickup.maxDistanceFromOrigin = 10f + i % 3 * 5f;
            Box(prefab, 2f, true);
            return prefab;
        }).ToArray();

        var player = Make("Player", null, "Player");
        Sprite(player, "Player");
        // The player's box is solid, not a trigger.
        Box(player, 0.5f, false);
        var freezeLoop = Make("FreezeLoop", player.transform);
        Sprite(freezeLoop, "Freeze Loop");
        Modulate(freezeLoop, new Color(0.6f, 0.9f, 1f), Color.white);
        // Starts hidden under the player.
        freezeLoop.SetActive(false);
        var controller = player.AddComponent<PlayerController>();
        controller.FreezeLoop = freezeLoop;

        // The load destroys every root object not in Host.kept, so the game builds its own camera
        // tagged MainCamera.
        var camera = MainCamera();
        camera.AddComponent<RubberBandCamera>();
        camera.AddComponent<NauseaCamera>();

        var enemy = Make("Enemy", null, "Enemy");
        // Starts on the sprite named Ghost 0, which is the same cached Sprite as the first
        // animation frame.
        Sprite(enemy, "Ghost 0");
        enemy.AddComponent<AudioSource>().clip = Assets.Clip("Scream", 2f);
        var ghost = enemy.AddComponent<Enemy>();
        var animation = ScriptableObject.CreateInstance<SpriteAnimation>();
        animation.Name = "Float";
        animation.AnimationFrames = Enumerable.Range(0, 4)
            .Select(i => new AnimationFrame { Length = 150f, FrameImage = Assets.Sprite("Ghost " + i) }).ToList();
        var animator = enemy.AddComponent<SpriteAnimationController>();
        animator.Animations = new System.Collections.Generic.List<SpriteAnimation> { animation };
        animator.DefaultAnimation = "Float";

        Make("EffectsManager").AddComponent<EffectsManager>();
        var items = Make("ItemManager").AddComponent<ItemManager>();
        // Assets.Find throws if either name is missing from the asset lists.
        items.StartItems = new[] { "Blue Flower", "Gravel" }.Select(Assets.Find).ToList();
        items.Items = Assets.Created;
        items.Potions = Assets.Potions;
        foreach (var effect in new[] { Effect.Compass, Effect.DetectUndead })
        {
            // The enum name makes the object names "Compass Compass" and "DetectUndead Compass",
            // with the arrow sprites "Compass Arrow" and "DetectUndead Arrow".
            var compass = Make(effect + " Compass");
            compass.AddComponent<Compass>().EnableEffect = effect;
            Sprite(Make("Arrow", compass.transform), effect + " Arrow");
        }

        var canvas = Ui("Canvas", null, 1920, 1080);
        var night = Ui("NightPanel", canvas.transform, 1920, 1080).AddComponent<Image>();
        // Black with alpha 0, so the panel starts fully transparent.
        night.color = new Color(0f, 0f, 0f, 0f);
        controller.NightPanel = night;
        controller.BlindnessPanel = Ui("BlindnessPanel", canvas.transform, 1920, 1080);
        controller.BlindnessPanel.AddComponent<Image>().color = Color.black;
        // Opaque black, made inactive until it is needed.
        controller.BlindnessPanel.SetActive(false);

        var crafting = canvas.AddComponent<CraftingPanelManager>();
        crafting.CraftingPanel = Ui("CraftingPanel", canvas.transform, 1200, 700);
        crafting.CraftingPanel.tag = "CraftingPanel";
        crafting.InventoryPanel = Grid(crafting.CraftingPanel, "Inventory");
        crafting.CraftButtons = Enumerable.Range(0, 4).Select(i => Slot(crafting.CraftingPanel, "CraftSlot" + i)).ToArray();
        crafting.EffectPanels = Enumerable.Range(0, 8).Select(i => Ui("Effect" + i, crafting.CraftingPanel.transform, 300, 40)).ToArray();
        // Select keeps the order, so EffectText[i] is the Text child of EffectPanels[i].
        crafting.EffectText = crafting.EffectPanels.Select(panel => Text(Ui("Text", panel.transform, 300, 40), "")).ToArray();
        crafting.CraftItButton = MakeButton(crafting.CraftingPanel, "CraftIt", "Craft it", crafting.CraftIt);
        MakeButton(crafting.CraftingPanel, "Close", "Close", crafting.ClosePanel);
        // The panel is deactivated only after its children are made. When BuildScene wakes the new
        // objects, Awaken finds them inactive in the hierarchy and skips the panel and all its
        // slots.
        crafting.CraftingPanel.SetActive(false);

        var inventory = canvas.AddComponent<InventoryPanelManager>();
        inventory.InventoryPanel = Ui("InventoryPanel", canvas.transform, 700, 700);
        inventory.InteriorPanel = Grid(inventory.InventoryPanel, "Interior");
        MakeButton(inventory.InventoryPanel, "Close", "Close", inventory.ClosePanel);
        inventory.InventoryPanel.SetActive(false);

        // Tooltip.Awake finds the children background and text by name and then hides its own
        // object.
        TextBox(canvas, "Tooltip").AddComponent<Tooltip>();
        TextBox(canvas, "Tutorial").AddComponent<TutorialManager>();

        // Both screens start inactive; their Menu buttons call the level manager's Menu.
        ghost.winScreenObject = EndScreen(canvas, "WinScreen", "You banished the ghost!", level);
        ghost.loseScreenObject = EndScreen(canvas, "LoseScreen", "The ghost caught you.", level);

        Make("EventSystem").AddComponent<CustomStandaloneInputModule>();
    }

    static GameObject MainCamera()
    {
        var camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        // Placed at z = -10 with orthographic size 5, which Look reports as a view of 5 by about
        // 8.89 half-units.
        camera.AddComponent<Camera>().orthographicSize = 5f;
        return camera;
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        // Untagged by default; a null parent makes the object a root, which a scene load destroys
        // unless it is kept.
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        return go;
    }

    static GameObject Ui(string name, Transform parent, float width, float height)
    {
        var go = Make(name, parent);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// Goes through the Assets cache, so two calls with the same name share one Sprite.
    /// </summary>
    static void Sprite(GameObject go, string sprite) => go.AddComponent<SpriteRenderer>().sprite = Assets.Sprite(sprite);

    static void Box(GameObject go, float size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(size, size);
        box.isTrigger = trigger;
    }

    static LoopModulate Modulate(GameObject go, Color from, Color to)
    {
        var modulate = go.AddComponent<LoopModulate>();
        // Two flash points, each with a time of 1.5.
        modulate.ColorCycles = new[] { new LoopModulate.FlashPoint { Color = from, time = 1.5f }, new LoopModulate.FlashPoint { Color = to, time = 1.5f } };
        return modulate;
    }

    static TextMeshProUGUI Text(GameObject go, string text)
    {
        var tmp = go.AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    /// <summary>A box with the children background and text, which the tooltip and the tutorial size.</summary>
    static GameObject TextBox(GameObject canvas, string name)
    {
        // Made at zero size; ShowTooltip sizes the background from the text's preferred size when
        // a tooltip is shown.
        var box = Ui(name, canvas.transform, 0, 0);
        Ui("background", box.transform, 0, 0).AddComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 0.9f);
        Text(Ui("text", box.transform, 0, 0), "");
        return box;
    }

    static GameObject MakeButton(GameObject parent, string name, string label, Action onClick)
    {
        var go = Ui(name, parent.transform, 160, 40);
        go.AddComponent<Image>();
        go.AddComponent<Button>().onClick.AddListener(onClick);
        // The label is a child named Text.
        Text(Ui("Text", go.transform, 160, 40), label);
        return go;
    }

    static Slider MakeSlider(GameObject parent, string name, Action onChange)
    {
        var slider = Ui(name, parent.transform, 300, 20).AddComponent<Slider>();
        // Drops the slider's new value; onChange reads what it needs itself.
        slider.onValueChanged.AddListener(_ => onChange());
        return slider;
    }

    static GameObject Slot(GameObject parent, string name)
    {
        var go = Ui(name, parent.transform, 64, 64);
        go.AddComponent<Image>();
        // The Button has no listener here.
        go.AddComponent<Button>();
        go.AddComponent<DisplayTooltip>();
        return go;
    }

    /// <summary>A six by six grid of inventory slots.</summary>
    static GameObject Grid(GameObject parent, string name)
    {
        var grid = Ui(name, parent.transform, 600, 600);
        var layout = grid.AddComponent<FlexibleGridLayout>();
        layout.spacing = new Vector2(10f, 10f);
        layout.padding = new RectOffset { left = 10, right = 10, top = 10, bottom = 10 };
        // Makes 36 slots, named Slot0 to Slot35.
        for (int i = 0; i < 36; i++) Slot(grid, "Slot" + i);
        return grid;
    }

    static GameObject EndScreen(GameObject canvas, string name, string message, LevelManager level)
    {
        // Covers the whole 1920 by 1080 canvas.
        var screen = Ui(name, canvas.transform, 1920, 1080);
        Text(Ui("Text", screen.transform, 600, 60), message);
        MakeButton(screen, "Menu", "Menu", level.Menu);
        // Made inactive after its children, so its button is not woken when the scene is built.
        screen.SetActive(false);
        return screen;
    }

    /// <summary>Sets a private [SerializeField] field, as the scene file would.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
