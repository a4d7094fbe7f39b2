/*
 * Checks the rules under the jobs by seeding saved progress and starting the main scene. It then
 * calls EggTargetsController, TutorialManager and TutorialPageControl directly, or reads their
 * private state through Play's helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;
using static EggTargetsController.targetType;
using static Play;

// The rules the jobs rest on.
public class RuleTests
{
    [Fact]
    public void TargetTypeFollowsTheFirstTheOrderAndWhatIsCollected()
    {
        Start("Main", "PwD=0", "sessionTargetIndex=3");
        // With nothing collected, Marker0 is first and the others are notCurrent. With egg0 and
        // egg2 collected and index 3 saved, Marker0 becomes firstRepeat, the head Marker1 is
        // current and Marker2 is notCurrentRepeat.
        Assert.Equal(new[] { first, notCurrent, notCurrent }, new[] { 0, 1, 5 }.Select(i => Targets.TargetType(Marker(i))));
        Start("Main", "PwD=0", "egg0=1", "egg2=1", "sessionTargetIndex=3");
        Assert.Equal(new[] { firstRepeat, current, notCurrentRepeat, notCurrent, notCurrent }, new[] { 0, 1, 2, 3, 5 }.Select(i => Targets.TargetType(Marker(i))));
        // Marker5 is last once eggs 0 to 4 are collected, and lastRepeat once egg5 is.
        Start("Main", "PwD=0", "egg0=1", "egg1=1", "egg2=1", "egg3=1", "egg4=1");
        Assert.Equal(last, Targets.TargetType(Marker(5)));
        Start("Main", "PwD=0", "egg5=1");
        Assert.Equal(lastRepeat, Targets.TargetType(Marker(5)));
    }

    [Fact]
    public void InitializeResetsTheSavedIndexWhenNothingIsLeftToShuffle()
    {
        // With eggs 2 to 4 collected only Marker1 is left, and the saved index must become -1;
        // reading with default 0 tells that from an unset key.
        Start("Main", "PwD=0", "egg2=1", "egg3=1", "egg4=1");
        Assert.Equal(new[] { "Marker1" }, Order());
        Assert.Equal(-1, PlayerPrefs.GetInt("sessionTargetIndex", 0));
    }

    [Fact]
    public void SavedTargetOneIsInTheOrderOnceSoTheLastTargetFollowsIt()
    {
        // Saved index 1 names the leading Marker1, yet it appears once. Collecting it empties the
        // order and makes Marker5 current.
        Start("Main", "PwD=0", "egg0=1", "egg2=1", "egg3=1", "egg4=1", "sessionTargetIndex=1");
        Assert.Equal(new[] { "Marker1" }, Order());
        Run("see 1", "click Marker1/Egg/NestedEgg");
        Assert.Equal(Marker(5), Targets.GetCurrent());
    }

    [Fact]
    public void StartLeavesTheOrderEmptyWithoutPwDOrAfterTheWindow()
    {
        // Without PwD, or with an end time one minute past, the order stays empty despite a saved
        // index.
        Start("Main", "sessionTargetIndex=3");
        Assert.Empty(Order());
        Start("Main", "PwD=0", "sessionTargetIndex=3", "lastTimer_endTimeUTC=" + UtcTime(DateTime.UtcNow.AddMinutes(-1)));
        Assert.Empty(Order());
    }

    [Fact]
    public void WindowEndKeepsTheHeadOrClearsTheOrder()
    {
        Start("Main", "PwD=0", "sessionTargetIndex=3");
        // Passing false trims the order to its head, and passing true clears it.
        Targets.OnStopLastTargetTimer(false);
        Assert.Equal(new[] { "Marker1" }, Order());
        Targets.OnStopLastTargetTimer(true);
        Assert.Empty(Order());

        // The window started 40 minutes ago and ended 10 minutes ago, so collecting a middle egg
        // must clear the order and make Marker5 current.
        Start("Main", "PwD=0", "egg0=1", "lastTimer_startTimeUTC=" + UtcTime(DateTime.UtcNow.AddMinutes(-40)));
        PlayerPrefs.SetString("lastTimer_endTimeUTC", UtcTime(DateTime.UtcNow.AddMinutes(-10)));
        Run("see 1", "click Marker1/Egg/NestedEgg", "wait 0.1");
        Assert.Empty(Order());
        Assert.Equal(Marker(5), Targets.GetCurrent());
    }

    [Fact]
    public void FirstAndLastEggsLeaveTheOrderAndTheWindowAlone()
    {
        Start("Main", "PwD=0", "sessionTargetIndex=3");
        string[] order = Order();
        // Collecting at Marker0 and Marker5 must leave the order unchanged and write no window
        // start.
        Targets.EggCollected(Marker(0));
        Targets.EggCollected(Marker(5));
        Run("wait 0.1");
        Assert.Equal(order, Order());
        Assert.Equal("", PlayerPrefs.GetString("lastTimer_startTimeUTC", ""));
    }

    [Fact]
    public void TrackingPausesOffTheCameraOnlyOnceTheTutorialIsFinished()
    {
        Start("Main", "PwD=0");
        // Before the tutorial is finished, leaving the camera keeps VuforiaBehaviour enabled.
        // Afterwards "see 0" is refused with "tracking is paused" logged, and returning to the
        // camera enables tracking again.
        Run("click Footer/About");
        Assert.True(VuforiaBehaviour.Instance.enabled);
        Run("click Footer/Camera");
        TutorialManager.instance.currentEvent = TutorialManager.TutorialEventType.finished;
        Run("click Footer/About", "see 0");
        Assert.Contains("tracking is paused", log.ToString());
        Run("click Footer/Camera");
        Assert.True(VuforiaBehaviour.Instance.enabled);
    }

    [Fact]
    public void HowToPlayWithMorePageMarkersThanPagesIsLeftAlone()
    {
        Start("Main", "PwD=0");
        // Removing the first page info leaves more page markers than pages. The panel must then
        // log the mismatch and keep its first title.
        TutorialPageControl pages = Game.Find("HowToPlay").GetComponent<TutorialPageControl>();
        ((List<TutorialPageInfo>)Field(pages, "pageInfoList")).RemoveAt(0);
        Run("click Footer/About", "click About/HowToPlay");
        Assert.Contains("Number of markers != from number of pages", log.ToString());
        Assert.Equal("Find the markers", Text("HowToPlay/Title"));
    }
}
