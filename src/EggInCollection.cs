/*
 * Animates an egg shown in the collection. On enable it pops in from zero scale with an elastic
 * tween and then loops random animator triggers until it is disabled. It also blocks the parent
 * Button on enable and unblocks it on disable, once the button reference has been cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EggInCollection : MonoBehaviour
{
    private Button parentButton;

    private const float MIN_ANIM_WAIT_TIME = 3f;
    private const float MAX_ANIM_WAIT_TIME = 10f;

    private Animator animator;

    private Coroutine coroutine = null;

    private void Awake() {
        if (parentButton == null)
            parentButton = transform.parent.GetComponent<Button>();
        
        animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        // The button is toggled only when it was already cached. If the reference is null, this
        // call looks it up again instead, so no toggle happens on that call.
        if (parentButton == null)
            parentButton = transform.parent.GetComponent<Button>();
        else
            parentButton.interactable = false;

        transform.localScale = Vector3.zero;
        transform.DOScale(1, 1f)
            .SetEase(Ease.OutElastic)
            .OnComplete( () => 
                { 
                    // The random-animation loop starts only after the one-second pop-in tween
                    // finishes. OnDisable stops it through this stored handle.
                    coroutine = StartCoroutine(nameof(RandomAnimations));
                }
            );
    }

    void OnDisable()
    {
        if (parentButton == null)
            parentButton = transform.parent.GetComponent<Button>();
        else
            parentButton.interactable = true;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // Turning off the animator halts any trigger still playing. RandomAnimations turns it back
        // on when it next starts.
        animator.enabled = false;
    }

    private IEnumerator RandomAnimations()
    {
        animator.enabled = true;
        // The first wait (0 to 3 s) is shorter than the later ones (3 to 10 s), so the egg moves
        // soon after it appears.
        yield return new WaitForSeconds(
            Random.Range(0f, MIN_ANIM_WAIT_TIME)
        );
        PlayRandomAnimation();
        
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(
                Random.Range(MIN_ANIM_WAIT_TIME, MAX_ANIM_WAIT_TIME)
            );            
            PlayRandomAnimation();
        }

    }

    private void PlayRandomAnimation()
    {
        // The integer overload of Random.Range excludes the upper bound. So rand is 0 to 3, and
        // each of the four triggers has an equal chance.
        int rand = Random.Range(0,4);
        switch (rand)
        {
            case 0:
                animator.SetTrigger("leftRight");
                break;
            case 1:
                animator.SetTrigger("jump");
                break;
            case 2:
                animator.SetTrigger("jumpLeft");
                break;
            case 3:
                animator.SetTrigger("jumpRight");
                break;
        }
    }
}
