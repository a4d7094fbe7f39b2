using UnityEngine;

/// <summary>
/// An egg in its collection slot.
/// </summary>
public class SpawnableInCollection : MonoBehaviour
{
    public CollectionDecoration.DecorationType decorationType;

    public void EnableAsNew()
    {
        gameObject.SetActive(true);
    }
}
