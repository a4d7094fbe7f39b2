using UnityEngine;

/// <summary>
/// The share overlay over the camera; the footer slides out while it shows.
/// </summary>
public class CameraControl : MonoBehaviour
{
    public void CameraPictureShareMode(bool value)
    {
        gameObject.SetActive(value);
        FooterController.Instance.EnableFooter(!value);
    }
}
