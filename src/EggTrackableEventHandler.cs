/*
 * Reacts to Vuforia tracking changes on an image target. When the target is found, it asks
 * EggTargetsController what role the target has and shows the target's children only for some
 * roles, while also nudging the tutorial. When the target is lost, it hides them. A static list
 * records which targets currently have their children shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class EggTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{

    private TrackableBehaviour mTrackableBehaviour;
    public static List<GameObject> activeTrackables;

    public ResetPlayerPrefs resetGameCanvas;

    void Start()
    {
        // Each handler's Start replaces the shared static list with a new empty one.
        activeTrackables = new List<GameObject>();
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            // Registering makes Vuforia call OnTrackableStateChanged on every status change of
            // this target.
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // DETECTED, TRACKED and EXTENDED_TRACKED count as found. Every other status counts as
        // lost.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    private void OnTrackingFound()
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");

        // The role is computed fresh on each detection, so it follows the controller's current
        // list.
        switch (EggTargetsController.instance.TargetType(gameObject))
        {
            // For first, current and last, the egg is shown and the pointing step of the tutorial
            // is completed. Then, if the tutorial is at the collect wait, the hand switches to the
            // swipe animation.
            case EggTargetsController.targetType.first:
                Debug.Log("Trackable is First");
                SetTrackableActive(true);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerPointingWait)
                    TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.firstMarkerPointingDone);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerCollectWait)
                    TutorialManager.instance.SetHandAnimationTrigger("swipeTarget");
                break;

            case EggTargetsController.targetType.firstRepeat:
                // A collected first target opens the reset canvas only once the tutorial has
                // finished. Its own children stay hidden.
                if(resetGameCanvas && TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.finished)
                {
                    resetGameCanvas.gameObject.SetActive(true);
                }
                Debug.Log("Trackable is First already in Collection");
                break;

            case EggTargetsController.targetType.current:
                Debug.Log("Trackable is Current");
                SetTrackableActive(true);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerPointingWait)
                    TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.firstMarkerPointingDone);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerCollectWait)
                    TutorialManager.instance.SetHandAnimationTrigger("swipeTarget");
                break;

            case EggTargetsController.targetType.last:
                Debug.Log("Trackable is Last");
                SetTrackableActive(true);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerPointingWait)
                    TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.firstMarkerPointingDone);
                if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerCollectWait)
                    TutorialManager.instance.SetHandAnimationTrigger("swipeTarget");
                break;

            case EggTargetsController.targetType.lastRepeat:
                Debug.Log("Trackable is Last Repeat");
                SetTrackableActive(true);
                break;

            // An uncollected target that is not current stays hidden.
            case EggTargetsController.targetType.notCurrent:
                Debug.Log("Trackable is not Current");
                break;

            case EggTargetsController.targetType.notCurrentRepeat:
                Debug.Log("Trackable is not current already in Collection");
                // A collected target that is not the current one is shown again.
                SetTrackableActive(true);
                break;

            default:
                Debug.Log("Trackable is NONE");
                break;
        }
    }

    private void OnTrackingLost()
    {
        // The egg is always hidden on loss, whatever role the target has.
        SetTrackableActive(false);

        // Because && binds tighter than ||, the hand goes back to idle for first or last targets
        // at any tutorial step, but for the current target only during the collect wait.
        if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerCollectWait
            && EggTargetsController.instance.TargetType(gameObject) == EggTargetsController.targetType.current
            || EggTargetsController.instance.TargetType(gameObject) == EggTargetsController.targetType.first
            || EggTargetsController.instance.TargetType(gameObject) == EggTargetsController.targetType.last)
            TutorialManager.instance.SetHandAnimationTrigger("idle");
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

    //sets the Trackable child transforms active or inactive, showing or hiding the eggs
    private void SetTrackableActive(bool value)
    {
        // Toggles every direct child of the target, which shows or hides the eggs placed on it.
        for (int i = 0; i < this.transform.childCount; i++)
            this.transform.GetChild(i).gameObject.SetActive(value);

        Debug.Log("SetTrackableActive: " + value);

        // A show adds an entry only if none is present, so one hide removes it.
        if (value)
        {
            if (!activeTrackables.Contains(this.gameObject))
                activeTrackables.Add(this.gameObject);
        }
        else
        {
            activeTrackables.Remove(this.gameObject);
        }
    }
}
