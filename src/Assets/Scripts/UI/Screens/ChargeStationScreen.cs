/*
 * Lets the player pay to recharge robots, either the one in the large view or every robot that
 * needs charge, with the currency chosen in one of two dropdowns. Prices are fetched on demand:
 * picking a robot requests its price, and showing the screen requests the all-robots price. Each
 * callback fills a price dictionary and its dropdown. A regenerate click checks the stored price
 * against the profile balance, then either sends the charge request or shows a popup that can lead
 * to the shop. On success the local robot data is set to full and the list is reloaded.
 */
using System.Collections.Generic;
using Talnotor.Responses;
using Talnotor.DataTemplates;

public class ChargeStationScreen : IngameScreen
{
	#region Fields

	[UnityEngine.SerializeField] private BigRobotView bigRobotView;
	[UnityEngine.SerializeField] private RobotsListClickPanel robotsListPanel;
	[UnityEngine.SerializeField] private CurrenciesDropdown currencyDropdownForRobot;
	[UnityEngine.SerializeField] private CurrenciesDropdown currencyDropdownForAll;

	/// <summary>
	/// Last list delivered by GetRobotsList; the all-robots success handler marks these same
	/// objects as full.
	/// </summary>
	private List<Robot> robotsDataList = new List<Robot>();

	/// <summary>
	/// Null while a price request is pending or has failed; both regenerate handlers return early
	/// then, so a click before prices arrive does nothing.
	/// </summary>
	Dictionary<ECurrencyType, int> currentPrices;
	Dictionary<ECurrencyType, int> currentPricesForAll;

	#endregion

	#region Methods

	public override void Show()
	{
		base.Show();

		UpdateCurrencyDropdownForAll();
	}

	public override void AfterShow()
	{
		ScreensManager.Instance.ResourcesPanelUp(true);
	}

	public override void Init()
	{
		// The dropdowns start cleared, so no earlier prices are shown before new ones arrive.
		bigRobotView.Clear();
		currencyDropdownForRobot.Clear();
		currencyDropdownForAll.Clear();

		// Unsubscribing first keeps repeated Init calls from adding the handler twice.
		robotsListPanel.onItemSelected -= OnRobotListItemSelected;
		robotsListPanel.onItemSelected += OnRobotListItemSelected;
		UpdateRobotsList();
	}

	private void UpdateRobotsList()
	{
		// Paired with HideGlobal in OnGetRobotsList, so the waiting screen stays up until the list
		// arrives.
		WaitingScreenManager.ShowGlobal();
		GameData.Instance.GetRobotsList(OnGetRobotsList);
	}

	private void OnGetRobotsList(List<Robot> robotsList)
	{
		robotsDataList = robotsList;
		robotsListPanel.UpdateList(robotsList);
		
		WaitingScreenManager.HideGlobal();
	}

	private void OnRobotListItemSelected(RobotsListItem robotItem)
	{
		// A null item leaves the view and prices unchanged and plays no sound.
		if (robotItem == null)
		{
			return;
		}

		bigRobotView.UpdateByData(robotItem.GetRobotData());
		// This comes after UpdateByData because the price request reads its robot back from
		// bigRobotView.
		UpdateCurrencyDropdownForRobot();
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	public void OnRegenerateBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		Robot robot = bigRobotView.GetRobotData();
		// A full robot needs no charge, and currentPrices stays null until
		// OnStationGetPriceForRobot succeeds.
		if (robot == null || robot.Charge >= robot.MaxCharge || currentPrices == null)
		{
			return;
		}

		List<string> listOfRobots = new List<string>();
		listOfRobots.Add(robot.Id);
		if (listOfRobots.Count == 0) 
		{
			return;
		}

		List<ECurrencyType> currenciesList = new List<ECurrencyType> (currentPrices.Keys);

		ECurrencyType currency = currencyDropdownForRobot.CurrentCurrency;
		// The dictionary indexer throws if the price reply has no entry for the currency chosen in
		// the dropdown.
		long needCurrencies = currentPrices [currency];

		long accountCurrency = 0;
		// Picks the balance that matches the currency; any other currency leaves 0, which fails
		// the check below whenever the price is positive.
		switch(currency)
		{
			case ECurrencyType.Nova:		accountCurrency = GameData.MyProfile.Balance.Novas;		break;
			case ECurrencyType.Utri:		accountCurrency = GameData.MyProfile.Balance.Utrian;	break;
			case ECurrencyType.Amel:		accountCurrency = GameData.MyProfile.Balance.Amelinium;	break;
			case ECurrencyType.Onry:		accountCurrency = GameData.MyProfile.Balance.Onryx;		break;
			case ECurrencyType.Drec:		accountCurrency = GameData.MyProfile.Balance.Drecium;	break;
		}

		// Example: a price of 50 against a balance of 30 shows the popup and sends nothing; a
		// balance of 50 goes on to the request.
		if (accountCurrency < needCurrencies) 
		{

			ScreensManager.ShowTwoButtonsPopup (
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.title"),
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.message"),
				OnNotEnoughResourcesPopupClose,
				ScreensManager.EPopupLayer.UI,
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.removerobots.button.title"),
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.shop.button.title"));

			return;
		}

		WaitingScreenManager.ShowGlobal ();
		// The callback hides the waiting screen shown just above.
		GameSparksManager.Instance.StationChargeRobots(listOfRobots, currency, OnRegenerateRobot);
	}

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

		// Runs after either outcome, so the all-robots price and the balance are refreshed after
		// every charge attempt.
		UpdateCurrencyDropdownForAll();
		GameData.MyProfile.Balance.Update();
	}

	private void OnSuccessRobotChargePopupClose(bool value)
	{
		currencyDropdownForRobot.Clear();

		Robot robot = bigRobotView.GetRobotData();
		// The shown robot is set to full locally so the view reflects the charge without waiting
		// for the list reload.
		robot.Charge = robot.MaxCharge;
		bigRobotView.UpdateByData(robot);

		UpdateRobotsList();
	}

	public void OnRegenerateAllBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		List<string> listOfRobots = GetAllRobotsForCharge();
		// Nothing to do when no robot needs charge or the all-robots price has not arrived.
		if (listOfRobots.Count == 0 || currentPricesForAll == null) 
		{
			return;
		}

		List<ECurrencyType> currenciesList = new List<ECurrencyType> (currentPricesForAll.Keys);

		ECurrencyType currency = currencyDropdownForAll.CurrentCurrency;
		long needCurrencies = currentPricesForAll [currency];

		long accountCurrency = 0;
		switch(currency)
		{
			case ECurrencyType.Nova: 		accountCurrency = GameData.MyProfile.Balance.Novas;			break;
			case ECurrencyType.Utri: 		accountCurrency = GameData.MyProfile.Balance.Utrian;		break;
			case ECurrencyType.Amel: 		accountCurrency = GameData.MyProfile.Balance.Amelinium;		break;
			case ECurrencyType.Onry: 		accountCurrency = GameData.MyProfile.Balance.Onryx;			break;
			case ECurrencyType.Drec: 		accountCurrency = GameData.MyProfile.Balance.Drecium;		break;
		}

		if (accountCurrency < needCurrencies) 
		{

			ScreensManager.ShowTwoButtonsPopup (
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.title"),
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.message"),
				OnNotEnoughResourcesPopupClose,
				ScreensManager.EPopupLayer.UI,
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.removerobots.button.title"),
				LocalizationManager.GetLocalizedString ("screen.chargestation.notenoughresources.popup.shop.button.title"));

			return;
		}

		WaitingScreenManager.ShowGlobal();
		GameSparksManager.Instance.StationChargeRobots(listOfRobots, currency, OnRegenerateAllRobots);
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

		UpdateCurrencyDropdownForAll();
		GameData.MyProfile.Balance.Update();
	}

	private void OnSuccessAllChargePopupClose(bool value)
	{
		currencyDropdownForRobot.Clear();
		currencyDropdownForAll.Clear();

		// Same filter as GetAllRobotsForCharge: robots at a Player site below max charge are set
		// to full.
		foreach(Robot robot in robotsDataList)
		{
			if (robot.Site.SiteType == ESiteType.Player && robot.Charge < robot.MaxCharge)
			{
				robot.Charge = robot.MaxCharge;
			}
		}

		Robot selectedRobot = bigRobotView.GetRobotData();
		// Redraws the selected robot in case it was one of those just set to full.
		bigRobotView.UpdateByData(selectedRobot);

		UpdateRobotsList();
	}

	private void OnNotEnoughResourcesPopupClose(bool value)
	{
		if (!value) //if clicked "Shop"
		{
			ScreensManager.ShowScreen(EScreenType.MarketShopScreen);
		}
	}

	/// <summary>
	/// Reads GameData.Instance.Robots rather than robotsDataList. Example: player-site robots at
	/// 3/10 and 10/10 plus a non-player one at 2/10 yield just the first id.
	/// </summary>
	private List<string> GetAllRobotsForCharge()
	{
		List<string> robotsList = new List<string>();
		GameData.Instance.Robots.ForEach(x =>
		{
			if (x.Site.SiteType == ESiteType.Player && x.Charge < x.MaxCharge)
			{
				robotsList.Add(x.Id);
			}
		});

		return robotsList;
	}

	private void UpdateCurrencyDropdownForRobot()
	{
		// Cleared first so a regenerate click during the request, or after a failed one, returns
		// early.
		currentPrices = null;
		Robot robot = bigRobotView.GetRobotData();
		if (robot == null)
		{
			return;
		}

		List<string> robots = new List<string>();
		robots.Add(robot.Id);

		if (robots.Count > 0) 
		{
			WaitingScreenManager.ShowGlobal();
			GameSparksManager.Instance.StationGetPrice(robots, OnStationGetPriceForRobot);
		}
	}

	private void OnStationGetPriceForRobot(GetPriceResponse priceResponse)
	{
		WaitingScreenManager.HideGlobal();
		// On error the price stays null and the dropdown keeps whatever values it last showed.
		if (!priceResponse.HasErrors)
		{
			currentPrices = priceResponse.Prices;
			currencyDropdownForRobot.Init(currentPrices);
		}
	}

	private void UpdateCurrencyDropdownForAll()
	{
		// With no robot needing charge, no request is sent and the price stays null, so
		// regenerate-all does nothing.
		currentPricesForAll = null;
		List<string> robots = GetAllRobotsForCharge();
		if (robots.Count > 0) 
		{
			WaitingScreenManager.ShowGlobal();
			GameSparksManager.Instance.StationGetPrice(robots, OnStationGetPriceForAll);
		}
	}

	private void OnStationGetPriceForAll(GetPriceResponse priceResponse)
	{
		WaitingScreenManager.HideGlobal();
		if (!priceResponse.HasErrors)
		{
			currentPricesForAll = priceResponse.Prices;
			currencyDropdownForAll.Init(currentPricesForAll);
		}
	}

	#endregion
}
