/*
 * A duel setup screen whose sliders write choices into GameData. An AR slider toggles AR, and two
 * sliders act as an exclusive 1v1/2v2 pair. Show resets the mode, forces 1v1, and syncs the AR
 * slider without firing its handler. ChangeBattleMode sets both sliders with their listeners
 * detached, so setting one slider does not call back into the other's handler. The two buttons
 * record whether the duel is with a friend or online, then open team selection.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.UI;

public class DuelScreen : IngameScreen
{
	[SerializeField]
	protected ScreenHeaderPanel header;
	[SerializeField]
	protected GameObject icon;

	// Battle modes
	[SerializeField]
	protected Slider	arSwitch;
	[SerializeField]
	protected Slider	vs1Switch;
	[SerializeField]
	protected Slider	vs2Switch;

	[SerializeField]
	protected Button	battleWithFriendsBtn;
	[SerializeField]
	protected Button	battleOnlineBtn;


	public override void Show()
	{
		base.Show();

		// Resetting to Unknown guarantees that the next call sees a change and re-syncs both
		// sliders, even if 1v1 was already selected.
		GameData.Instance.selectedDuelMode = ERTBattleMode.Unknown; //default value		
		On1vs1Selected(1f); //automatically select 1on1		

		// Detaching avoids running OnARSelectionChanged for this programmatic change, which could
		// otherwise open the AR instructions screen.
		arSwitch.onValueChanged.RemoveListener(OnARSelectionChanged);
		arSwitch.value = GameData.Instance.AREnabled == true ? 1 : 0;
		arSwitch.onValueChanged.AddListener(OnARSelectionChanged);
	}

	private void OnARSelectionChanged(float state)
	{
		GameData.Instance.AREnabled = state == 1;
		if (state == 1)
		{
			if (!GameData.Instance.IsDontShowAgainARInstructions)
			{
				ScreensManager.ShowScreen(EScreenType.ARInstructionsScreen);
			}
		}
	}

	protected void On1vs1Selected(float state)
	{
		// A value of exactly 1 selects 1v1; any other value, such as 0, selects 2v2.
		// On2vs2Selected mirrors this.
		ERTBattleMode mode = state == 1.0f ? ERTBattleMode.OneVsOne : ERTBattleMode.TwoVsTwo;
		ChangeBattleMode(mode);
	}

	protected void On2vs2Selected(float state)
	{
		ERTBattleMode mode = state == 1.0f ? ERTBattleMode.TwoVsTwo : ERTBattleMode.OneVsOne;
		ChangeBattleMode(mode);
	}

	protected void ChangeBattleMode(ERTBattleMode mode)
	{
		// Choosing the current mode again returns without touching the sliders.
		if (GameData.Instance.selectedDuelMode != mode)
		{
			GameData.Instance.selectedDuelMode = mode;

			// Remove callbacks 
			vs1Switch.onValueChanged.RemoveListener(On1vs1Selected);
			vs2Switch.onValueChanged.RemoveListener(On2vs2Selected);

			// Set state without callback
			vs1Switch.value = mode == ERTBattleMode.OneVsOne ? 1.0f : 0f;
			vs2Switch.value = mode == ERTBattleMode.TwoVsTwo ? 1.0f : 0f;

			// Restore callbacks
			vs1Switch.onValueChanged.AddListener(On1vs1Selected);
			vs2Switch.onValueChanged.AddListener(On2vs2Selected);
		}
	}

	protected void OnDuelWithFriendBtnClick()
	{
		GameData.Instance.selectedDuelType = GameData.EDuelType.WithFriend;
		ScreensManager.ShowScreen(EScreenType.ChoosingTeamScreen);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	public void OnDuelOnlineBtnClick()
	{
		GameData.Instance.selectedDuelType = GameData.EDuelType.Online;
		ScreensManager.ShowScreen(EScreenType.ChoosingTeamScreen);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	protected override void Awake()
	{
		base.Awake();

		header.Header.SetTitle(LocalizationManager.GetLocalizedString("screen.combatpreparation.title"));
		header.Header.SetIcon(icon);
		header.onBack.AddListener(GoBack);

		// Battle Modes
		vs1Switch.onValueChanged.AddListener(On1vs1Selected);
		vs2Switch.onValueChanged.AddListener(On2vs2Selected);

		// Duel by type
		battleOnlineBtn.onClick.AddListener(OnDuelOnlineBtnClick);
		battleWithFriendsBtn.onClick.AddListener(OnDuelWithFriendBtnClick);
	}
}
