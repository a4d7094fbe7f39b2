/*
 * Plays each job end to end through Play's helpers. Each test seeds saved progress, starts a
 * scene, feeds click, wait, see and lose commands, and then checks what is shown, what PlayerPrefs
 * holds, the play order and the captured log. A test may call Start again to begin a fresh run on
 * new progress. Calling Game.Start alone instead restarts the scene but keeps the progress already
 * saved. The tests share the engine and the progress, so they rely on Play's one-test-at-a-time
 * setting.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using static TutorialManager.TutorialEventType;

// One test for each job of shared/JOBS.md, played as a player would.
public class JobTests
{
    [Fact]
    public void FirstScreenAsksForPwDOnceThenLoadsTheMainScene()
    {
        // With no PwD saved, the Start button must lead to the PwD question, shown fully opaque
        // (alpha 1) after one second.
        Start("Start");
        Run("click FirstScreen/DefaultDialog/Start", "wait 1");
        Assert.False(Shown("FirstScreen/DefaultDialog"));
        Assert.True(Shown("FirstScreen/PwDDialog"));
        Assert.Equal(1, Game.Find("FirstScreen/PwDDialog").GetComponent<CanvasGroup>().alpha);

        // With PwD already saved, the same click must skip the question, let the Vuforia stub log
        // its init line and show the egg targets.
        Start("Start", "PwD=0");
        Run("click FirstScreen/DefaultDialog/Start", "wait 1");
        Assert.Contains("Vuforia initialized", log.ToString());
        Assert.True(Shown("EggTargets"));
    }

    [Fact]
    public void PwDChoiceIsStoredAndTheStoryLeadsToTheMatchingOrder()
    {
        Start("Start");
        // No must store 0 and Yes must store 1; reading with -1 as the default tells an unset key
        // from a stored answer.
        Run("click FirstScreen/DefaultDialog/Start", "click FirstScreen/PwDDialog/No");
        Assert.Equal(0, PlayerPrefs.GetInt("PwD", -1));
        Run("click FirstScreen/PwDDialog/Yes");
        Assert.Equal(1, PlayerPrefs.GetInt("PwD", -1));
        Assert.True(Shown("History/Story"));
        // After the story, with PwD=1 the order must be exactly Marker1 then Marker2.
        Run("click History/Story/Continue");
        Assert.Equal(new[] { "Marker1", "Marker2" }, Order());
    }

    [Fact]
    public void IntroFromAboutShowsTheFirstScreenAndDismissingItOnlyHidesIt()
    {
        Start("Main", "PwD=0");
        // Opened from About, the first screen shows FromAbout in place of Start, and closing it
        // hides only the first screen while the footer stays.
        Run("click Footer/About", "click About/Intro");
        Assert.True(Shown("FirstScreen/DefaultDialog/FromAbout"));
        Assert.False(Shown("FirstScreen/DefaultDialog/Start"));
        Assert.Equal(1, Game.Find("FirstScreen").GetComponent<CanvasGroup>().alpha);
        Run("click FirstScreen/DefaultDialog/FromAbout", "wait 1");
        Assert.False(Shown("FirstScreen"));
        Assert.True(Shown("Footer"));
    }

    [Fact]
    public void PlayOrderPutsTargetOneThenTheSavedTargetThenTheRest()
    {
        // Marker1 leads and the saved target 3 comes second. Marker2 is absent because egg2 is
        // collected, and Marker4 follows, so the order is [Marker1, Marker3, Marker4].
        Start("Main", "PwD=0", "sessionTargetIndex=3", "egg2=1");
        Assert.Equal(new[] { "Marker1", "Marker3", "Marker4" }, Order());
        // With the saved index deleted, a restart must choose a target, save its number, and put
        // that marker second in the order.
        PlayerPrefs.DeleteKey("sessionTargetIndex");
        Game.Start("Main");
        Assert.Equal("Marker" + PlayerPrefs.GetInt("sessionTargetIndex", -1), Order()[1]);
    }

    [Fact]
    public void FoundMarkersShowTheirEggByTargetType()
    {
        Start("Main", "PwD=0");
        // Finding marker 0 shows its egg and sets the hand animator to swipeTarget. Losing it
        // returns the animator to idle, and Marker1's egg stays hidden in this state.
        Run("see 0");
        Assert.True(Shown("Marker0/Egg"));
        Assert.Contains("Hand animator: swipeTarget", log.ToString());
        Run("lose 0", "see 1");
        Assert.False(Shown("Marker0/Egg"));
        Assert.Contains("Hand animator: idle", log.ToString());
        Assert.False(Shown("Marker1/Egg"));
        // Two finds and one loss of marker 0 must leave activeTrackables empty, so a repeated find
        // adds no second entry.
        Run("see 0", "see 0", "lose 0");
        Assert.Empty(EggTrackableEventHandler.activeTrackables);
    }

    [Fact]
    public void CollectingAnEggSavesItAndFillsTheCollection()
    {
        Start("Main", "PwD=0", "egg0=1");
        // Collecting Marker1 saves egg1=1 and drops Marker1 from the order at once. The collection
        // opens at exactly 3 seconds: hidden at 2.9, shown at 3.0.
        Run("see 1", "click Marker1/Egg/NestedEgg");
        Assert.Equal(1, PlayerPrefs.GetInt("egg1", 0));
        Assert.DoesNotContain("Marker1", Order());
        Run("wait 2.9");
        Assert.False(Shown("Collection"));
        Run("wait 0.1");
        Assert.True(Shown("Collection"));
        // After 1.5 s more, the marker shows its collected egg, slot 1 is filled and the
        // eggInCollection sound is logged. One further second brings the map notification.
        Run("wait 1.5");
        Assert.True(Shown("Marker1/Egg/CollectedEgg"));
        Assert.False(Shown("Marker1/Egg/NestedEgg"));
        Assert.True(Shown("Collection/Slot1/Egg"));
        Assert.Contains("SFX: eggInCollection", log.ToString());
        Run("wait 1");
        Assert.True(Shown("Footer/MapNotification"));

        // With egg1 collected and target 2 saved, collecting Marker2 must raise no map
        // notification even after 6 seconds.
        Start("Main", "PwD=0", "egg0=1", "egg1=1", "sessionTargetIndex=2");
        Run("see 2", "click Marker2/Egg/NestedEgg", "wait 6");
        Assert.True(Shown("Marker2/Egg/CollectedEgg"));
        Assert.False(Shown("Footer/MapNotification"));

        Start("Main", "PwD=0", "egg0=1", "egg2=1", "egg3=1", "egg4=1");
        // A second click on an egg already collected must not log an exception.
        Run("see 1", "click Marker1/Egg/NestedEgg", "click Marker1/Egg/NestedEgg");
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void CollectedEggsAreRememberedAndDeleteRevertsOne()
    {
        // egg3 saved as collected shows the collected egg and fills slot 3 from the start.
        // activeSelf reads each object's own flag, since its parents may be hidden.
        Start("Main", "PwD=0", "egg3=1");
        Assert.True(Game.Find("Marker3/Egg/CollectedEgg").activeSelf);
        Assert.False(Game.Find("Marker3/Egg/NestedEgg").activeSelf);
        Assert.True(Game.Find("Collection/Slot3/Egg").activeSelf);
        // Delete must write egg3 back to 0 and undo both changes.
        Marker(3).GetComponent<EggPersist>().Delete();
        Assert.Equal(0, PlayerPrefs.GetInt("egg3", 0));
        Assert.True(Game.Find("Marker3/Egg/NestedEgg").activeSelf);
        Assert.False(Game.Find("Collection/Slot3/Egg").activeSelf);
    }

    [Fact]
    public void FirstMiddleEggStartsAThirtyMinuteWindowKeptAcrossRestarts()
    {
        Start("Main", "PwD=0", "egg0=1");
        // Collecting a middle egg stores the window's start and end as pt-BR date strings, and the
        // end must be exactly the start plus 30 minutes.
        Run("see 1", "click Marker1/Egg/NestedEgg", "wait 0.1");
        CultureInfo ptBR = CultureInfo.CreateSpecificCulture("pt-BR");
        string start = PlayerPrefs.GetString("lastTimer_startTimeUTC", "");
        Assert.Equal(DateTime.Parse(start, ptBR).AddMinutes(30), DateTime.Parse(PlayerPrefs.GetString("lastTimer_endTimeUTC", ""), ptBR));

        // The end is moved to 2 s from now before a restart. Collecting the new head must not
        // start a new window, so the start time stays.
        PlayerPrefs.SetString("lastTimer_endTimeUTC", UtcTime(DateTime.UtcNow.AddSeconds(2)));
        Game.Start("Main");
        string head = Order()[0];
        // head[^1] is the marker's last character; for example, Marker3 gives "see 3".
        Run("see " + head[^1], "click " + head + "/Egg/NestedEgg");
        Assert.Equal(start, PlayerPrefs.GetString("lastTimer_startTimeUTC", ""));
        // Sleeping 2.1 s lets the real clock pass the saved end. After the game waits 10 s, a
        // single target is left, and collecting it makes Marker5 current.
        Thread.Sleep(2100);
        Run("wait 10");
        head = Assert.Single(Order());
        Run("see " + head[^1], "click " + head + "/Egg/NestedEgg");
        Assert.Equal(Marker(5), Targets.GetCurrent());
    }

    [Fact]
    public void SkipMovesTheCurrentTargetToTheBack()
    {
        Start("Main", "PwD=0", "sessionTargetIndex=3");
        string[] order = Order();
        // Skip moves the head to the back, so [a, b, c] becomes [b, c, a], while
        // sessionTargetIndex stays 3.
        Run("click Footer/Map", "click Map/Skip");
        Assert.Equal(order.Skip(1).Append(order[0]), Order());
        Assert.Equal(3, PlayerPrefs.GetInt("sessionTargetIndex", -1));
    }

    [Fact]
    public void MapShowsTheCurrentTargetAndClearsTheNotification()
    {
        Start("Main", "PwD=0", "egg0=1", "sessionTargetIndex=3");
        // Opening the map clears the notification and shows only pin 3 of pins 0 to 5. After Skip,
        // the new head's pin is shown instead.
        Run("see 1", "click Marker1/Egg/NestedEgg", "wait 6");
        Assert.True(Shown("Footer/MapNotification"));
        Run("click Footer/Map");
        Assert.False(Shown("Footer/MapNotification"));
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 6).Where(i => Shown("Map/Pin" + i)));
        Run("click Map/Skip");
        Assert.False(Shown("Map/Pin3"));
        Assert.True(Shown("Map/Pin" + Order()[0][^1]));
    }

    [Fact]
    public void FooterOpensOnePanelAndASecondChoiceGoesBackToTheCamera()
    {
        Start("Main", "PwD=0");
        // The footer keeps one panel open: choosing Collection closes About and HowToPlay.
        // Choosing it again closes it and switches the Camera toggle on.
        Run("click Footer/About", "click About/HowToPlay", "click Footer/Collection");
        Assert.True(Shown("Collection"));
        Assert.False(Shown("About"));
        Assert.False(Shown("HowToPlay"));
        Run("click Footer/Collection");
        Assert.False(Shown("Collection"));
        Assert.True(Game.Find("Footer/Camera").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ShareCameraHidesTheFooterUntilItCloses()
    {
        Start("Main", "PwD=0");
        RectTransform footer = (RectTransform)Game.Find("Footer").transform;
        // Share closes the collection, shows the overlay and slides the footer to y -160 within
        // 0.25 s with exactly one swoosh. Closing the overlay brings the footer back to 0.
        Run("click Footer/Collection", "click Footer/Share", "wait 0.25");
        Assert.False(Shown("Collection"));
        Assert.True(Shown("ShareOverlay"));
        Assert.Equal(-160, footer.anchoredPosition.y);
        Assert.Equal(1, Count("SFX: swoosh"));
        Run("click ShareOverlay/Close", "wait 0.25");
        Assert.False(Shown("ShareOverlay"));
        Assert.Equal(0, footer.anchoredPosition.y);
        // After the close and a direct EnableFooter(true), exactly one sweesh must have been
        // logged.
        FooterController.Instance.EnableFooter(true);
        Assert.Equal(1, Count("SFX: sweesh"));
    }

    [Fact]
    public void CollectionEggPopsInThenIdlesWithABoopWhileOpen()
    {
        Start("Main", "PwD=0", "egg0=1");
        Button slot = Game.Find("Collection/Slot0").GetComponent<Button>();
        Transform egg = Game.Find("Collection/Slot0/Egg").transform;
        // While the collection is open the slot is not interactable, and the egg grows from below
        // scale 1 to 1 within a second. Within 13 s at least one boop is logged.
        Run("click Footer/Collection");
        Assert.False(slot.interactable);
        Assert.True(egg.localScale.x < 1);
        Run("wait 1");
        Assert.Equal(1, egg.localScale.x);
        Run("wait 13");
        int boops = Count("SFX: eggInCollectionBoop");
        Assert.True(boops > 0);
        // Once back on the camera, a direct PlaySFXBoop must add no boop, and the slot must be
        // interactable again.
        Run("click Footer/Camera");
        egg.GetComponent<EggInCollectionAnimatorEvents>().PlaySFXBoop();
        Assert.Equal(boops, Count("SFX: eggInCollectionBoop"));
        Assert.True(slot.interactable);
    }

    [Fact]
    public void GoldenEggClipPlaysItsSounds()
    {
        Start("Main", "PwD=0", "egg0=1", "egg1=1", "egg2=1", "egg3=1", "egg4=1");
        // With eggs 0 to 4 collected, collecting at Marker5 must log the CollectEgg trigger, then
        // eggInCollection, then swoosh, in that order.
        Run("see 5", "click Marker5/Egg/NestedEgg");
        Assert.Contains("Marker5 animator: CollectEgg\n(sound) SFX: eggInCollection\n(sound) SFX: swoosh\n", log.ToString());
    }

    [Fact]
    public void TutorialLeadsFromTheFirstMarkerToTheMap()
    {
        Start("Main", "PwD=0");
        // The tutorial waits for the first collect on finding marker 0. Three seconds after
        // collecting it waits for the camera button, then the map button, then it is finished.
        Run("see 0");
        Assert.Equal(firstMarkerCollectWait, Tutorial);
        Run("click Marker0/Egg/NestedEgg", "wait 3");
        Assert.Equal(cameraButtonWait, Tutorial);
        Run("click Footer/Camera");
        Assert.Equal(mapButtonWait, Tutorial);
        Run("click Footer/Map");
        Assert.Equal(finished, Tutorial);
    }

    [Fact]
    public void HowToPlayPagesMoveByButtonsAndMarkers()
    {
        Start("Main", "PwD=0");
        Run("click Footer/About", "click About/HowToPlay");
        // Prev is hidden on the first page, and Next reaches the page whose Link opens Terms. The
        // Page2 marker jumps to the last page, which has the map icon, no link and only its own
        // toggle on.
        Assert.False(Shown("HowToPlay/Prev"));
        Run("click HowToPlay/Next");
        Assert.Equal("Collect the eggs", Text("HowToPlay/Title"));
        Run("click HowToPlay/Link");
        Assert.True(Shown("Terms"));
        Run("click HowToPlay/Page2");
        Assert.Equal("Follow the map", Text("HowToPlay/Title"));
        Assert.Equal("map", Game.Find("HowToPlay/Icon").GetComponent<Image>().sprite.name);
        Assert.False(Shown("HowToPlay/Link"));
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => Game.Find("HowToPlay/Page" + i).GetComponent<Toggle>().isOn));
        // From there Prev, Next, Next passes the last page and closes the panel.
        Run("click HowToPlay/Prev", "click HowToPlay/Next", "click HowToPlay/Next");
        Assert.False(Shown("HowToPlay"));
    }

    [Fact]
    public void FirstMarkerAgainAfterTheTutorialOffersAReset()
    {
        Start("Main", "PwD=0", "egg0=1");
        // The reset offer must stay hidden on finding marker 0 until the tutorial is finished. No
        // only hides it, while Yes deletes PwD and returns to the first screen's Start.
        Run("see 0");
        Assert.False(Shown("ResetCanvas"));
        TutorialManager.instance.currentEvent = finished;
        Run("see 0");
        Assert.True(Shown("ResetCanvas"));
        Run("click ResetCanvas/No");
        Assert.False(Shown("ResetCanvas"));
        Run("see 0", "click ResetCanvas/Yes");
        Assert.Equal(-1, PlayerPrefs.GetInt("PwD", -1));
        Assert.True(Shown("FirstScreen/DefaultDialog/Start"));
    }

    [Fact]
    public void MainMusicAndEachEffectPlay()
    {
        Start("Main", "PwD=0");
        // Main music must be logged at start, and playing each SFXType must make its line the last
        // one logged.
        Assert.Contains("(sound) Music: main music", log.ToString());
        foreach (SFXType sfx in Enum.GetValues<SFXType>())
        {
            Audio.Instance.PlaySFX(sfx);
            Assert.EndsWith("(sound) SFX: " + sfx + "\n", log.ToString());
        }
    }
}
