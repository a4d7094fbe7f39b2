using UnityEngine;

/// <summary>
/// The map shows the pin of the current target: one pin per target of the complete list, in its order.
/// </summary>
public class MapControl : MonoBehaviour
{
    public static MapControl instance { get; private set; }

    [SerializeField] public bool enabled = false;

    [SerializeField]
    private GameObject[] pins;

    private void Awake()
    {
        instance = this;
    }

    // Runs only while the map is open, so a skip shows the next target at once.
    void Update()
    {
        GameObject current = EggTargetsController.instance.GetCurrent();
        for (int i = 0; i < pins.Length; i++)
            pins[i].SetActive(EggTargetsController.instance.completeTargetList[i] == current);
    }

    public void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
        enabled = enable;
        if (enable)
            SetNotificationActive(false);
    }

    public void SetNotificationActive(bool value)
    {
        FooterController.Instance.SetMapNotificationActive(value);
    }
}
