using System;
using UnityEngine;
using Vuforia;

/// <summary>
/// Leads the player through the first egg. Each step waits for the event named after it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public enum TutorialEventType
    {
        firstMarkerPointingWait,
        firstMarkerPointingDone,
        firstMarkerCollectWait,
        firstMarkerCollectDone,
        cameraButtonWait,
        cameraButtonDone,
        mapButtonWait,
        mapButtonDone,
        finished
    }

    public static TutorialManager instance { get; private set; }

    public TutorialEventType currentEvent = TutorialEventType.firstMarkerPointingWait;

    [SerializeField]
    private Animator handAnimator;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Moves on at once to the step after the one sent; finished stays finished.
    /// </summary>
    public void SendTutorialEvent(TutorialEventType tutorialEvent)
    {
        currentEvent = (TutorialEventType)Math.Min((int)tutorialEvent + 1, (int)TutorialEventType.finished);
        Debug.Log("Tutorial: " + currentEvent);
    }

    public void SetHandAnimationTrigger(string trigger)
    {
        handAnimator.SetTrigger(trigger);
    }

    public void PauseVuforia(bool pause)
    {
        VuforiaBehaviour.Instance.enabled = !pause;
    }
}
