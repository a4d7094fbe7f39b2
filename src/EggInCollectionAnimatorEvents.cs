/*
 * Animator-event hook that plays the boop sound only while the collection controller component is
 * enabled.
 */
using UnityEngine;

public class EggInCollectionAnimatorEvents : MonoBehaviour
{
    public void PlaySFXBoop()
    {
        if(CollectionControl.instance.enabled)
            Audio.Instance.PlaySFX(SFXType.eggInCollectionBoop);
    }
}
