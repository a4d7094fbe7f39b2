/*
 * Animator-event hooks that play the egg-hide and dismiss sound effects.
 */
using UnityEngine;

public class GoldenEggAnimatorEvents : MonoBehaviour
{
    public void PlaySFXEggHide()
    {
        Audio.Instance.PlaySFX(SFXType.eggInCollection);
    }    
    public void PlaySFXDismiss()
    {
        Audio.Instance.PlaySFX(SFXType.swoosh);
    }
}
