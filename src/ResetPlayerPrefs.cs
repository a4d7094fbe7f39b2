using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The reset canvas: confirming erases all progress and starts over at the first screen.
/// </summary>
public class ResetPlayerPrefs : MonoBehaviour
{
    public void ConfirmReset()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Start");
    }

    public void CancelReset()
    {
        gameObject.SetActive(false);
    }
}
