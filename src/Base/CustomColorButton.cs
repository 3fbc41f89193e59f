/*
 * Wraps a UI Button so that clicks reach C# subscribers of onClick and play the click sound. A
 * disabled look swaps both background and label to one color and restores the colors captured in
 * Awake.
 */
using System;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class CustomColorButton : MonoBehaviour
{
	[SerializeField]
	protected Button			btn;
	[SerializeField]
	protected Image				btnBg;
	[SerializeField]
	protected Text				label;
	[SerializeField]
	protected Color				disableColor;

	private Color bgColor;
	private Color textColor;

	public event Action onClick;

	protected virtual void Awake()
	{
		// Clearing first keeps OnClicked from being registered twice on this Button.
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(OnClicked);

		// These are the colors SetDisabled(false) restores, so they are whatever the graphics held
		// when Awake ran.
		bgColor = btnBg.color;
		textColor = label.color;
	}

	public virtual void SetTitle(string titleStr)
	{
		label.text = titleStr;
	}

	public virtual void SetDisabled(bool isDisabled)
	{
		btn.interactable = !isDisabled;
		if (isDisabled)
		{
			btnBg.color = disableColor;
			label.color = disableColor;
		}
		else
		{
			btnBg.color = bgColor;
			label.color = textColor;
		}
	}

	protected virtual void OnClicked()
	{
		// Subscribers run before the click sound is requested.
		onClick.SafeInvoke();
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1, 1);
	}
}
