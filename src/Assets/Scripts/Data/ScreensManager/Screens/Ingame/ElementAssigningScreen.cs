/*
 * Lets the player pick an element for their first robot. OK warns if no element is chosen;
 * otherwise it sends the catch request behind a global waiting screen. The response hides that
 * screen, leaves this one, and on success refreshes robot data and shows a popup.
 */
using Talnotor.DataTemplates;
using UnityEngine;

public class ElementAssigningScreen : IngameScreen
{
	[SerializeField]
	private ElementsPanel elementsPanel;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void Init()
	{
		elementsPanel.SetElement(EElementType.Unknown);
	}

	public void OnOkBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
		if (elementsPanel.SelectedElement == EElementType.Unknown)
			ScreensManager.ShowOneButtonPopup("Element", " Please select element.", null);
		else
		{
			GameSparksManager.Instance.CatchFirstRobot(elementsPanel.SelectedElement, OnCatchRobot);
			WaitingScreenManager.ShowGlobal();
		}
	}

	void OnCatchRobot(Talnotor.Responses.SimpleResponse response)
	{
		WaitingScreenManager.HideGlobal();
		GoBack();
		if (response.Suceeded)
		{
			GameData.Instance.UpdateRobotsData();			
			ScreensManager.ShowOneButtonPopup("", "You catched first robot!", null);
		}

	}
}
