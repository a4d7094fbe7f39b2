// The two scenes, built in code as the engine's scene files would hold them: objects, components,
// their serialized fields and the buttons' handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Scenes
{
    /// <summary>
    /// During a scene build Engine.building is set, so SetActive here only flips the flag; the
    /// Awakes and OnEnables run after the builder returns.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name, parent);
        go.SetActive(active);
        return go;
    }

    // Adds a component and sets its fields by name, as the engine's loader does; a serialized list or
    // array that the scene doesn't fill is left empty.
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new() => Set(go.AddComponent<T>(), fields);

    /// <summary>
    /// fields holds name, value pairs, as in Add&lt;Text&gt;(go, "text", "Hi"). It walks T and each
    /// base type up to, but not including, Component, looking only at the fields declared at each
    /// level, private ones included. A name that matches no field is ignored; a value whose type
    /// doesn't fit the field makes SetValue throw.
    /// </summary>
    static T Set<T>(T component, params object[] fields) where T : Component
    {
        for (Type type = typeof(T); type != typeof(Component); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                int given = Array.IndexOf(fields, field.Name);
                // The even-index check keeps a value that happens to equal a field name from being
                // read as a name.
                if (given >= 0 && given % 2 == 0)
                    field.SetValue(component, fields[given + 1]);
                else if (typeof(IList).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    field.SetValue(component, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : Activator.CreateInstance(field.FieldType));
            }
        }
        return component;
    }

    /// <summary>
    /// onClick may be null, as for the collection slots; Game.Click's null-conditional Invoke then
    /// does nothing.
    /// </summary>
    static GameObject Button(string name, GameObject parent, Action onClick, bool active = true)
    {
        GameObject go = Make(name, parent, active);
        Add<Button>(go, "onClick", onClick);
        return go;
    }

    /// <summary>
    /// Setting group adds the toggle to the group's list, so turning it on turns the group's other
    /// toggles off.
    /// </summary>
    static Toggle Toggle(string name, GameObject parent, ToggleGroup group)
    {
        Toggle toggle = Add<Toggle>(Make(name, parent));
        toggle.group = group;
        return toggle;
    }

    /// <summary>
    /// A root-level object with a caption, which show prints with its text.
    /// </summary>
    static GameObject Panel(string name, string text, bool active = true)
    {
        GameObject go = Make(name, null, active);
        Add<Text>(go, "text", text);
        return go;
    }

    /// <summary>
    /// Clips are named after SFXType's names in declaration order, so sfxClips[(int)type] gets the
    /// matching clip and the log reads, for example, (sound) SFX: button.
    /// </summary>
    static void AddAudio()
    {
        GameObject audio = Make("Audio");
        Add<Audio>(audio, "musicSource", Add<AudioSource>(Make("Music", audio)), "sfxSource", Add<AudioSource>(Make("SFX", audio)),
            "sfxClips", Enum.GetNames(typeof(SFXType)).Select(n => new AudioClip { name = n }).ToArray());
    }

    // The first screen: a default dialog with the first-time and from-about buttons, and the PwD dialog.
    static FirstScreenControl AddFirstScreen(bool active, Action<FirstScreenControl> yes, Action<FirstScreenControl> no)
    {
        // The control is added first and filled by Set afterwards, rather than by Add with the
        // fields, because its DefaultDismiss has to be bound as the two buttons' handlers while
        // those field values are still being built. The PwD dialog and the FromAbout button start
        // hidden.
        GameObject screen = Make("FirstScreen", null, active);
        GameObject dialog = Make("DefaultDialog", screen);
        GameObject pwd = Make("PwDDialog", screen, false);
        Add<Text>(dialog, "text", "An egg hunt: find the markers and collect their eggs.");
        Add<Text>(pwd, "text", "Do you need the accessible (PwD) route?");
        FirstScreenControl control = screen.AddComponent<FirstScreenControl>();
        Set(control, "FirstScreenGroup", Add<CanvasGroup>(screen), "DefaultDialog", Add<CanvasGroup>(dialog), "PwDDialog", Add<CanvasGroup>(pwd),
            "buttonFirst", Add<CanvasGroup>(Button("Start", dialog, control.DefaultDismiss)),
            "buttonFromAbout", Add<CanvasGroup>(Button("FromAbout", dialog, control.DefaultDismiss, false)));
        // Yes and No call the scene's own callbacks with the control, so each scene decides what
        // the answers do.
        Button("Yes", pwd, () => yes(control));
        Button("No", pwd, () => no(control));
        return control;
    }

    /// <summary>
    /// The Start scene opens on the first screen; Continue queues the Main scene, which loads at
    /// the next frame.
    /// </summary>
    public static void BuildStart()
    {
        AddAudio();
        AddFirstScreen(true, c => c.SetPwD(), c => c.UnsetPwD());
        GameObject history = Make("History");
        GameObject story = Make("Story", history, false);
        Add<Text>(story, "text", "Long ago the eggs of the hunt were hidden around the park...");
        HistoryControl control = Add<HistoryControl>(history, "story", story);
        Button("Continue", story, control.LoadMainScene);
    }

    /// <summary>
    /// The sprite is named after the icon, so show prints, for example, image=camera.
    /// </summary>
    static TutorialPageInfo Page(string icon, string title, string message, bool showLink) =>
        new TutorialPageInfo { icon = new Sprite { name = icon }, title = title, message = message, showLink = showLink };

    public static void BuildMain()
    {
        AddAudio();
        Add<VuforiaBehaviour>(Make("ARCamera"));
        GameObject tutorial = Make("Tutorial");
        Add<TutorialManager>(tutorial, "handAnimator", Add<Animator>(Make("Hand", tutorial)));

        // The collection: a slot per marker, holding its collection egg.
        GameObject collection = Panel("Collection", "Your eggs");
        CollectionControl collectionControl = Add<CollectionControl>(collection);
        // Slot i's egg belongs to marker i: marker i's EggPersist and EggCollect get
        // collectionEggs[i] below. Each egg sits inside an active SlotN button with no handler and
        // starts hidden.
        GameObject[] collectionEggs = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject egg = collectionEggs[i] = Make("Egg", Button("Slot" + i, collection, null), false);
            Add<EggInCollection>(egg);
            Add<SpawnableInCollection>(egg);
            Add<EggInCollectionAnimatorEvents>(egg);
            Animator animator = Add<Animator>(egg);
            // These idle triggers call PlaySFXBoop on the egg's components when they fire while
            // the egg is active.
            foreach (string idle in new[] { "leftRight", "jump", "jumpLeft", "jumpRight" })
                animator.SetClipEvents(idle, "PlaySFXBoop");
        }

        // Hidden at first; only marker 0's handler gets it as resetGameCanvas.
        GameObject resetCanvas = Panel("ResetCanvas", "Start the hunt over?", false);
        ResetPlayerPrefs reset = Add<ResetPlayerPrefs>(resetCanvas);
        Button("Yes", resetCanvas, reset.ConfirmReset);
        Button("No", resetCanvas, reset.CancelReset);

        // Markers: first, four middle, last (the golden egg). Tapping the nested egg is the swipe.
        GameObject[] markers = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Named MarkerN so that see N and lose N find it; its Egg starts hidden, with
            // NestedEgg and CollectedEgg inside.
            GameObject marker = markers[i] = Make("Marker" + i);
            GameObject egg = Make("Egg", marker, false);
            GameObject nested = Make("NestedEgg", egg);
            GameObject collected = Make("CollectedEgg", egg);
            Add<TrackableBehaviour>(marker, "trackableName", "egg" + i);
            Add<EggTrackableEventHandler>(marker, "resetGameCanvas", i == 0 ? reset : null);
            EggPersist persist = Add<EggPersist>(marker, "canvasEgg", collectionEggs[i], "nestedEgg", nested, "collectedEgg", collected);
            Animator animator = Add<Animator>(marker);
            // Field names must match EggCollect's own spelling, capitals included, or Set skips
            // them without a word. Only marker 2 gets the uniao decoration.
            EggCollect collect = Add<EggCollect>(marker, "NestedEgg", nested, "CollectedEgg", collected, "eggCollectAnimator", animator,
                "CollectionEgg", collectionEggs[i].GetComponent<SpawnableInCollection>(),
                "decorationType", i == 2 ? CollectionDecoration.DecorationType.uniao : CollectionDecoration.DecorationType.none);
            // The cast to Action is needed because an untyped lambda can't go into a params
            // object[] slot. Tapping collects first and saves after.
            Add<Button>(nested, "onClick", (Action)(() => { collect.CollectEgg(); persist.Save(); }));
        }
        Add<GoldenEggAnimatorEvents>(markers[5]);
        // Only the golden egg's CollectEgg trigger runs animation-event methods, the hide and
        // dismiss sounds.
        markers[5].GetComponent<Animator>().SetClipEvents("CollectEgg", "PlaySFXEggHide", "PlaySFXDismiss");
        // The complete list holds all six markers in order; the PwD list keeps markers 0, 1, 2 and
        // the golden 5.
        EggTargetsController targets = Add<EggTargetsController>(Make("EggTargets"), "completeTargetList", markers,
            "pwDTargetList", new[] { markers[0], markers[1], markers[2], markers[5] }, "mainClip", new AudioClip { name = "main music" }, "lastTargetMinutesTime", 30f);

        // The main scene has no HistoryControl: its PwD dialog sets the order itself.
        FirstScreenControl firstScreen = AddFirstScreen(false, c => { targets.SetAsPwD(); c.DefaultDismiss(); }, c => { targets.UnsetAsPwD(); c.DefaultDismiss(); });

        GameObject map = Panel("Map", "Where the next egg is");
        // Six pins, one per entry of completeTargetList, because MapControl.Update matches them by
        // index; all start hidden.
        MapControl mapControl = Add<MapControl>(map, "pins", Enumerable.Range(0, 6).Select(i => Make("Pin" + i, map, false)).ToArray());
        Button("Skip", map, targets.SkipCurrentTarget);

        GameObject terms = Panel("Terms", "Terms of use");
        TermsPageControl termsControl = Add<TermsPageControl>(terms);
        Button("Close", terms, termsControl.Hide);

        GameObject pages = Make("HowToPlay");
        TutorialPageControl pageControl = pages.AddComponent<TutorialPageControl>();
        Set(pageControl, "termsOfServicePanel", terms, "icon", Add<Image>(Make("Icon", pages)),
            "title", Add<Text>(Make("Title", pages)), "message", Add<Text>(Make("Message", pages)),
            "termsLink", Button("Link", pages, pageControl.OnLinkClicked),
            "prev", Button("Prev", pages, pageControl.OnPrevious), "next", Button("Next", pages, pageControl.OnNext),
            "pageMarkerList", Enumerable.Range(0, 3).Select(i => Add<Toggle>(Button("Page" + i, pages, () => pageControl.OnMarkerClicked(i)))).ToList(),
            "pageInfoList", new List<TutorialPageInfo> {
                Page("camera", "Find the markers", "Point the camera at a marker to find its egg.", false),
                Page("swipe", "Collect the eggs", "Swipe an egg to put it in your collection.", true),
                Page("map", "Follow the map", "The map shows where the next egg is; the golden egg comes last.", false) });

        GameObject about = Panel("About", "About the hunt");
        AboutControl aboutControl = Add<AboutControl>(about);
        Button("Intro", about, firstScreen.EnableFromAbout);
        Button("HowToPlay", about, pageControl.Show);

        GameObject share = Panel("ShareOverlay", "Take a picture to share", false);
        CameraControl cameraControl = Add<CameraControl>(share);
        Button("Close", share, () => cameraControl.CameraPictureShareMode(false));

        GameObject footer = Make("Footer");
        ((RectTransform)footer.transform).sizeDelta = new Vector2(0, 160);
        ToggleGroup group = Add<ToggleGroup>(footer);
        // All four footer toggles share the group, so turning one on turns the others off before
        // its handler runs.
        Toggle cameraToggle = Toggle("Camera", footer, group), aboutToggle = Toggle("About", footer, group);
        Toggle collectionToggle = Toggle("Collection", footer, group), mapToggle = Toggle("Map", footer, group);
        GameObject notification = Make("MapNotification", footer, false);
        FooterController footerControl = footer.AddComponent<FooterController>();
        Set(footerControl, "collectionPanel", collectionControl, "aboutControl", aboutControl, "tutorialControl", pageControl,
            "termsControl", termsControl, "cameraControl", cameraControl, "mapPanel", mapControl, "aboutToggle", aboutToggle,
            "cameraToggle", cameraToggle, "collectionToggle", collectionToggle, "mapToggle", mapToggle, "mapNotificationIcon", notification);
        // Handlers are set only now, once FooterController exists; the toggles had to exist first
        // so they could be passed into its fields.
        cameraToggle.onValueChanged = footerControl.OnToggleCamera;
        aboutToggle.onValueChanged = footerControl.OnToggleAbout;
        collectionToggle.onValueChanged = footerControl.OnToggleCollection;
        mapToggle.onValueChanged = footerControl.OnToggleMap;
        Button("Share", footer, footerControl.OpenShareCam);
    }
}
