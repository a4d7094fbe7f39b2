using UnityEngine;

/// <summary>
/// The collection panel, whose slots hold the collection eggs.
/// </summary>
public class CollectionControl : MonoBehaviour
{
    public static CollectionControl instance { get; private set; }

    [SerializeField] public bool enabled = false;

    private void Awake()
    {
        instance = this;
    }

    public void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
        enabled = enable;
    }
}
