/*
 * Two-button confirmation popup: InitButtons sets the labels. Either click plays the UI click
 * sound, hides and destroys the popup, then calls onClosePopupAction with true for the first
 * button or false for the second.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoButtonsPopup : IngamePopup {

    [SerializeField]
    private Button firstBtn;
    [SerializeField]
    private Button secondBtn;

    public void InitButtons(string firstBtnTitle, string secondBtnTitle) {
        firstBtn.GetComponentInChildren<Text>().text = firstBtnTitle;
        secondBtn.GetComponentInChildren<Text>().text = secondBtnTitle;
    }

    public void OnFirstBtnClick() {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // Destroy is deferred to the end of the frame, so the callback below still runs after
        // Hide.
        Hide();

        if (onClosePopupAction != null) {
            onClosePopupAction(true);
        }
    }

    public void OnSecondBtnClick() {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();

        if (onClosePopupAction != null) {
            onClosePopupAction(false);
        }
    }

    public override void Hide() {
        base.Hide();
        Destroy(gameObject);
    }
}
