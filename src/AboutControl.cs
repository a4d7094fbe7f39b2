/*
 * A panel that shows or hides its object and records that in enabled.
 */
using UnityEngine;

public class AboutControl : MonoBehaviour
{
    [SerializeField] public bool enabled = false;

    public void EnablePanel(bool enable)
    {
        gameObject.SetActive(enable);
        enabled = enable;
    }
}
