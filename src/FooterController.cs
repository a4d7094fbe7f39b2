/*
 * Drives the app's bottom navigation bar, keeping one reachable instance through a lazily resolved
 * static accessor. Each footer toggle's handler closes the other content panels, hides the terms
 * and tutorial pages, plays a button sound and opens or closes its own panel. The camera and map
 * handlers also advance the tutorial when it is waiting for that button. EnableFooter slides the
 * whole bar off or back on screen, using the height recorded in Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FooterController : MonoBehaviour {


    /// <summary>
    /// Set only by Awake, so the accessor below may call Awake itself to fill it before Unity does.
    /// </summary>
    static FooterController instance;
    public static FooterController Instance { 
        get{
            // On first access before Awake has run, the accessor searches the scene and calls that
            // object's Awake, so callers get a value even early in startup; if none exists, it
            // logs an error and returns null.
            if(instance == null)
            {
                FooterController found = FindObjectOfType<FooterController>();
                if(found == null)
                {
                    Debug.LogError("Couldn't find any FooterController instances in the scene");
                }
                else
                {
                    found.Awake();
                }
            }
            return instance;
        }
    }

    [SerializeField] CollectionControl collectionPanel;
    [SerializeField] AboutControl aboutControl;
    [SerializeField] TutorialPageControl tutorialControl;
    [SerializeField] TermsPageControl termsControl;
    [SerializeField] CameraControl cameraControl;
    [SerializeField] MapControl mapPanel;

    [SerializeField] Toggle aboutToggle;
    [SerializeField] Toggle cameraToggle;
    [SerializeField] Toggle collectionToggle;
    [SerializeField] Toggle mapToggle;

    [SerializeField] GameObject mapNotificationIcon;

    /// <summary>
    /// Records whether the footer is shown and is compared against in EnableFooter; it starts true
    /// because the bar begins at its visible position.
    /// </summary>
    [SerializeField] public bool enabled = true;

    RectTransform rectTransform;
    float hiddenPosY;

    void Awake()
    {
        // A second copy destroys its own GameObject and leaves the registered instance unchanged.
        if (instance != null && instance != this)
        {
            Debug.LogWarning("Destroyed duplicate FooterController instance " + gameObject.name);
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start() {
        rectTransform = GetComponent<RectTransform>();
        // Hidden position is the bar's own height below its anchor, e.g. a height of 120 gives
        // -120, just out of view.
        hiddenPosY = -rectTransform.sizeDelta.y;
        // Starts the app with the camera toggle selected.
        ToggleCamera(true);
    }

    public void ToggleCamera(bool value)
    {
        // Setting isOn raises the Toggle's onValueChanged event when the value changes, so
        // listeners run as if the user had pressed it.
        cameraToggle.isOn = true;
    }

    public void ToggleAbout(bool value)
    {
        aboutToggle.isOn = true;
    }

    public void ToggleCollection(bool value)
    {
        collectionToggle.isOn = true;
    }

    public void ToggleMap(bool value)
    {
        mapToggle.isOn = true;
    }

    public void OnToggleCamera(bool value)
    {
        Debug.LogWarning("<b>ToggleCamera: " + value + "</b>");
        Audio.Instance.PlaySFX(SFXType.button);

        aboutControl.EnablePanel(false);
        collectionPanel.EnablePanel(false);
        mapPanel.EnablePanel(false);
        termsControl.Hide();
        tutorialControl.Hide();

        // Only a switch to on counts for the tutorial step; a switch to off does not.
        if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.cameraButtonWait && value)
        {
            TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.cameraButtonDone);
        }

        if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.finished)
        {
            // Once the tutorial is finished, turning the camera toggle off pauses Vuforia and
            // turning it on resumes it.
            TutorialManager.instance.PauseVuforia(!value);
        }
    }

    public void OnToggleAbout(bool value)
    {
        Debug.Log("ToggleAbout: " + value);
        // Pressing on while this panel is already open returns to the camera view instead of
        // reopening the panel.
        if (value && aboutControl.enabled)
        {
            cameraToggle.isOn = true;
        }
        else
        {
            Audio.Instance.PlaySFX(SFXType.button);

            collectionPanel.EnablePanel(false);
            mapPanel.EnablePanel(false);

            // Inverts the panel's current state rather than using the toggle value.
            aboutControl.EnablePanel(!aboutControl.enabled);
            termsControl.Hide();
            tutorialControl.Hide();
        }
    }

    public void OnToggleCollection(bool value)
    {
        Debug.Log("ToggleCollection: " + value);
        if (value && collectionPanel.enabled)
        {
            cameraToggle.isOn = true;
        }
        else
        {
            Audio.Instance.PlaySFX(SFXType.button);

            aboutControl.EnablePanel(false);
            collectionPanel.EnablePanel(!collectionPanel.enabled);
            mapPanel.EnablePanel(false);
            termsControl.Hide();
            tutorialControl.Hide();
        }
    }

    public void OnToggleMap(bool value)
    {
        Debug.Log("ToggleMap: " + value);
        if (value && mapPanel.enabled)
        {
            cameraToggle.isOn = true;
        }
        else
        {
            Audio.Instance.PlaySFX(SFXType.button);

            aboutControl.EnablePanel(false);
            collectionPanel.EnablePanel(false);
            mapPanel.EnablePanel(!mapPanel.enabled);
            termsControl.Hide();
            tutorialControl.Hide();

            if (TutorialManager.instance.currentEvent == TutorialManager.TutorialEventType.mapButtonWait && value)
            {
                TutorialManager.instance.SendTutorialEvent(TutorialManager.TutorialEventType.mapButtonDone);
            }
        }
    }

    public void OpenShareCam()
    {
        Debug.Log("OpenShareCam");
        Audio.Instance.PlaySFX(SFXType.button);

        aboutControl.EnablePanel(false);
        collectionPanel.EnablePanel(false);
        mapPanel.EnablePanel(false);

        // Unlike the toggle handlers, this switches the camera into picture share mode and leaves
        // the footer toggles untouched.
        cameraControl.CameraPictureShareMode(true);

        termsControl.Hide();
        tutorialControl.Hide();

    }

    public void SetMapNotificationActive(bool value)
    {
        mapNotificationIcon.SetActive(value);
    }

    public void EnableFooter(bool enable)
    {
        // prevents tween
        if(enable == enabled)
        {
            return;
        }

        if (enable)
        {
            // A 0.25 second slide with snapping on, so the bar lands on whole-pixel positions.
            rectTransform.DOAnchorPosY(0, 0.25f, true).SetEase(Ease.InOutExpo);
            Audio.Instance.PlaySFX(SFXType.sweesh);
        }
        else
        {
            rectTransform.DOAnchorPosY(hiddenPosY, 0.25f, true).SetEase(Ease.InOutExpo);
            Audio.Instance.PlaySFX(SFXType.swoosh);
        }

        // Updated right after the tween starts, so a second call during the slide already sees the
        // new state.
        enabled = enable;
    }
}
