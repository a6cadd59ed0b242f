// The game's assets as its asset files would hold them: items and potions, blank placeholder
// sprites named after what they show, and silent clips with a length.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

static class Assets
{
    /// <summary>
    /// One Sprite per name, so every request for the same name returns the same object. It is
    /// declared above the item lists because static initializers run in textual order, and MakeItem
    /// reaches this dictionary through Sprite while those lists are being built; declared below
    /// them, it would still be null then.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>Gathered ingredients; each effect is shared by two of them, Banishment by three.</summary>
    public static readonly List<Item> Ingredients = new List<Item>
    {
        MakeItem("Blue Flower", Effect.Compass, Effect.CreateCrystal, Effect.Reverse, Effect.SenseIngredient),
        MakeItem("Gravel", Effect.Compass, Effect.Invisibility, Effect.CreateSoothingEssence, Effect.Teleport),
        MakeItem("Red Cap", Effect.CreateGreenTea, Effect.CreatePurple, Effect.Delusion, Effect.CreateSlime),
        MakeItem("Bone Dust", Effect.Paralysis, Effect.VisionIncrease, Effect.CreateAsh, Effect.CreateCrystal),
        MakeItem("Moss", Effect.Inversion, Effect.CreateMud, Effect.VisionDecrease, Effect.CreateSoothingEssence),
        MakeItem("Frog Leg", Effect.Lure, Effect.Slow, Effect.Inversion, Effect.Hiccups),
        MakeItem("Ember Root", Effect.Banishment, Effect.Haste, Effect.VisionIncrease, Effect.CreateSlime),
        MakeItem("Cobweb", Effect.Blindness, Effect.SenseIngredient, Effect.Freeze, Effect.CreatePurple),
        MakeItem("Feather", Effect.Reverse, Effect.Teleport, Effect.CreatePeculiarEssence, Effect.DetectUndead),
        MakeItem("Thistle", Effect.Haste, Effect.Slow, Effect.Freeze, Effect.CreatePeculiarSalve),
        MakeItem("Bat Wing", Effect.Paralysis, Effect.Lure, Effect.CreatePeculiarSalve, Effect.Invisibility),
        MakeItem("Pine Cone", Effect.CreateDisgustingEssence, Effect.Delusion, Effect.Banishment, Effect.DetectUndead),
        MakeItem("Toadstool", Effect.Haste, Effect.VisionDecrease, Effect.CreatePeculiarEssence, Effect.Blindness),
        MakeItem("Marsh Reed", Effect.CreateDisgustingEssence, Effect.Hiccups, Effect.CreateAsh, Effect.Nausea),
        MakeItem("Nightshade", Effect.CreateGreenTea, Effect.CreateMud, Effect.Nausea, Effect.Banishment),
    };

    /// <summary>What the Create effects make, each with four effects of its own.</summary>
    public static readonly List<Item> Created = new List<Item>
    {
        MakeItem("Green Tea", Effect.Haste, Effect.VisionIncrease, Effect.Invisibility, Effect.Compass),
        MakeItem("Purple", Effect.Slow, Effect.VisionDecrease, Effect.Hiccups, Effect.Lure),
        MakeItem("Mud", Effect.Blindness, Effect.Paralysis, Effect.Teleport, Effect.DetectUndead),
        MakeItem("Peculiar Salve", Effect.Inversion, Effect.Freeze, Effect.Nausea, Effect.SenseIngredient),
        MakeItem("Crystal", Effect.Reverse, Effect.Delusion, Effect.Haste, Effect.Teleport),
        MakeItem("Slime", Effect.Slow, Effect.Freeze, Effect.Compass, Effect.Nausea),
        MakeItem("Ash", Effect.Blindness, Effect.Lure, Effect.Invisibility, Effect.Delusion),
        MakeItem("Soothing Essence", Effect.VisionIncrease, Effect.SenseIngredient, Effect.Paralysis, Effect.Hiccups),
        MakeItem("Peculiar Essence", Effect.VisionDecrease, Effect.Reverse, Effect.DetectUndead, Effect.Inversion),
        MakeItem("Disgusting Essence", Effect.Nausea, Effect.Blindness, Effect.Lure, Effect.Banishment),
    };

    /// <summary>One potion for each effect from Haste to Banishment, named as CraftIt looks it up.</summary>
    public static readonly List<Item> Potions = Enumerable.Range((int)Effect.Haste, Effect.Banishment - Effect.Haste + 1)
        .Select(e => MakePotion((Effect)e)).ToList();

    /// <summary>
    /// Searches the ingredients, then the created items, then the potions, and returns the first
    /// exact match on Name, so an earlier list wins on a duplicate name. First throws
    /// InvalidOperationException when no item has the name.
    /// </summary>
    public static Item Find(string name) => Ingredients.Concat(Created).Concat(Potions).First(i => i.Name == name);

    static Item MakeItem(string name, params Effect[] effects)
    {
        var item = ScriptableObject.CreateInstance<Item>();
        // The chained assignment gives the object's name and its Name field the same text; Find
        // matches on Name.
        item.name = item.Name = name;
        // Comes from the shared sprite cache, so the icon is the same Sprite instance that Scenes
        // gives the ingredient's pickup prefab through Sprite(prefab, item.Name).
        item.Icon = Sprite(name);
        // Stores the params array as passed; every list above passes exactly four effects.
        item.Effects = effects;
        return item;
    }

    static Item MakePotion(Effect effect)
    {
        // The potion's own effect goes in the first slot, and Effect.None fills the other three,
        // so it has four effects like the other items.
        Item potion = MakeItem(effect.ToString().SpaceIt() + " Potion", effect, Effect.None, Effect.None, Effect.None);
        potion.isPotion = true;
        // Every potion gets the same Duration of 20.
        potion.Duration = 20f;
        return potion;
    }

    public static Sprite Sprite(string name)
    {
        // On a miss, creates a Sprite that carries only its name and caches it. For example, the
        // first Sprite("Ground") call creates it, and later calls return that same object, which
        // Program.Look counts by its name.
        if (!sprites.TryGetValue(name, out var sprite)) sprites[name] = sprite = new Sprite { name = name };
        return sprite;
    }

    /// <summary>
    /// Unlike sprites, clips are not cached: each call makes a new AudioClip, even for a repeated
    /// name.
    /// </summary>
    public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Makes one SoundFile per tuple in the given order, with the file's Name equal to its clip's
    /// name.
    /// </summary>
    public static List<SoundFile> Files(params (string name, float length)[] clips) =>
        clips.Select(c => new SoundFile { Name = c.name, audioClip = Clip(c.name, c.length) }).ToList();
}
