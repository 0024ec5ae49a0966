/*
 * Drives the engine from typed commands and reports what the screen shows. The constructor resets
 * the engine, registers the scenes, loads build index 0 and runs two frames. After that, time
 * advances only through Frame, which either paces to 60 frames a second of real time or runs flat
 * out. Execute splits a command into words, turns it into a click, finger, key, pause or ad event,
 * runs frames after it, and returns any text to print. Find and Show share one slash-path scheme,
 * so a path printed by Show can usually be passed back to click or show.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: registers the scenes, loads scene 0, runs frames and turns typed commands
/// into touches, clicks, keys and app events. It holds no game logic of its own.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Real time since start or since the last unpaced restart; Frame compares it with the frame
    /// count to decide how long to sleep.
    /// </summary>
    private readonly Stopwatch clock = Stopwatch.StartNew();
    /// <summary>
    /// Frames run since the clock started or was last restarted.
    /// </summary>
    private long frames;

    /// <summary>Frames keep to 60 a second of real time; tests may run them unpaced.</summary>
    public bool Paced { get; set; }

    /// <summary>
    /// Wait and Program's read loop both stop as soon as this turns true.
    /// </summary>
    public bool Ended { get { return EngineHost.QuitRequested; } }

    /// <summary>
    /// The engine is reset before scenes are registered and loaded. The two frames afterwards mean
    /// the first command meets a scene that has already run.
    /// </summary>
    public GameHost(bool paced = true)
    {
        Paced = paced;
        EngineHost.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frame();
        Frame();
    }

    public void Frame()
    {
        if (Paced)
        {
            // Each frame's due time is frames*1000/60 ms, truncated. For example, at frames = 120
            // the target is 2000 ms; with 1990 ms elapsed the host sleeps 10 ms. When the host is
            // behind, due is negative, so nothing sleeps and frames run back to back until it
            // catches up.
            long due = frames * 1000 / 60 - clock.ElapsedMilliseconds;
            if (due > 0) Thread.Sleep((int)due);
        }
        else
        {
            // Unpaced frames run faster than 60 a second. Zeroing both counters here keeps a later
            // switch to paced mode from sleeping to repay the frames run ahead of schedule.
            clock.Restart();
            frames = 0;
        }
        frames++;
        EngineHost.Frame();
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds*60 rounded: 0.5 s gives 30 frames, 0.01 s gives 1, and 0
        // gives none.
        for (int i = 0; i < Math.Round(seconds * 60) && !Ended; i++) Frame();
    }

    /// <summary>Runs one command; returns what it prints.</summary>
    public string Execute(string line)
    {
        // Runs of spaces collapse, so "click  A  B" gives the argument "A B". A path whose names
        // hold doubled spaces cannot be matched.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // The argument is null for a one-word command, which makes show list every root.
        string argument = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
        switch (words[0])
        {
            case "click":
                // A click is bracketed by frames: one before the lookup, two after the handler
                // runs.
                Frame();
                GameObject target = Find(argument);
                Button button = target == null ? null : target.GetComponent<Button>();
                // A missing, inactive or non-interactable button only yields this message; no
                // frames run after it.
                if (button == null || !target.activeInHierarchy || !button.interactable) return "no active button at " + argument + "\n";
                button.onClick.Invoke();
                Frame();
                Frame();
                return "";
            case "down":
            case "move":
            case "up":
                // down and move press the finger, and up releases it. Both coordinates are world
                // units, mapped to screen pixels by ToScreen, and both words are required.
                Input.SetFinger(ToScreen(Number(words[1]), Number(words[2])), words[0] != "up");
                Frame();
                return "";
            case "hold":
            case "wait":
                // hold and wait behave the same: they only run frames.
                Wait(Number(words[1]));
                return "";
            case "key":
                // Enum.Parse is case-sensitive and throws on a name KeyCode does not have.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Frame();
                return "";
            case "background":
                // A pause and an immediate resume stand for the app leaving and returning to the
                // foreground, followed by one frame.
                EngineHost.SendApplicationPause(true);
                EngineHost.SendApplicationPause(false);
                Frame();
                return "";
            case "closead":
                // The result is ignored, so closead with no ad on screen still runs a frame.
                MobileAds.CloseShownAd();
                Frame();
                return "";
            case "show":
                return Show(argument);
            case "quit":
                // No frame runs here; the caller's loop checks Ended next.
                Application.Quit();
                return "";
            default:
                return "unknown command: " + words[0] + "\n";
        }
    }

    /// <summary>A slash path from a root object; a segment [N] is the Nth child.</summary>
    public static GameObject Find(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        string[] parts = path.Split('/');
        // The first segment must name a root object; if several roots share the name, the first
        // one is used.
        Transform current = EngineHost.Roots.Where(root => root.name == parts[0]).Select(root => root.transform).FirstOrDefault();
        foreach (string part in parts.Skip(1))
        {
            if (current == null) return null;
            // For example, "Canvas/[0]/Text" takes root Canvas, its child at index 0, then that
            // child's child named Text. A name segment uses Transform.Find, which returns the
            // first child of that name.
            current = part.StartsWith("[") ? current.GetChild(int.Parse(part.Trim('[', ']'))) : current.Find(part);
        }
        return current == null ? null : current.gameObject;
    }

    /// <summary>One line per active object under path (all when absent) that shows something.</summary>
    public string Show(string path = null)
    {
        var screen = new StringBuilder();
        GameObject start = Find(path);
        // No path lists all roots. A path that finds nothing gives an empty string.
        if (path == null)
        {
            foreach (GameObject root in EngineHost.Roots.ToList()) ShowTree(root, root.name, screen);
        }
        else if (start != null)
        {
            ShowTree(start, path, screen);
        }
        return screen.ToString();
    }

    private static void ShowTree(GameObject go, string path, StringBuilder screen)
    {
        // An inactive object hides its whole subtree, including children that are active
        // themselves.
        if (!go.activeInHierarchy) return;
        var parts = new StringBuilder();
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled) parts.Append(" \"" + text.text + "\"");
        Image image = go.GetComponent<Image>();
        // Fill is printed only when below 1, with two decimals in invariant culture, such as "fill
        // 0.25".
        if (image != null && image.enabled) parts.Append(" image " + (image.sprite == null ? "none" : image.sprite.name) + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.enabled && renderer.sprite != null) parts.Append(" sprite " + renderer.sprite.name);
        Button button = go.GetComponent<Button>();
        // Buttons are always listed, marked "(off)" when not interactable.
        if (button != null) parts.Append(button.interactable ? " button" : " button (off)");
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.enabled && raw.texture != null) parts.Append(" texture " + raw.texture.width + "x" + raw.texture.height);
        Animator animator = go.GetComponent<Animator>();
        if (animator != null && animator.enabled) parts.Append(" animated");
        foreach (AudioSource source in go.GetComponents<AudioSource>()) parts.Append(" volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + (source.isPlaying ? " played" : ""));
        Bact cell = go.GetComponent<Bact>();
        // The virus count is rounded, and the position drops z.
        if (cell != null) parts.Append(" cell " + cell.team + " " + Mathf.RoundToInt(cell.virusCount) + " " + cell.bactType + " at " + (Vector2)cell.transform.position);
        // Only objects with something to show get a line, but their children are still walked.
        if (parts.Length > 0) screen.Append(path + ":" + parts + "\n");
        // Paths are built from child names, so Find can follow them back, apart from siblings
        // sharing a name, where Find takes the first.
        foreach (Transform child in go.transform) ShowTree(child.gameObject, path + "/" + child.name, screen);
    }

    private static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same on every system locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>The screen pixel over world point x, y, through the main camera.</summary>
    private static Vector3 ToScreen(float x, float y)
    {
        Camera camera = Camera.main;
        // With no main camera, the mapping assumes size 5 centred at the origin.
        float size = camera == null ? 5 : camera.orthographicSize;
        Vector3 centre = camera == null ? Vector3.zero : camera.transform.position;
        // For example, on a 1080x1920 screen with size 5, a unit is 192 pixels, so world (1, 2)
        // from a camera at (0, 0) maps to (732, 1344). Camera z is ignored.
        float pixelsPerUnit = UnityEngine.Screen.height / (size * 2);
        return new Vector3(UnityEngine.Screen.width / 2f + (x - centre.x) * pixelsPerUnit, UnityEngine.Screen.height / 2f + (y - centre.y) * pixelsPerUnit, 0);
    }
}
