/*
 * Plays the game's sound: Awake publishes the component as Instance, PlayMusic swaps the music
 * source's clip and restarts it, and PlaySFX plays, as a one-shot, the clip at the SFXType's index
 * in sfxClips.
 */
using UnityEngine;

public enum SFXType
{
    button,
    sweesh,
    swoosh,
    eggInCollection,
    eggInCollectionBoop
}

public class Audio : MonoBehaviour
{
    public static Audio Instance { get; private set; }

    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource sfxSource;
    /// <summary>
    /// One clip per SFXType, in its order.
    /// </summary>
    [SerializeField]
    private AudioClip[] sfxClips;

    private void Awake()
    {
        Instance = this;
    }

    public void PlaySFX(SFXType type)
    {
        sfxSource.PlayOneShot(sfxClips[(int)type]);
    }

    public void PlayMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }
}
