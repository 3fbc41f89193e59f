/*
 * Runs the robotic factory screen: it switches among three sub-panels (current upgrades, upgrade
 * details and upgrade list) and feeds them data. Init loads the upgrade catalog from the server
 * into upgrades and opens the current-upgrades panel. Opening that panel starts two fetches, one
 * for player items and one for robots, and whichever answer arrives second calls
 * ShowCurrentUpgrades to refresh the visible panel. Slot, item and back clicks from the panels
 * move between sub-panels. Slot clicks fill the list panel with the catalog upgrades that the
 * chosen robot or item has not finished yet.
 */
using System;
using System.Collections.Generic;
using Talnotor.Requests;
using Talnotor.Extensions;
using Talnotor.Responses;
using Talnotor.DataTemplates;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

public class RoboticFactoryScreen : IngameScreen 
{
	/// <summary>
	/// Pairs a panel role with its component, so factoryPanels can be filled in the inspector and
	/// searched by role.
	/// </summary>
	[Serializable]
	class FactoryPanel
	{
		public EFactoryPanel panelType;
		public RoboticFactoryPanel roboticFactoryPanel;
	}

	private enum EFactoryPanel
	{
		CurrentUpgradesPanel,
		ListUpgradesPanel,
		UpgradePanel
	}

	public enum ERFUpgradeItemType
	{
		Robot,
		Gun,
		PWR,
		Player,
		Unknown
	}

	[SerializeField]
	List<FactoryPanel> factoryPanels;

	/// <summary>
	/// The panel now on screen; it stays null until the first ShowFactotyPanel call, and several
	/// handlers read it without a null check, so Init must run first.
	/// </summary>
	private FactoryPanel curentFactoryPanel;

	/// <summary>
	/// Catalog of upgrades grouped by target, then by Id. It is null until the catalog response
	/// arrives or after an error, and in both cases the list panel is filled with an empty list.
	/// </summary>
	private IDictionary<EUpgradeTarget,IDictionary<EUpgradeId,UpgradeData>> upgrades;

	/// <summary>
	/// These two flags join the robots fetch and the player-data fetch: each callback sets its own
	/// flag and calls ShowCurrentUpgrades only if the other flag is already set.
	/// </summary>
	private bool robotListUpdated;
	private bool itemsListUpdated;

	private List<Robot> currentRobotsList = new List<Robot>();
	private List<ItemInfo> currentItemsList = new List<ItemInfo>();

	void Start () 
	{
		foreach(var item in factoryPanels)
		{
			// Gives each sub-panel a back-reference, so its clicks can reach the handlers below.
			item.roboticFactoryPanel.SetMainFactoryScreen(this);
		}
	}

	void Update () 
	{
	}

	/// <summary>
	/// On resume, the data behind the current-upgrades panel is reloaded; for the details panel
	/// this happens only when its IsCurrentUpgradeInfo is set.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			switch(curentFactoryPanel.panelType)
			{
				case EFactoryPanel.CurrentUpgradesPanel:
					UpdateCurrentUpgrades();
				break;
				case EFactoryPanel.ListUpgradesPanel:
					
				break;
				case EFactoryPanel.UpgradePanel:
					var panel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;
					if(panel.IsCurrentUpgradeInfo)
					{
						UpdateCurrentUpgrades();
					}
				break;
			}
		}
	}

	public override void AfterShow ()
	{

		ScreensManager.Instance.ResourcesPanelUp (true);

	}

	public override void Init ()
	{
		GetUpgradeList();
		// The catalog request may still be pending when the panel opens, so slot clicks made
		// before it arrives get an empty list.
		ShowFactotyPanel(EFactoryPanel.CurrentUpgradesPanel);
	}

	/// <summary>
	/// Back steps from the list to the details panel, from details to current upgrades, and from
	/// current upgrades out of the screen.
	/// </summary>
	public void OnBackBtnClick()
	{
		switch(curentFactoryPanel.panelType)
		{
			case EFactoryPanel.CurrentUpgradesPanel:
				GoBack();
				break;
			case EFactoryPanel.ListUpgradesPanel:
				ShowFactotyPanel(EFactoryPanel.UpgradePanel);
				break;
			case EFactoryPanel.UpgradePanel:
				ShowFactotyPanel(EFactoryPanel.CurrentUpgradesPanel);
				break;
		}
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	public void OnNewUpgradeBtnClick()
	{
		// needInit calls the details panel's Init after showing it; this is skipped if that panel
		// is already on screen.
		ShowFactotyPanel(EFactoryPanel.UpgradePanel, true);
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	private void GetUpgradeList()
	{
		WaitingScreenManager.ShowGlobal();
		GameSparksManager.Instance.FactoryGetUpgrades(OnGetUpgradeList);
	}

	private void OnGetUpgradeList(FactoryGetUpgradesResponse responce)
	{
		if(responce.HasErrors)
		{
			upgrades = null;
			WaitingScreenManager.HideGlobal();
			return;
		}

		upgrades = responce.Upgrades;
		WaitingScreenManager.HideGlobal();
	}

	private void UpdateCurrentUpgrades()
	{
		// Clearing both flags first means only the pair of answers started by this call can
		// trigger the refresh.
		robotListUpdated = false;
		itemsListUpdated = false;
		UpdatePlayerData();
		UpdateRobotsList();
	}

	private void UpdateRobotsList()
	{
		WaitingScreenManager.ShowGlobal();
		GameData.Instance.UpdateRobotsData();
		GameData.Instance.GetRobotsList(OnGetRobotsList);
	}

	private void OnGetRobotsList(List<Robot> robotsList)
	{
		robotListUpdated = true;
		WaitingScreenManager.HideGlobal();
		currentRobotsList.Clear();
		if(robotsList != null)
		{
			// FindAll builds a new list of the robots standing at a Factory site; a null answer
			// leaves the list empty.
			currentRobotsList = robotsList.FindAll(x => 
				{
					return x.Site.SiteType == ESiteType.Factory;
				});
		}

		if(itemsListUpdated)
		{
			ShowCurrentUpgrades();
		}
	}

	private void UpdatePlayerData()
	{
		WaitingScreenManager.ShowGlobal();
		GameData.Instance.UpdatePlayerData();
		GameData.Instance.GetPlayerData(OnPlayerDataGet);
	}

	private void OnPlayerDataGet(PlayerDataResponse playerData)
	{
		itemsListUpdated = true;
		WaitingScreenManager.HideGlobal();

		IList<ItemInfo> weapons = null;
		IList<ItemInfo> powerUps = null;

		currentItemsList.Clear();

		if (playerData.VirtualGoods.TryGetValue(EItemType.Weapons, out weapons)) 
		{
			foreach (var item in weapons) 
			{
				if(item != null && item.OnFactory)
				{
					currentItemsList.Add(item);
				}
			}
		}

		if (playerData.VirtualGoods.TryGetValue(EItemType.PowerUp, out powerUps)) 
		{
			// The foreach casts each entry to PowerUpInfo, so every entry under PowerUp must be of
			// that type; only repair power-ups on the factory are kept.
			foreach (PowerUpInfo item in powerUps) 
			{
				if(item != null && item.PowerUpType == EPowerUpType.Repair && item.OnFactory)
				{
					currentItemsList.Add(item);
				}
			}
		}

		if(robotListUpdated)
		{
			ShowCurrentUpgrades();
		}
	}

	private void ShowCurrentUpgrades()
	{
		// Resetting the flags keeps a later lone callback from redrawing with half-updated data.
		robotListUpdated = false;
		itemsListUpdated = false;
		
		switch (curentFactoryPanel.panelType) 
		{
			case EFactoryPanel.CurrentUpgradesPanel:
				var currentUpgradePanel = curentFactoryPanel.roboticFactoryPanel as CurrentUpgradesPanel;
					currentUpgradePanel.UpdateByData(currentRobotsList, currentItemsList);
			break;
			case EFactoryPanel.ListUpgradesPanel:
			break;
			case EFactoryPanel.UpgradePanel:
				var upgradePanel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;
				if(upgradePanel.IsCurrentUpgradeInfo)
				{
					UpdateCurrentUpgradeItem();
					
				}
			break;
		}
	}

	/// <summary>
	/// Re-reads the selected robot or item from the fresh lists by Id or ModId; Find gives null
	/// when it is no longer among the factory entries.
	/// </summary>
	private void UpdateCurrentUpgradeItem()
	{
		var panel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;
		switch(panel.SelectedItemType)
		{
			case ERFUpgradeItemType.Robot:
				var robot = panel.GetSelectedRobotData();
				panel.InitByCurrentUpgrade(
					currentRobotsList.Find(x => 
						{ 
							return x.Id == robot.Id; 
						})
				);
			break;
			case ERFUpgradeItemType.Gun:
			case ERFUpgradeItemType.PWR:
				var itemData = panel.GetSelectedItemData();
				panel.InitByCurrentUpgrade(
					currentItemsList.Find(x => 
						{ 
							return x.ModId == itemData.ModId; 
						})
				);
			break;
			case ERFUpgradeItemType.Player:

				
			break;
		}
	}

	private void ShowFactotyPanel(EFactoryPanel panelType, bool needInit = false)
	{
		// Reopening the visible panel does nothing, which also skips needInit and the data
		// refresh.
		if(curentFactoryPanel != null && curentFactoryPanel.panelType == panelType)
		{
			return;
		}

		if(curentFactoryPanel != null)
		{
			curentFactoryPanel.roboticFactoryPanel.Hide();
		}

		// Every EFactoryPanel value needs an entry in factoryPanels; otherwise newPanel is null
		// and Show throws.
		var newPanel = factoryPanels.Find(x => x.panelType == panelType);
		curentFactoryPanel = newPanel;
		newPanel.roboticFactoryPanel.Show();

		if(needInit)
		{
			newPanel.roboticFactoryPanel.Init();
		}

		switch(panelType)
		{
			case EFactoryPanel.CurrentUpgradesPanel:
				UpdateCurrentUpgrades();
			break;
			case EFactoryPanel.ListUpgradesPanel:
				

			break;
			case EFactoryPanel.UpgradePanel:

			break;
		}
	}

	public void OnUpgradeSlotClick(RFUpgradeSlot slot)
	{
		var upgradePanel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;

		var listPanel = factoryPanels.Find(x => 
			{
				return x.panelType == EFactoryPanel.ListUpgradesPanel;
			}).roboticFactoryPanel as ListUpgradesPanel;

		// An Unknown selection keeps this default robot target.
		var targetType = EUpgradeTarget.robot;
		switch(upgradePanel.SelectedItemType)
		{
			case ERFUpgradeItemType.Robot:
				targetType = EUpgradeTarget.robot;
			break;
			case ERFUpgradeItemType.Gun:
			case ERFUpgradeItemType.PWR:
				targetType = EUpgradeTarget.item;
			break;
			case ERFUpgradeItemType.Player:
				targetType = EUpgradeTarget.player;
			break;
		}

		IDictionary<EUpgradeId,UpgradeData> currentUpgrades;
		if(upgrades != null && upgrades.TryGetValue(targetType, out currentUpgrades))
		{
			listPanel.UpdateByData(new List<UpgradeData>(currentUpgrades.Values));
		}else
		{
			listPanel.UpdateByData(new List<UpgradeData>());
		}

		ShowFactotyPanel(EFactoryPanel.ListUpgradesPanel);
	}

	public void OnUpgradeSlotClick(RFUpgradeSlot slot, Robot robotData)
	{
		var upgradePanel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;

		var listPanel = factoryPanels.Find(x => 
			{
				return x.panelType == EFactoryPanel.ListUpgradesPanel;
			}).roboticFactoryPanel as ListUpgradesPanel;

		var targetType = EUpgradeTarget.robot;
		IDictionary<EUpgradeId,UpgradeData> currentUpgrades;
		List<UpgradeData> list = new List<UpgradeData>();
		if(upgrades != null && upgrades.TryGetValue(targetType, out currentUpgrades))
		{

			// Catalog upgrades this robot has already finished are dropped by Id: with A, B and C
			// in the catalog and B finished, the list shows A and C.
			if(robotData.Upgrades.Finished != null && robotData.Upgrades.Finished.Count > 0)
			{
				foreach(var item in currentUpgrades)
				{
					if(robotData.Upgrades.Finished.Find(x => x.Id == item.Value.Id) == null)
					{
						list.Add(item.Value);
					}
				}
			}else
			{
				list = new List<UpgradeData>(currentUpgrades.Values);
			}
			
			listPanel.UpdateByData(list);
		}else
		{
			listPanel.UpdateByData(new List<UpgradeData>());
		}

		ShowFactotyPanel(EFactoryPanel.ListUpgradesPanel);
	}

	public void OnUpgradeSlotClick(RFUpgradeSlot slot, ItemInfo itemData)
	{
		var upgradePanel = curentFactoryPanel.roboticFactoryPanel as UpgradePanel;

		var listPanel = factoryPanels.Find(x => 
			{
				return x.panelType == EFactoryPanel.ListUpgradesPanel;
			}).roboticFactoryPanel as ListUpgradesPanel;

		var targetType = EUpgradeTarget.item;
		IDictionary<EUpgradeId,UpgradeData> currentUpgrades;
		List<UpgradeData> list = new List<UpgradeData>();
		if(upgrades != null && upgrades.TryGetValue(targetType, out currentUpgrades))
		{
			// Same filtering as the robot overload, but against the item's finished upgrades in
			// the item part of the catalog.
			if(itemData.Upgrades.Finished != null && itemData.Upgrades.Finished.Count > 0)
			{
				foreach(var item in currentUpgrades)
				{
					if(itemData.Upgrades.Finished.Find(x => x.Id == item.Value.Id) == null)
					{
						list.Add(item.Value);
					}
				}
			}else
			{
				list = new List<UpgradeData>(currentUpgrades.Values);
			}

			listPanel.UpdateByData(list);
		}else
		{
			listPanel.UpdateByData(new List<UpgradeData>());
		}

		ShowFactotyPanel(EFactoryPanel.ListUpgradesPanel);
	}

	public void OnUpgradeStarted()
	{
		ShowFactotyPanel(EFactoryPanel.CurrentUpgradesPanel);
	}

	public void OnUpgradeEnded()
	{
		ShowFactotyPanel(EFactoryPanel.CurrentUpgradesPanel);
	}

	public void OnUpgradeItemClick(RFUpgradeItem item)
	{
		var upgradePanel = factoryPanels.Find(x => 
				{
					return x.panelType == EFactoryPanel.UpgradePanel;
				}).roboticFactoryPanel as UpgradePanel;
		
		// The details panel is shown before the upgrade is placed in its selected slot, and
		// without calling Init, so its current state is kept.
		ShowFactotyPanel(EFactoryPanel.UpgradePanel);
		upgradePanel.SetUpgradeToSelectedSlot(item.UpgradeData);
	}

	public void OnCurrentUpgradeItemClick(RFCurrentUpgradeItem item)
	{
		var upgradePanel = factoryPanels.Find(x => 
				{
					return x.panelType == EFactoryPanel.UpgradePanel;
				}).roboticFactoryPanel as UpgradePanel;
		
		ShowFactotyPanel(EFactoryPanel.UpgradePanel);
		
		switch(item.ItemUpgradeType)
		{
			case ERFUpgradeItemType.Robot:
				upgradePanel.InitByCurrentUpgrade(item.GetRobotData());
			break;
			case ERFUpgradeItemType.Gun:
			case ERFUpgradeItemType.PWR:
				upgradePanel.InitByCurrentUpgrade(item.GetItemData());
			break;
			case ERFUpgradeItemType.Player:
				// Player upgrades come from the local profile rather than from the refreshed
				// lists.
				upgradePanel.InitByCurrentUpgrade(GameData.MyProfile);
			break;
		}
	}
}
