/*
 * Helpers that drive the game through Game.Start, Game.Command and Game.Find, and read back what
 * it shows, saves and logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state and the saved-progress file are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as example/ does, on a fresh saved-progress file.
static class Play
{
    public static StringWriter log;

    public static void Start(string scene, params string[] prefs)
    {
        PlayerPrefs.DeleteAll();
        // Each pref is a "key=value" string split at '=', and its value is saved with SetString.
        foreach (string[] pref in prefs.Select(p => p.Split('=')))
            PlayerPrefs.SetString(pref[0], pref[1]);
        // A new StringWriter takes console output on every Start, so log holds only the current
        // run's output.
        Console.SetOut(log = new StringWriter());
        Game.Start(scene);
    }

    public static void Run(params string[] commands) => commands.ToList().ForEach(Game.Command);

    public static bool Shown(string path) => Game.Find(path).activeInHierarchy;

    public static string Text(string path) => Game.Find(path).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>
    /// Counts occurrences by splitting: "a x b x" split on "x" gives 3 pieces, so the count is 2.
    /// </summary>
    public static int Count(string logged) => log.ToString().Split(logged).Length - 1;

    public static GameObject Marker(int number) => Game.Find("Marker" + number);

    public static EggTargetsController Targets => EggTargetsController.instance;

    public static TutorialManager.TutorialEventType Tutorial => TutorialManager.instance.currentEvent;

    /// <summary>
    /// Reads a non-public instance field by reflection, letting tests see private state such as the
    /// play order.
    /// </summary>
    public static object Field(object owner, string name) =>
        owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    // The play order, by marker name.
    public static string[] Order() => ((List<GameObject>)Field(Targets, "targetSortedList")).Select(g => g.name).ToArray();

    public static string UtcTime(DateTime time) => time.ToString(CultureInfo.CreateSpecificCulture("pt-BR"));
}
