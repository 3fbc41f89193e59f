/*
 * A base popup holding title and content text, a shown flag and two close callbacks. Show and Hide
 * toggle the object, keep isShowed in step and play the popup sounds. Show then calls the
 * AfterShow hook. The callbacks are only stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngamePopup : MonoBehaviour
{
	public enum BtnClicked
	{
		FirstBtn,
		SecondBtn,
		ThirdBtn,
		Unknown
	}

	[SerializeField]
	protected Text titleText;
	[SerializeField]
	protected Text contentText;

	protected PopupCloseAction onClosePopupAction;
	protected MutliBtnPopupCloseAction onCloseMutliBtnPopupAction;
	protected bool isShowed;

	public bool IsShowed
	{
		get
		{
			return isShowed;
		}
	}

	private void Start()
	{

	}

	private void Update()
	{

	}

	public virtual void SetTitle(string titleStr)
	{
		// A null or empty title hides the title text object instead of showing a blank line.
		bool isEmptyTitle = string.IsNullOrEmpty(titleStr);
		titleText.gameObject.SetActive(!isEmptyTitle);
		titleText.text = titleStr;
	}

	public virtual void SetContentText(string contentStr)
	{
		contentText.text = contentStr;
	}

	public void Show()
	{
		gameObject.SetActive(true);
		isShowed = true;
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.PopupShow);
		AfterShow();
	}

	public virtual void AfterShow()
	{
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
		isShowed = false;
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.PopupHide);
	}

	public void SetCallback(PopupCloseAction popupCloseCallBack)
	{
		this.onClosePopupAction = popupCloseCallBack;
	}

	/// <summary>
	/// Stored separately from the single-action callback, so both can be set at once.
	/// </summary>
	public void SetCallback(MutliBtnPopupCloseAction popupMutliBtnCloseCallBack)
	{
		this.onCloseMutliBtnPopupAction = popupMutliBtnCloseCallBack;
	}
}
