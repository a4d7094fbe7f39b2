/*
 * Decides which tracked egg the player should collect next. Depending on the stored PwD choice it
 * works on the PwD list or the complete list. It builds targetSortedList by shuffling the
 * uncollected middle targets, then puts the saved session target in front of them and the second
 * target in front of that. The first and last entries of completeTargetList are fixed bookends
 * that take priority before and after the sorted list. Collecting the head advances the list,
 * saves its index and starts a stored countdown that trims the list when it expires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Serialization;

public class EggTargetsController : MonoBehaviour
{
    [SerializeField, FormerlySerializedAs("targetList")]
    public GameObject[] completeTargetList;
    [SerializeField]
    public GameObject[] pwDTargetList;
    [SerializeField]
    private bool isPwD = false;
    private GameObject[] targetList;
    [SerializeField]
    public GameObject firstTarget;
    [SerializeField]
    public GameObject lastTarget;
    
    [SerializeField]
    private List<GameObject> targetSortedList;
    [SerializeField]
    private AudioClip mainClip;

    public enum targetType
    {
        NONE,
        first,
        firstRepeat,
        current,
        last,
        lastRepeat,
        notCurrent,
        notCurrentRepeat
    }

    public static EggTargetsController instance { get; private set; }

    [SerializeField]
    private float lastTargetMinutesTime = 3;
    [SerializeField]
    private double remainingTime;
    private DateTime startTime, endTime;

    private Coroutine lastTargetTimerCoroutine = null;

    private void Awake() {
        instance = this;
        // firstTarget and lastTarget always come from completeTargetList, even when the PwD list
        // is active.
        firstTarget = completeTargetList[0];
        lastTarget = completeTargetList[completeTargetList.Length - 1];
        // -1 means no choice has been stored yet. Only 1 selects the PwD list.
        isPwD = PlayerPrefs.GetInt("PwD", -1) == 1;
    }

    void Start()
    {
        Audio.Instance.PlayMusic(mainClip);

        bool timeUp = false;
        string endTimePrefs = PlayerPrefs.GetString("lastTimer_endTimeUTC", string.Empty);
        if(endTimePrefs != string.Empty){
            // The end time is stored as a pt-BR formatted string, so it is parsed with the same
            // culture.
            endTime = DateTime.Parse( endTimePrefs, System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            DateTime currentTime = DateTime.UtcNow;
            int timeToEnd = System.DateTime.Compare(currentTime, endTime);
            // Compare returns 0 or more once the current time reaches the end time. An already
            // expired window therefore blocks initialization.
            timeUp = timeToEnd >= 0;
        }

        // Initialization also needs a stored PwD choice of 0 or 1. Without one, Initialize runs
        // later through SetAsPwD or UnsetAsPwD.
        if(!timeUp && PlayerPrefs.GetInt("PwD", -1) != -1){
            Initialize();
        }else{
            Debug.LogError("Didn't initialize because of timeUp " + timeUp + " or missing PwD: " + PlayerPrefs.GetInt("PwD", -1));
        }
    }

    public void SetAsPwD(){
        PlayerPrefs.SetInt("PwD", 1);
        isPwD = true;
        Initialize();
    }
    public void UnsetAsPwD(){
        PlayerPrefs.SetInt("PwD", 0);
        isPwD = false;
        Initialize();
    }

    public void Initialize()
    {
        if(isPwD)
        {
            targetList = pwDTargetList;
        }
        else
        {
            targetList = completeTargetList;
        }

        targetSortedList.Clear();
        int index = PlayerPrefs.GetInt("sessionTargetIndex", -1);
        List<GameObject> randomList = new List<GameObject>();
        // Only indices 2 through Length-2 are shuffled; the saved session index is skipped so it
        // is not added twice. For example, with 6 targets and a session index of 3, only the
        // uncollected ones of 2 and 4 enter randomList.
        for (int i = 2; i < targetList.Length - 1; i++)
        {
            if (!targetList[i].GetComponent<EggPersist>().Collected && index != i)
            {
                randomList.Add(targetList[i]);
            }
        }

        // max is captured once because randomList shrinks on each pass. Taking a random element
        // and removing it each time gives a uniformly random order.
        for (int i = 0, max = randomList.Count; i < max; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, randomList.Count);
            targetSortedList.Add(randomList[randomIndex]);
            randomList.RemoveAt(randomIndex);
        }

        if (index != -1)
        {
            // The saved session target goes first without a Collected check.
            targetSortedList.Insert(0, targetList[index]);
        }
        else
        {
            //sets the index as 'none', resetting the index for the next one
            UpdateSessionTargetIndex();
        }

        // Inserted after the session target so it lands at index 0, unless it is the session target.
        if (!targetList[1].GetComponent<EggPersist>().Collected && index != 1)
        {
            targetSortedList.Insert(0, targetList[1]);
        }

        if (lastTargetTimerCoroutine != null)
        {
            // Stopping the timer and clearing its handle lets the next collected egg start a fresh
            // timer through EggCollected.
            StopCoroutine(lastTargetTimerCoroutine);
            lastTargetTimerCoroutine = null;
        }
    }

    #region Last Target Timer
    /// <summary>
    /// The first call stores start and end times, with the end lastTargetMinutesTime after start.
    /// Later calls reuse the stored times, so the window survives restarts.
    /// </summary>
    public IEnumerator StartLastTargetTimer()
    {
        yield return null;

        string startTimePrefs = PlayerPrefs.GetString("lastTimer_startTimeUTC", string.Empty);
        string endTimePrefs = PlayerPrefs.GetString("lastTimer_endTimeUTC", string.Empty);
        // Only the start key is checked, because both keys are written together below. For
        // example, a start at 12:00 UTC with lastTargetMinutesTime 3 gives an end of 12:03.
        if (startTimePrefs == string.Empty)
        {
            startTime = DateTime.UtcNow;
            endTime = startTime.AddMinutes(lastTargetMinutesTime);
            PlayerPrefs.SetString("lastTimer_startTimeUTC", startTime.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR")));
            PlayerPrefs.SetString("lastTimer_endTimeUTC", endTime.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR")));
        }
        else
        {
            startTime = DateTime.Parse(startTimePrefs, System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            endTime = DateTime.Parse(endTimePrefs, System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
        }
        // The handle is kept so EggCollected does not start a second timer and Initialize can stop
        // this one.
        lastTargetTimerCoroutine = 
            StartCoroutine(
                LastTargetTimer()
            );
    }

    private IEnumerator LastTargetTimer()
    {
        bool timeUp = false;

        DateTime currentTime = DateTime.UtcNow;
        int timeToEnd = System.DateTime.Compare(currentTime, endTime);
        timeUp = timeToEnd >= 0;

        // If the stored end has already passed, the list is cleared at once instead of being
        // trimmed.
        if(timeUp){
            OnStopLastTargetTimer(true);
            Debug.Log("<b>LastTargetTimer: timeUp From Start</b>");
        }else{
            while (!timeUp)
            {
                // The timer polls every 10 s, so expiry can be noticed up to 10 s late.
                // remainingTime is zero or negative on the last pass.
                yield return new WaitForSeconds(10f);

                currentTime = DateTime.UtcNow;
                timeToEnd = System.DateTime.Compare(currentTime, endTime);
                timeUp = timeToEnd >= 0;
                remainingTime = endTime.Subtract(currentTime).TotalSeconds;            
                Debug.Log("<b>Remaining: " + remainingTime + "</b>");
            }
            Debug.Log("<b>LastTargetTimer: timeUp</b>");
            OnStopLastTargetTimer(false);
        }
    }

    /// <summary>
    /// With clearList true the list is emptied, so GetCurrent falls through to the last target.
    /// With false only the head remains; for example, [a, b, c] becomes [a].
    /// </summary>
    public void OnStopLastTargetTimer(bool clearList)
    {
        if (clearList)
        {
            targetSortedList.Clear();
        }
        else
        {
            if (targetSortedList.Count >= 2)
            {
                targetSortedList.RemoveRange(1, targetSortedList.Count - 1);
            }
        }
    }
    #endregion

#region  Manipulate TargetSortedList and Index
    /// <summary>
    /// Rotates the head to the back and saves the new head as the session target. With a single
    /// entry, the list is unchanged.
    /// </summary>
    public void SkipCurrentTarget()
    {
        if (targetSortedList.Count == 0)
        {
            return;
        }

        GameObject obj = targetSortedList[0];
        targetSortedList.RemoveAt(0);
        targetSortedList.Add(obj);
        UpdateSessionTargetIndex();
    }

    /// <summary>
    /// Checks run in this order: the first target, then the last, then the head of the sorted list,
    /// which counts only once the first target is collected. Any other target is notCurrentRepeat
    /// or notCurrent, depending on its own flag. An uncollected last target counts as last only
    /// when the first is collected and the list is empty; otherwise it falls through to those final
    /// checks. NONE is never returned.
    /// </summary>
    public targetType TargetType(GameObject target)
    {
        if (target == firstTarget)
        {
            if (firstTarget.GetComponent<EggPersist>().Collected)
            {
                return targetType.firstRepeat;
            }
            return targetType.first;
        }
        else if (target == lastTarget)
        {
            if (lastTarget.GetComponent<EggPersist>().Collected)
            {
                return targetType.lastRepeat;
            }
            else if (firstTarget.GetComponent<EggPersist>().Collected && targetSortedList.Count == 0)
            {
                return targetType.last;
            }
        }
        else if (firstTarget.GetComponent<EggPersist>().Collected && targetSortedList.Count > 0 && (target == targetSortedList[0]))
        {
            return targetType.current;
        }

        if(target.GetComponent<EggPersist>().Collected)
        {
            return targetType.notCurrentRepeat;
        }

        return targetType.notCurrent;
    }


    public void EggCollected(GameObject egg)
    {
        // The fixed first and last targets neither change the list nor start the timer.
        if(egg == firstTarget || egg == lastTarget){
            return;
        }

        if(targetSortedList.Count > 0 && egg == targetSortedList[0])
        {
            targetSortedList.RemoveAt(0);
            UpdateSessionTargetIndex();
        }else{
            Debug.LogError("EggTargetsController: ERROR - Collected NOT current Egg");
        }

        // Only Initialize clears the handle. Once the timer has run out, later collections
        // therefore do not restart it.
        if (lastTargetTimerCoroutine == null)
        {
            StartCoroutine(StartLastTargetTimer());
        }
    }

    /// <summary>
    /// Saves the head's position within targetList, or -1 when the list is empty. A head missing
    /// from targetList leaves the stored index unchanged.
    /// </summary>
    private void UpdateSessionTargetIndex()
    {
        if (targetSortedList.Count > 0)
        {
            int newIndex = Array.FindIndex(targetList, (GameObject target) => targetSortedList[0] == target);
            if (newIndex != -1)
            {
                PlayerPrefs.SetInt("sessionTargetIndex", newIndex);
                Debug.Log("UpdateSessionTargetIndex - " + newIndex);
            }
        } else
        {
            PlayerPrefs.SetInt("sessionTargetIndex", -1);
            Debug.Log("RESET UpdateSessionTargetIndex -1");
        }
    }
    #endregion

    /// <summary>
    /// Returns the egg to seek: the first target until it is collected, then the head of the list,
    /// then the last target until it is collected, and otherwise null.
    /// </summary>
    public GameObject GetCurrent()
    {
        if (!firstTarget.GetComponent<EggPersist>().Collected)
        {
            return firstTarget;
        }
        else if (targetSortedList.Count > 0)
        {
            return targetSortedList[0];
        }
        else if (!lastTarget.GetComponent<EggPersist>().Collected)
        {
            return lastTarget;
        }
        return null;
    }
}
