/*
 * Plays the collection sequence when CollectEgg is called. It fires the animator trigger, moves
 * the tutorial on if it was waiting for the first collect, and then, after fixed delays, opens the
 * collection footer and swaps the nested egg for the collected one. It then reveals the matching
 * collection entry as new. Awake copies this component's decoration type onto that entry, so the
 * two agree before any collection runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EggCollect : MonoBehaviour
{
    [SerializeField]
    private GameObject NestedEgg;
    [SerializeField]
    private GameObject CollectedEgg;
    [SerializeField]
    private SpawnableInCollection CollectionEgg;
    [SerializeField]
    public CollectionDecoration.DecorationType decorationType;
    public Animator eggCollectAnimator;

    private Coroutine getEggCoroutine= null;

    private void Awake() {
        CollectionEgg.decorationType = this.decorationType;
    }
	public void CollectEgg() {
        Debug.Log("Collecting the Egg: " + this.name);

        // The whole sequence takes about 5.5 seconds: 3 s, then 1.5 s, then 1 s.
        getEggCoroutine = StartCoroutine(GetEggToCollection());
	}

    private IEnumerator GetEggToCollection()
    {
        eggCollectAnimator.SetTrigger("CollectEgg");

        if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.firstMarkerCollectWait)
            TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.firstMarkerCollectDone);

        yield return new WaitForSeconds(3f);

        FooterController.Instance.ToggleCollection(true);

        yield return new WaitForSeconds(1.5f);
        NestedEgg.SetActive(false);

        CollectedEgg.SetActive(true);

        CollectionEgg.EnableAsNew();
        Audio.Instance.PlaySFX(SFXType.eggInCollection);

        yield return new WaitForSeconds(1f);

        // Every decoration type except uniao raises the map notification one second after the egg
        // lands in the collection.
        if (decorationType != CollectionDecoration.DecorationType.uniao)
        {
            MapControl.instance.SetNotificationActive(true);
        }
    }
}
