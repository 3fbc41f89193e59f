/*
 * Shows one robot's profile (stats, the equipped weapon and powerup slots, and a skill tree) and
 * lets the player swap the weapon or powerup through a list and a compare panel. Init builds the
 * skill tree view and the skill info panel once, then returns the screen to skill tree mode.
 * InitByRobot fills the screen from a Robot that later handlers read and replace. Selecting a slot
 * hides the tree and opens the list. Picking a list item fills the right side of
 * RPChangeInfoPanel, and its change button sends an install request whose success reloads player
 * and robot data.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Talnotor.DataTemplates.Skills;

public class RobotProfileScreen : IngameScreen 
{
	[SerializeField] private BigRobotView robotView;

	//Stats
	[SerializeField] private Text damageText;
	[SerializeField] private Text defenceText;
	[SerializeField] private RPPartSlot gunSlot;
	[SerializeField] private RPPartSlot powerupSlot;

	//Skills
	[SerializeField]
	private RobotSkillInfoPanel robotSkillInfoPanelPrefab;
	
	//Lists
	[SerializeField] private GameObject listChangePanelsRoot;
	[SerializeField] private RPListPanel listPanel;
	[SerializeField] private RPChangeInfoPanel changeInfoPanel;

	[SerializeField] protected SkillTreeView skillTreePrefab;
	[SerializeField] protected Transform skillTreeContainer;

	private Robot robotData;
	private SkillTreeView skillTree;
	private RobotSkillInfoPanel skillInfo;

	#region PRIVATE_METHODS
	/// <summary>
	/// Wires the child widget callbacks. The slot and change handlers read robotData, so it has to
	/// be set by InitByRobot before they fire.
	/// </summary>
	private void Start()
	{
		gunSlot.OnClick = OnGunClick;
		powerupSlot.OnClick = OnPowerupClick;
		listPanel.SetOnItemSelectCallback(OnItemSelected);
		changeInfoPanel.OnChangeClick = ChangeItems;
    }

    /// <summary>
    /// The two instantiations are guarded, so repeated Init calls reuse the same views. The rest
    /// runs on every call and leaves the screen in skill tree mode with both slots deselected.
    /// </summary>
    public override void Init()
	{
		if(skillTree == null)
		{
			if(skillTreePrefab != null)
			{
				skillTree = Instantiate<SkillTreeView>(skillTreePrefab, skillTreeContainer);
				skillTree.OnSkillSelected = OnSkillItemClick;
			}
		}

		if(skillInfo == null)
		{
			if(robotSkillInfoPanelPrefab != null)
			{
				// The info panel is parented to this screen and hidden at once. It is shown only
				// from OnSkillItemClick.
				skillInfo = Instantiate<RobotSkillInfoPanel>(robotSkillInfoPanelPrefab, transform);
				skillInfo.Hide();
			}
		}

		skillTreeContainer.gameObject.SetActive(true);
		listChangePanelsRoot.SetActive(false);
		powerupSlot.Init();
        gunSlot.Init();
        powerupSlot.IsSelected = false;
        gunSlot.IsSelected = false;
    }

    /// <summary>
    /// Caches the robot for every later handler.
    /// </summary>
    public void InitByRobot(Robot robotData)
	{
		this.robotData = robotData;
		robotView.UpdateByData(robotData);
		damageText.text = string.Format("{0} {1}", robotData.Stats.DamagePoints, LocalizationManager.GetLocalizedString("screen.robotprofile.damage.points"));
		// P0 formats a fraction as a whole percentage, e.g. 0.25 shows as 25 percent.
		defenceText.text = robotData.Stats.DefencePercent.ToString("P0");
		powerupSlot.UpdateByData(robotData.PowerUp);
		gunSlot.UpdateByData(robotData.Weapon);

		// A robot without a skill tree leaves the tree view as it was.
		if(robotData.SkillTree != null)
			robotData.SkillTree.Update(OnSkillTreeUpdated);
	}

	private void OnSkillTreeUpdated(SkillTree tree)
	{
		if(skillTree != null)
		{
			// Detaches this handler from the tree's OnUpdated event, then rebuilds the view at the
			// robot's current level. When no view exists, the handler stays attached.
			robotData.SkillTree.OnUpdated -= OnSkillTreeUpdated;
			skillTree.InitFrom(robotData.Level, robotData.SkillTree);
		}
	}

	private void OnSkillItemClick(SkillTreeNode skillNode)
	{
		if(skillInfo != null)
		{
			if(robotView != null)
				robotView.gameObject.SetActive(false);

			// While the info panel is open, the tree ignores clicks and the robot model is hidden.
			// The hide callback below undoes both and drops the upgrade hook.
			skillTree.SetInteractive(false);
			skillInfo.OnSkillUpdated = OnSkillUpgraded;
			skillInfo.Show(robotData, skillNode, 
				() => 
				{
					skillTree.SetInteractive(true);
					
					if(robotView != null)
						robotView.gameObject.SetActive(true);

					skillInfo.OnSkillUpdated = null;

                });
		}
	}

	/// <summary>
	/// Rebuilds the tree after an upgrade so node levels and states match the refreshed robot.
	/// </summary>
	private void OnSkillUpgraded()
	{
		skillTree.InitFrom(robotData.Level, robotData.SkillTree);
	}

	private void OnGunClick()
	{
		if(gunSlot.IsSelected)
		{
			// Opening the weapon list deselects the powerup slot, so only one list is active at a
			// time.
			skillTreeContainer.gameObject.SetActive(false);
			powerupSlot.IsSelected = false;
			listChangePanelsRoot.SetActive(true);
			listPanel.Init();
			// Init has to come before SetLeftItem, because SetLeftItem ignores data whose kind
			// does not match the panel type.
			changeInfoPanel.Init(RPChangeInfoPanel.ERPChangeInfoPanelType.Weapon);
			changeInfoPanel.SetLeftItem(robotData.Weapon);
			listPanel.UpdateByData(EItemType.Weapons);
		}
		else
		{
			listChangePanelsRoot.SetActive(false);
			skillTreeContainer.gameObject.SetActive(true);
		}
	}

	private void OnPowerupClick()
	{
		if(powerupSlot.IsSelected)
		{
			skillTreeContainer.gameObject.SetActive(false);
			gunSlot.IsSelected = false;
			listChangePanelsRoot.SetActive(true);
			listPanel.Init();
			changeInfoPanel.Init(RPChangeInfoPanel.ERPChangeInfoPanelType.Powerup);
			changeInfoPanel.SetLeftItem(robotData.PowerUp);
			listPanel.UpdateByData(EItemType.PowerUp);
		}
		else
		{
			listChangePanelsRoot.SetActive(false);
			skillTreeContainer.gameObject.SetActive(true);
		}
	}

	private void OnItemSelected(RPListItem listItem)
	{
		if(listItem != null)
		{
			changeInfoPanel.SetRightItem(listItem.ItemData);
		}
		else
		{
			changeInfoPanel.SetRightItem(null);
		}
	}

	private void ChangeItems()
	{
		if(changeInfoPanel.RightItemData == null)
		{
			// Nothing is sent until a list item is chosen on the right side.
			ScreensManager.ShowOneButtonPopup("", "Please select item!");
		}
		else
		{
			// The waiting overlay stays up until the reply. OnItemInstall hides it here only on
			// failure.
			WaitingScreenManager.ShowGlobal();
			GameSparksManager.Instance.InstallItem(robotData.Id, changeInfoPanel.RightItemData.ItemId, changeInfoPanel.RightItemData.ModId, OnItemInstall);
		}
	}

	private void OnItemInstall(InstallItemInRobotResponse response)
	{
		if(!response.IsSuccess)
		{
			WaitingScreenManager.HideGlobal();
			ScreensManager.ShowOneButtonPopup("", "Couldn't install item!!!");
		}
		else
		{
			WaitingScreenManager.ShowGlobal();
			// Both data reloads are requested, and each fetch callback hides the waiting overlay
			// as its data arrives.
			GameData.Instance.UpdatePlayerData();
            GameData.Instance.UpdateRobotsData();
            GameData.Instance.GetPlayerData(OnGetPlayerDataAfterInstall);
            GameData.Instance.GetRobotsList(OnGetRobotsListAfterInstall);
            if (changeInfoPanel.PanelType == RPChangeInfoPanel.ERPChangeInfoPanelType.Weapon)
                ScreensManager.ShowOneButtonPopup("", "Weapon installed successfully.");
            else
                ScreensManager.ShowOneButtonPopup("", "Powerup installed successfully.");

        }
	}

	private void OnGetPlayerDataAfterInstall(PlayerDataResponse playerData)
	{
		WaitingScreenManager.HideGlobal();
		listPanel.Init();
		if(changeInfoPanel.PanelType == RPChangeInfoPanel.ERPChangeInfoPanelType.Weapon)
		{
			listPanel.UpdateByData(EItemType.Weapons);
		}
		else
		{
			listPanel.UpdateByData(EItemType.PowerUp);
		}
	}

	private void OnGetRobotsListAfterInstall(List<Robot> robotsList)
	{
		WaitingScreenManager.HideGlobal();
		// Replaces the cached robot with the fresh copy matched by Id, so later installs and the
		// slot views use the new equipment.
		Robot robotData = robotsList.Find(x => x.Id == this.robotData.Id);
		this.robotData = robotData;
		robotView.UpdateByData(robotData);
		powerupSlot.UpdateByData(robotData.PowerUp);
		gunSlot.UpdateByData(robotData.Weapon);

		listPanel.Init();
		if(changeInfoPanel.PanelType == RPChangeInfoPanel.ERPChangeInfoPanelType.Weapon)
		{
			changeInfoPanel.SetLeftItem(robotData.Weapon);
		}
		else
		{
			changeInfoPanel.SetLeftItem(robotData.PowerUp);
		}
		// Clears the chosen item, so the next change needs a fresh pick from the rebuilt list.
		changeInfoPanel.SetRightItem(null);
	}
	#endregion
}
