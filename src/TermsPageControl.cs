/*
 * Closes the terms page by deactivating its own object.
 */
using UnityEngine;

public class TermsPageControl : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
