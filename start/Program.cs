// The host program: loads scene 0 from the build list, then runs one typed command a line until
// the input ends or the game calls Application.Quit. See the README for the commands.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static int Main(string[] args)
    {
        int seedAt = Array.IndexOf(args, "--seed");
        // The seed is applied only when an argument follows --seed, and int.Parse throws on a
        // non-integer. It is set before Boot, so every Random call made while the scenes build
        // draws from the seeded sequence.
        if (seedAt >= 0 && seedAt + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[seedAt + 1]));
        Boot();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
        return 0;
    }

    /// <summary>Sets the build list and loads the menu.</summary>
    public static void Boot()
    {
        // Index 0 builds the menu and index 1 builds the game; LoadScene(0) only records the index
        // as pending.
        SceneManager.buildList = new System.Collections.Generic.List<Action> { Scenes.Menu, Scenes.Game };
        SceneManager.LoadScene(0);
        // The first frame finds the pending scene, builds the menu and wakes its objects. The
        // second frame runs their Start methods and first Updates, so one frame alone would leave
        // the menu unstarted.
        Host.Frame();
        Host.Frame();
    }

    public static void Run(string line)
    {
        // Splits at the first space into the command word and the rest. For example, "hold W 0.5"
        // gives "hold" and "W 0.5". A blank line yields no words and is ignored.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            // If a when guard fails, control falls through to default. For example, "press Q9"
            // prints "unknown command".
            case "press" when Enum.TryParse(rest, out KeyCode key):
                Hold(key, 1);
                break;
            // The rest must be exactly a key and a number, read with the invariant culture. For
            // example, "hold W 0.5" holds W for 30 frames.
            case "hold" when rest.Split(' ') is [var k, var s] && Enum.TryParse(k, out KeyCode key) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Hold(key, Frames(seconds));
                break;
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Frames(seconds); i++) Host.Frame();
                break;
            case "click":
                var button = GameObject.Find(rest)?.GetComponent<Button>();
                // A missing object, a missing Button or a disabled Button prints a message and
                // runs no frame.
                if (button == null || !button.enabled) { Console.WriteLine("no active button at " + rest); return; }
                // Host.Run prints any exception a listener throws instead of ending the loop. The
                // frame after it carries out destroys and scene loads the click requested.
                Host.Run(button.onClick.Invoke);
                Host.Frame();
                break;
            case "hover":
                var target = GameObject.Find(rest);
                if (target == null) { Console.WriteLine("no active object at " + rest); return; }
                // Looks up the EventSystem object by this name each time; MovePointer sends exit
                // messages to what the pointer leaves and enter messages to what it reaches.
                Host.Run(() => GameObject.Find("EventSystem").GetComponent<StandaloneInputModule>().MovePointer(target));
                Host.Frame();
                break;
            // Splitting at the last space lets the object name contain spaces. For example, "slide
            // Music 0.5" gives the name "Music" and the value 0.5. The at > 0 test rejects input
            // that has a value but no name.
            case "slide" when rest.LastIndexOf(' ') is int at && at > 0 && float.TryParse(rest[(at + 1)..], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
                var slider = GameObject.Find(rest[..at])?.GetComponent<Slider>();
                if (slider == null) { Console.WriteLine("no active slider at " + rest[..at]); return; }
                Host.Run(() => slider.value = value);
                Host.Frame();
                break;
            case "look":
                Look();
                break;
            default:
                Console.WriteLine("unknown command: " + line.Trim());
                break;
        }
    }

    /// <summary>
    /// Rounds seconds over the fixed frame time of 1/60 and allows at least one frame. For example,
    /// 0.5 gives 30 frames, and 0.001 or any negative value gives 1.
    /// </summary>
    static int Frames(float seconds) => Math.Max(1, (int)MathF.Round(seconds / Time.deltaTime));

    static void Hold(KeyCode key, int frames)
    {
        // Only the first frame sees GetKeyDown, because Input.EndFrame clears it at the end of
        // that frame; GetAxis sees the key held for all the frames. A press is therefore a
        // one-frame hold.
        Input.SetKey(key, true);
        for (int i = 0; i < frames; i++) Host.Frame();
        Input.SetKey(key, false);
    }

    /// <summary>Prints the camera, the sprites in its view (ground tiles as one count) and the active UI.</summary>
    static void Look()
    {
        Camera camera = Camera.main;
        if (camera != null)
        {
            Transform view = camera.transform;
            // Assumes a 16:9 view: the half-height is the orthographic size and the half-width is
            // 16/9 of it. For example, size 5 gives half-extents of 5 by about 8.89, and the
            // filter below adds half a unit of margin.
            float high = MathF.Abs(camera.orthographicSize), wide = high * 16f / 9f;
            Console.WriteLine($"camera at {(Vector2)view.position} size {camera.orthographicSize:0.00} rotation {view.rotation.eulerAngles.z:0.0}");
            var seen = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null &&
                MathF.Abs(r.transform.position.x - view.position.x) <= wide + 0.5f && MathF.Abs(r.transform.position.y - view.position.y) <= high + 0.5f).ToArray();
            Console.WriteLine("ground tiles: " + seen.Count(r => r.sprite.name == "Ground"));
            foreach (var r in seen.Where(r => r.sprite.name != "Ground"))
                Console.WriteLine($"sprite {r.sprite.name} at {(Vector2)r.transform.position} rotation {r.transform.rotation.eulerAngles.z:0.0}{Colour(r.color)}");
        }
        var canvas = GameObject.Find("Canvas");
        if (canvas != null) LookUi(canvas.transform, "Canvas");
    }

    static void LookUi(Transform t, string path)
    {
        // Only children whose own active flag is set are printed, and an inactive child's whole
        // subtree is skipped. The path grows depth-first, such as Canvas/CraftingPanel/Close.
        foreach (var child in Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf))
        {
            string at = path + "/" + child.gameObject.name, shows = "";
            // Escapes newlines so each object stays on one output line.
            if (child.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) shows += $" text \"{text.text.Replace("\n", "\\n")}\"";
            if (child.GetComponent<Image>() is Image image) shows += (image.sprite != null ? " sprite " + image.sprite.name : "") + Colour(image.color);
            if (child.GetComponent<Slider>() is Slider slider) shows += $" value {slider.value:0.00}";
            // Position and size are printed only when sizeDelta is non-zero, which leaves out the
            // zero-sized text boxes until they are shown.
            if (child is RectTransform rect && rect.sizeDelta != Vector2.zero) shows += $" rect {rect.anchoredPosition} size {rect.sizeDelta}";
            Console.WriteLine(at + shows);
            LookUi(child, at);
        }
    }

    /// <summary>
    /// Opaque white prints nothing, so only tinted or transparent colours show up.
    /// </summary>
    static string Colour(Color c) => c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " colour " + c;
}
