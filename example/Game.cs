// The engine's part: loads the scenes that Scenes builds, takes the player's input as typed commands
// and runs the frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Game
{
    /// <summary>
    /// Printed for any line no case matches: an empty line, an unknown verb, or a wait whose
    /// seconds don't parse.
    /// </summary>
    const string usage = "commands: click PATH, see N, lose N, wait SECONDS, show, quit";

    /// <summary>
    /// Runs until input ends or a line reads quit; the first argument names the scene to open,
    /// Start by default. Echoing a redirected line puts each command beside its output in a
    /// transcript.
    /// </summary>
    static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Start");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            Command(line);
        }
    }

    /// <summary>
    /// Registration has to come before the frame, since LoadScene only records the name and
    /// Engine.Frame looks the builder up then; a name that was never registered makes that lookup
    /// throw.
    /// </summary>
    public static void Start(string scene)
    {
        SceneManager.Register("Start", Scenes.BuildStart);
        SceneManager.Register("Main", Scenes.BuildMain);
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    // One command of the player's; a tap or the camera takes a frame.
    public static void Command(string line)
    {
        // Splits into the verb and everything after it, kept whole; an empty line leaves no words,
        // so FirstOrDefault gives null and the usage is printed.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words.FirstOrDefault())
        {
            case "click":
                Click(argument);
                break;
            case "see":
            case "lose":
                // see 3 and lose 3 look up the root object Marker3; a missing object, or one
                // without the component, leaves marker null.
                TrackableBehaviour marker = Find("Marker" + argument)?.GetComponent<TrackableBehaviour>();
                TrackableBehaviour.Status status = words[0] == "see" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE;
                if (marker == null)
                    Console.WriteLine("no marker " + argument);
                else
                    Engine.Safe(() => { if (!marker.SetCameraStatus(status)) Console.WriteLine("the camera finds nothing: tracking is paused"); });
                break;
            // Matches only when the argument parses in the invariant culture; wait 1.5 runs
            // Engine.Wait for 48 frames of 1/32 second. It returns, as show does, so no extra
            // frame follows.
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Wait(seconds);
                return;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine(usage);
                return;
        }
        // click, see and lose each reach here and advance one frame, even after printing a
        // failure, so whatever a handler queued, such as a scene load or a Start, takes effect
        // before the next command.
        Engine.Frame();
    }

    /// <summary>
    /// Each segment must name a child of the previous match, and the first a root, because found
    /// starts null and so does its transform: Footer/Map finds the root Footer, then its child Map.
    /// Among equal names the earliest created wins; inactive objects are found too, and Click
    /// checks for that itself.
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject found = null;
        foreach (string name in path.Split('/'))
        {
            found = Engine.objects.FirstOrDefault(g => g.name == name && g.transform.parent == found?.transform);
            if (found == null)
                return null;
        }
        return found;
    }

    static void Click(string path)
    {
        GameObject target = Find(path);
        Button button = target?.GetComponent<Button>();
        Toggle toggle = target?.GetComponent<Toggle>();
        // Checks run in this order, so an object carrying both a Button and a Toggle, such as a
        // tutorial page marker, is tapped as a button.
        if (target == null || !target.activeInHierarchy)
            Console.WriteLine(path + " is not on screen");
        else if (button != null && !button.interactable)
            Console.WriteLine(path + " is not interactable");
        else if (button != null)
            Engine.Safe(() => button.onClick?.Invoke());
        else if (toggle != null)
            Engine.Safe(toggle.Click);
        else
            Console.WriteLine("nothing to tap at " + path);
    }

    /// <summary>
    /// Builds the path Find takes, from the root down, for example Marker0/Egg/NestedEgg.
    /// </summary>
    static string PathOf(GameObject go) =>
        go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    // What is on screen: each active object with what is not its default.
    static void Show()
    {
        // Lists active objects in creation order; a part is added only where a value differs from
        // a fresh component's.
        foreach (GameObject go in Engine.objects.Where(g => g.activeInHierarchy))
        {
            string line = PathOf(go);
            Toggle toggle = go.GetComponent<Toggle>();
            Button button = go.GetComponent<Button>();
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // The cast holds because every GameObject gets a RectTransform as its transform when
            // constructed.
            RectTransform rect = (RectTransform)go.transform;
            if (toggle != null)
                line += toggle.isOn ? " [on]" : " [off]";
            if (button != null && !button.interactable)
                line += " [not interactable]";
            if (text != null)
                line += " \"" + text.text + "\"";
            if (image != null)
                line += " image=" + image.sprite?.name;
            // Alpha is printed with up to two decimals, so 0.5 shows as alpha=0.5.
            if (group != null && group.alpha != 1)
                line += " alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture);
            if (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0)
                line += FormattableString.Invariant($" position=({rect.anchoredPosition.x}, {rect.anchoredPosition.y})");
            if (rect.localScale.x != 1)
                line += " scale=" + rect.localScale.x.ToString("0.##", CultureInfo.InvariantCulture);
            Console.WriteLine(line);
        }
    }
}
