/*
 * Shows the player's own profile. After the screen is shown it picks home-base or traveling mode
 * from whether the player is on base, which sets the header and toggles the base-only buttons and
 * icons. It then raises the resources panel and loads data: the global waiting screen appears,
 * player data is requested, then the profile is updated, and only when that finishes is the
 * waiting screen hidden and the fields filled. Button handlers open other screens and play a click
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProfileScreen : IngameScreen
{
	[SerializeField] private PlayerSpecializationView playerSpecializationView;
	[SerializeField] private PlayerLevelView playerLevelView;
	
	[SerializeField] private GameObject leaveTakeRobotsBtnRoot;

	[SerializeField] private GameObject regenerateBtnRoot;

	[SerializeField] private Image iconHome;
	[SerializeField] private Image iconProfile;

    [SerializeField] private Text headerText;
	[SerializeField] private Text playerStageText;
	[SerializeField] private Text playerNameText;
	[SerializeField] private Text wonValueText;
	[SerializeField] private Text lostValueText;

	/// <summary>
	/// Stores the player data response; the text fields are filled from MyProfile.
	/// </summary>
	private Talnotor.Responses.PlayerDataResponse curPlayerData;
	private EProfileScreenMode curProfileScreenMode;
	public EProfileScreenMode CurProfileScreenMode => curProfileScreenMode;

	void Start()
	{

	}

	/// <summary>
	/// Values not listed in the switch leave the mode and the visuals unchanged.
	/// </summary>
	public void SetMode(EProfileScreenMode mode)
	{
		switch(mode)
		{
			case EProfileScreenMode.Traveling:
				SetTravelingMode();
				break;
			case EProfileScreenMode.HomeBase:
				SetHomeBaseMode();
				break;
			case EProfileScreenMode.Stationary:
				SetStationaryMode();
				break;
		}
	}

	public override void AfterShow()
	{
		if(GameData.Instance.IsOnBase)
		{
			SetMode(EProfileScreenMode.HomeBase);
		}
		else
		{
			SetMode(EProfileScreenMode.Traveling);
		}
        ScreensManager.Instance.ResourcesPanelUp(true);
		UpdateByData();
	}

	private void UpdateByData()
	{
		// Hidden only in OnPlayerProfileGet, so the waiting screen covers both requests in turn.
		WaitingScreenManager.ShowGlobal();
		GameData.Instance.GetPlayerData(OnPlayerDataGet);
	}

	private void OnPlayerDataGet(Talnotor.Responses.PlayerDataResponse playerData)
	{
		curPlayerData = playerData;
		// The profile refresh starts only after the player data has arrived.
		GameData.MyProfile.Update(OnPlayerProfileGet);
	}

	private void OnPlayerProfileGet()
	{
		WaitingScreenManager.HideGlobal();

		playerNameText.text = GameData.MyProfile.VisibleName;

		playerLevelView.SetLevel(GameData.MyProfile.Level, 
			GameData.MyProfile.XPPrevLevel, 
			GameData.MyProfile.XPGained, 
			GameData.MyProfile.XPNextLevel
		);

		playerSpecializationView.SetRobotsSpecialization(GameData.MyProfile.RobotSpecialization);
		playerSpecializationView.SetAuxiliarySpecialization(GameData.MyProfile.AuxiliarySpecialization);

		// GameLevel is 1-based: 1 maps to the first key and 6 to the last, and any value outside 1
		// to 6 makes the list indexer throw.
		List<string> gameStageTitles = new List<string> {
			"gamestage.one.name",
			"gamestage.two.name",
			"gamestage.three.name",
			"gamestage.four.name",
			"gamestage.five.name",
			"gamestage.six.name"
		};

		string stageTitle = LocalizationManager.GetLocalizedString(gameStageTitles[GameData.MyProfile.GameLevel - 1]);
		// Gives text such as "<stage word> 3: <title of stage three>".
		string playerStage = string.Format("{0} {1}: {2}", LocalizationManager.GetLocalizedString("screen.playerprofile.stage"), GameData.MyProfile.GameLevel, stageTitle);

		playerStageText.text = playerStage;

		wonValueText.text = GameData.MyProfile.Won.ToString();
		lostValueText.text = GameData.MyProfile.Lost.ToString();
	}

	private void SetTravelingMode()
	{
		headerText.text = LocalizationManager.GetLocalizedString("screen.playerprofile.title");

		// Traveling hides the buttons that are used only at the home base.
		leaveTakeRobotsBtnRoot.SetActive(false);
		regenerateBtnRoot.SetActive(false);

		iconHome.gameObject.SetActive(false);
		iconProfile.gameObject.SetActive(true);

		curProfileScreenMode = EProfileScreenMode.Traveling;
	}

	private void SetHomeBaseMode()
	{
		headerText.text = LocalizationManager.GetLocalizedString("screen.playerprofile.home.title");

		leaveTakeRobotsBtnRoot.SetActive(true);
		regenerateBtnRoot.SetActive(true);

		iconHome.gameObject.SetActive(true);
		iconProfile.gameObject.SetActive(false);

		curProfileScreenMode = EProfileScreenMode.HomeBase;
	}

	private void SetStationaryMode()
	{
		// Only records the mode; the header, buttons and icons stay as the previous mode left
		// them.
		curProfileScreenMode = EProfileScreenMode.Stationary;
	}

	//==========================================================================
	//==========================================================================

	public void OnPlayerCustomizationBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.ComingSoonScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnShopBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.MarketShopScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnInventoryBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.InventoryScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnDuelBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.DuelScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnPartyModeBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.ComingSoonScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnLeaveTakeRobotsBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.LeaveTakeRobotsScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnRegenerateBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.RegenerationScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnRobotsLibraryBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.RobotsLibraryScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

	public void OnAchievementsBtnClick()
	{
		ScreensManager.ShowScreen(EScreenType.AchievementsScreen);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
}
