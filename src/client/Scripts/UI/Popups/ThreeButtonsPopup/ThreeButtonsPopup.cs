/*
 * Popup with three buttons whose titles and clickability are set by InitButtons; a disabled button
 * also gets disabledColor on its image and label. Every click plays the UI click sound, hides and
 * destroys the popup, then reports the choice through the inherited callbacks. The first two
 * buttons pass true or false to onClosePopupAction, and all three pass their BtnClicked value to
 * onCloseMutliBtnPopupAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThreeButtonsPopup : IngamePopup {

	[SerializeField]
	private Button firstBtn;
	[SerializeField]
	private Button secondBtn;
	[SerializeField]
	private Button thirdBtn;
	[SerializeField]
	private Image firstBtnImageToDisable;
	[SerializeField]
	private Image secondBtnImageToDisable;
	[SerializeField]
	private Image thirdBtnImageToDisable;
	[SerializeField]
	private Text firstBtnTextToDisable;
	[SerializeField]
	private Text secondBtnTextToDisable;
	[SerializeField]
	private Text thirdBtnTextToDisable;
	[SerializeField]
	private Color disabledColor;
	[SerializeField]
	private Color enabledColor;

	/// <summary>
	/// Each title goes to the first Text that GetComponentInChildren finds on the button, so each
	/// button needs one or this throws; the flags then set both clickability and colour.
	/// </summary>
	public void InitButtons(string firstBtnTitle, string secondBtnTitle, string thirdBtnTitle, bool firstBtnInteractable, bool secondBtnInteractable, bool thirdBtnInteractable) {
		firstBtn.GetComponentInChildren<Text>().text = firstBtnTitle;
		secondBtn.GetComponentInChildren<Text>().text = secondBtnTitle;
		thirdBtn.GetComponentInChildren<Text>().text = thirdBtnTitle;

		SetEnableButton(firstBtn, firstBtnImageToDisable, firstBtnTextToDisable, firstBtnInteractable);
		SetEnableButton(secondBtn, secondBtnImageToDisable, secondBtnTextToDisable, secondBtnInteractable);
		SetEnableButton(thirdBtn, thirdBtnImageToDisable, thirdBtnTextToDisable, thirdBtnInteractable);
	}

	public void OnFirstBtnClick() {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // Hide destroys the game object, but Unity defers Destroy to the end of the frame, so the
        // callbacks below still run.
        Hide();

		if (onClosePopupAction != null) {
			onClosePopupAction(true);
		}

		if (onCloseMutliBtnPopupAction != null) {
			onCloseMutliBtnPopupAction(BtnClicked.FirstBtn);
		}
	}

	public void OnSecondBtnClick() {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();

		if (onClosePopupAction != null) {
			onClosePopupAction(false);
		}

		if (onCloseMutliBtnPopupAction != null) {
			onCloseMutliBtnPopupAction(BtnClicked.SecondBtn);
		}
	}

	/// <summary>
	/// The third button does not call onClosePopupAction; only the multi-button callback learns of
	/// it.
	/// </summary>
	public void OnThirdBtnClick() {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();

		if (onCloseMutliBtnPopupAction != null) {
			onCloseMutliBtnPopupAction(BtnClicked.ThirdBtn);
		}
	}

	public override void Hide() {
		base.Hide();
		Destroy(gameObject);
	}

	/// <summary>
	/// The same colour goes on image and label: enabledColor when value is true, disabledColor
	/// otherwise.
	/// </summary>
	private void SetEnableButton(Button targetBtn, Image targetBtnImage, Text targetBtnText, bool value) {
		targetBtn.interactable = value;
		Color targetColor = value ? enabledColor : disabledColor;
		targetBtnImage.color = targetColor;
		targetBtnText.color = targetColor;
	}
}
