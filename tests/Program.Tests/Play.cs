// The one helper of the tests: the start's build list and typed commands, a fresh game scene, and
// what the commands printed. Static state lives for the whole run, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    static bool booted;

    /// <summary>Runs the start's commands, booting it into the menu the first time, and returns what they printed.</summary>
    public static string Run(params string[] commands) => Capture(() =>
    {
        foreach (string command in commands) Program.Run(command);
    });

    /// <summary>What the action printed.</summary>
    public static string Capture(Action action)
    {
        var printed = new StringWriter();
        TextWriter before = Console.Out;
        Console.SetOut(printed);
        try
        {
            if (!booted)
            {
                booted = true;
                Program.Boot();
            }
            action();
        }
        finally { Console.SetOut(before); }
        return printed.ToString();
    }

    /// <summary>Loads the menu scene from the build list and returns what it printed.</summary>
    public static string Menu()
    {
        Run();
        SceneManager.LoadScene(0);
        return Run("wait 0.05");
    }

    /// <summary>Back to the menu, then Play: a fresh game scene with InventoryManager's lists cleared.</summary>
    public static string NewGame(int seed = 1)
    {
        Menu();
        InventoryManager.InventoryItems.Clear();
        InventoryManager.PotionItems.Clear();
        InventoryManager.PossibleItems.Clear();
        InventoryManager.DiscoveredEffects.Clear();
        UnityEngine.Random.InitState(seed);
        return Run("click Canvas/Play", "wait 0.05");
    }

    /// <summary>Puts the potion first in the inventory, opens the inventory and clicks it.</summary>
    public static string Drink(string potion)
    {
        InventoryManager.InventoryItems.Insert(0, InventoryManager.PotionItems.First(p => p.Name == potion));
        return Run("press I", "click Canvas/InventoryPanel/Interior/Slot0");
    }

    /// <summary>Puts the ghost at a point and has it stand there until it sees the player or is lured.</summary>
    public static Enemy PlaceGhost(Vector3 at)
    {
        var ghost = Tagged("Enemy").GetComponent<Enemy>();
        ghost.transform.position = ghost.targetPosition = at;
        ghost.waitTime = 1000f;
        return ghost;
    }

    public static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);

    public static bool Active(Effect effect) => EffectsManager.Instance.EffectActive(effect);

    public static void Raise(string name, object data = null) => EventManager.RaiseEvent(name, data == null ? null : new GameEventArgs(data));
}
