/*
 * Drives the first-screen dialogs. Dismissing the default dialog either fades in the PwD choice
 * dialog, when no choice is stored, or starts Vuforia, fades the whole screen out and loads the
 * main scene. The PwD buttons store 1 or 0 under the same "PwD" key that EggTargetsController
 * reads, then start the history. EnableFromAbout reopens the screen on the default dialog and
 * shows the about-specific button.
 */
using UnityEngine;

using DG.Tweening;

public class FirstScreenControl : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup FirstScreenGroup;
    [SerializeField]
    private CanvasGroup buttonFirst;
    [SerializeField]
    private CanvasGroup buttonFromAbout;

    [SerializeField]
    private CanvasGroup DefaultDialog;
    [SerializeField]
    private CanvasGroup PwDDialog;

    public void DefaultDismiss() {
        if(PlayerPrefs.GetInt("PwD", -1) == -1)
        {
            PwDDialog.gameObject.SetActive(true);
            // Alpha is reset to 0 so the dialog always fades in from invisible rather than from
            // its last alpha.
            PwDDialog.alpha = 0;
            PwDDialog.DOFade(1, 1f);
            DefaultDialog.DOFade(0, 0.5f)
                .OnComplete(() => {
                    DefaultDialog.gameObject.SetActive(false);
                });
        }
        else
        {
            //init Vuforia
            Vuforia.VuforiaRuntime.Instance.InitVuforia();

            //fade and disable dialog
            FirstScreenGroup.DOFade(0, 0.5f)
                .OnComplete
                (
                    () =>
                    {
                        // The group is deactivated only after its fade completes. The main scene
                        // loads only if a HistoryControl instance exists.
                        FirstScreenGroup.gameObject.SetActive(false);

                        if (HistoryControl.instance)
                        {
                            HistoryControl.instance.LoadMainScene();
                        }
                    }
                );
        }

        // The button sound plays on both branches.
        Audio.Instance.PlaySFX(SFXType.button);
    }

    public void EnableFromAbout() {
        PwDDialog.gameObject.SetActive(false);
        DefaultDialog.gameObject.SetActive(true);
        // The alphas are reset to 1 because earlier fades may have left these groups invisible.
        DefaultDialog.alpha = 1;
        buttonFirst.gameObject.SetActive(false);
        buttonFromAbout.gameObject.SetActive(true);
        FirstScreenGroup.gameObject.SetActive(true);
        FirstScreenGroup.alpha = 1;
    }
    public void SetPwD() {
        PlayerPrefs.SetInt("PwD", 1);
        HistoryControl.instance.StartHistory();
        Audio.Instance.PlaySFX(SFXType.button);
    }
    public void UnsetPwD() {
        PlayerPrefs.SetInt("PwD", 0);
        HistoryControl.instance.StartHistory();
        Audio.Instance.PlaySFX(SFXType.button);
    }
}
