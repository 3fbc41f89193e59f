/*
 * Recharges robots without choosing a currency. The selected robot, or every robot that needs
 * charge, is sent with ECurrencyType.Unknown, and this screen checks no price or balance. Picking
 * a list item shows it in the large view. After a successful charge the local robot data is set to
 * full and the list is reloaded. Unlike ChargeStationScreen, robots at any site except Factory
 * count as needing charge.
 */
using System.Collections.Generic;
using Talnotor.Responses;
using Talnotor.DataTemplates;

public class RegenerationScreen : IngameScreen
{
	#region Fields

	[UnityEngine.SerializeField] private BigRobotView bigRobotView;
	[UnityEngine.SerializeField] private DynamicRobotsListPanel dynamicRobotsListPanel;

	/// <summary>
	/// Set by OnGetRobotsList; both the all-robots filter and the all-robots success handler read
	/// it.
	/// </summary>
	private List<Robot> robotsDataList;

	#endregion

	#region Methods

	public override void AfterShow()
	{
		ScreensManager.Instance.ResourcesPanelUp(true);
	}

	public override void Init()
	{
		bigRobotView.Clear();

		// Unsubscribing first prevents double registration on repeated Init; the event's delegate
		// type decides which OnRobotListItemSelected overload is bound.
		dynamicRobotsListPanel.onItemSelected -= OnRobotListItemSelected;
		dynamicRobotsListPanel.onItemSelected += OnRobotListItemSelected;
		UpdateRobotsList();
	}

	private void UpdateRobotsList()
	{
		WaitingScreenManager.ShowGlobal();
		GameData.Instance.GetRobotsList(OnGetRobotsList);
	}

	private void OnGetRobotsList(List<Robot> robotsList)
	{
		robotsDataList = robotsList;
		dynamicRobotsListPanel.UpdateList(robotsList);
		
		WaitingScreenManager.HideGlobal();
	}

	private void OnRobotListItemSelected(RobotsListItem robotItem)
	{
		// Unlike the charge station, the click sound plays even when the item is null.
		if (robotItem != null)
		{
			bigRobotView.UpdateByData(robotItem.GetRobotData());
		}

		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	/// <summary>
	/// Overload for the dynamic list's own item type, which carries the robot in RobotData.
	/// </summary>
	private void OnRobotListItemSelected(DynamicListRobotData robotItem)
	{
		if (robotItem != null)
		{
			bigRobotView.UpdateByData(robotItem.RobotData);
		}

		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	public void OnRegenerateBtnClick()
	{
		Robot robot = bigRobotView.GetRobotData();
		// A full robot is skipped; nothing is checked against a price or a balance before sending.
		if (robot == null || robot.Charge >= robot.MaxCharge)
		{
			return;
		}

		List<string> listOfRobots = new List<string>();
		listOfRobots.Add(robot.Id);
		if (listOfRobots.Count == 0) 
		{
			return;
		}

		WaitingScreenManager.ShowGlobal();
		// Sent with ECurrencyType.Unknown because this screen has no currency dropdown.
		GameSparksManager.Instance.StationChargeRobots(listOfRobots, ECurrencyType.Unknown, OnRegenerateRobot);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	/// <summary>
	/// Unlike the charge station, neither outcome refreshes the balance here.
	/// </summary>
	private void OnRegenerateRobot(SimpleResponse response)
	{
		WaitingScreenManager.HideGlobal();

		if (response.Suceeded)
		{
			ScreensManager.ShowOneButtonPopup(
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobots.popup.title"),
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobots.popup.message"),
				OnSuccessRobotChargePopupClose,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
		else
		{
			ScreensManager.ShowOneButtonPopup(
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobotserror.popup.title"),
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobotserror.popup.message"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
			UnityEngine.Debug.Log(response.ToString());
		}
	}

	private void OnSuccessRobotChargePopupClose(bool value)
	{
		Robot robot = bigRobotView.GetRobotData();
		// Marks the shown robot full locally, then reloads the list to get fresh data.
		robot.Charge = robot.MaxCharge;
		bigRobotView.UpdateByData(robot);
		UpdateRobotsList();
	}

	public void OnRegenerateAllBtnClick()
	{
		List<string> listOfRobots = GetAllRobotsForCharge();
		if (listOfRobots.Count == 0) 
		{
			return;
		}

		WaitingScreenManager.ShowGlobal();
		GameSparksManager.Instance.StationChargeRobots(listOfRobots, ECurrencyType.Unknown, OnRegenerateAllRobots);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	private void OnRegenerateAllRobots(SimpleResponse response)
	{
		WaitingScreenManager.HideGlobal();

		if (response.Suceeded)
		{
			ScreensManager.ShowOneButtonPopup(
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobots.popup.title"),
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobots.popup.message"),
				OnSuccessAllChargePopupClose,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
		else
		{
			ScreensManager.ShowOneButtonPopup(
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobotserror.popup.title"),
				LocalizationManager.GetLocalizedString("screen.chargestation.regeneraterobotserror.popup.message"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
			UnityEngine.Debug.Log(response.ToString());
		}
	}

	private void OnSuccessAllChargePopupClose(bool value)
	{
		foreach(Robot robot in robotsDataList)
		{
			// Matches GetAllRobotsForCharge: any site but Factory, below max charge.
			if (robot.Site.SiteType != ESiteType.Factory && robot.Charge < robot.MaxCharge)
			{
				robot.Charge = robot.MaxCharge;
			}
		}

		Robot selectedRobot = bigRobotView.GetRobotData();
		bigRobotView.UpdateByData(selectedRobot);
		UpdateRobotsList();
	}

	/// <summary>
	/// Example: robots at a Player site with charge 3/10, at a Factory with 2/10, and at a Player
	/// site with 10/10 give one id, the first.
	/// </summary>
	private List<string> GetAllRobotsForCharge()
	{
		List<string> robotsList = new List<string>();

		foreach (Robot robot in robotsDataList)
		{
			if (robot.Site.SiteType != ESiteType.Factory && robot.Charge < robot.MaxCharge)
			{
				robotsList.Add(robot.Id);
			}
		}

		return robotsList;
	}

	#endregion
}
