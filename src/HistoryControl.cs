using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The intro story of the first screen. Its last button loads the main scene.
/// </summary>
public class HistoryControl : MonoBehaviour
{
    public static HistoryControl instance { get; private set; }

    [SerializeField]
    private GameObject story;

    private void Awake()
    {
        instance = this;
    }

    public void StartHistory()
    {
        story.SetActive(true);
    }

    public void LoadMainScene()
    {
        SceneManager.LoadScene("Main");
    }
}
