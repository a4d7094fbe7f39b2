using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPageControl : MonoBehaviour
{

    [SerializeField] private GameObject termsOfServicePanel;

    [SerializeField] Image icon;
    [SerializeField] Text title;
    [SerializeField] Text message;
    [SerializeField] GameObject termsLink;

    [SerializeField] GameObject prev;
    [SerializeField] GameObject next;
    [SerializeField] List<Toggle> pageMarkerList;
    [SerializeField] List<TutorialPageInfo> pageInfoList;

    private int currentPage;

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Runs before Start on the first activation, so Initialize runs twice then; each later Show
    /// restarts at page 0.
    /// </summary>
    void OnEnable()
    {
        Initialize();
    }

    void Initialize()
    {
        Debug.Log("Initialize: TutorialPageControl was Initialized");

        // Check if the amount of page markers does not equal the number of pages.
        if (pageInfoList.Count != pageMarkerList.Count)
        {
            Debug.LogError("TutorialPageControl: Number of markers != from number of pages.");
            // SetActivePage indexes both lists with one number, so on a mismatch the panel is left
            // untouched.
            return;
        }

        // Reset all the page markers.
        foreach (Toggle marker in pageMarkerList)
        {
            // currentPage keeps its value across re-enabling, and SetActivePage clears only that
            // one marker, so every marker is cleared here.
            marker.isOn = false;
        }

        // Set active the first content page.
        SetActivePage(0);
    }

    void SetActivePage(int pageNumber)
    {
        if (pageNumber < 0 || pageNumber >= pageInfoList.Count)
        {
            Debug.LogError("TutorialPageControl: Attempted to switch to a non-existent page.");
            return;
        }

        if (pageNumber == 0)
        {
            // Hide the previous button on the first page.
            prev.SetActive(false);
        }
        else
        {
            prev.SetActive(true);
        }

        // Stays visible on the last page, where Next closes the panel.
        next.SetActive(true);

        // Disable the page marker of the previous page, and enable the page marker of the pageNumber page.
        pageMarkerList[currentPage].isOn = false;
        // Clearing first keeps the marker on when pageNumber equals currentPage, which must still
        // hold the old page at this point.
        pageMarkerList[pageNumber].isOn = true;

        // Set the new content.
        icon.sprite = pageInfoList[pageNumber].icon;
        title.text = pageInfoList[pageNumber].title;
        message.text = pageInfoList[pageNumber].message;
        termsLink.SetActive(pageInfoList[pageNumber].showLink);

        // Set currentPage to number.
        currentPage = pageNumber;
    }

    public void OnPrevious()
    {
        Audio.Instance.PlaySFX(SFXType.button);
        SetActivePage(currentPage - 1);
    }

    public void OnNext()
    {
        Audio.Instance.PlaySFX(SFXType.button);
        if (currentPage == pageInfoList.Count - 1)
        {
            // The last page.
            Hide();
            return;
        }

        SetActivePage(currentPage + 1);
    }

    public void OnLinkClicked()
    {
        termsOfServicePanel.SetActive(true);
    }

    public void OnMarkerClicked(int markerNumber)
    {
        Audio.Instance.PlaySFX(SFXType.button);
        SetActivePage(markerNumber);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
