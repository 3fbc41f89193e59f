/*
 * Shared combat preparation panel. Init sets the slot layout, the allowed robot sources, the
 * titles and how many slots per player accept robots for the battle mode. To place a robot, the
 * player selects an item in the robot list and then clicks an empty own slot; clicking a filled
 * slot returns its robot to the list. Each move is reported to the parent screen given through
 * SetParentCombatScreen, which must be set before any click. Fight and back clicks are forwarded
 * to that parent too.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Talnotor.DataTemplates;
using System.Linq;

public class CommonCombatScreen : MonoBehaviour
{
    [SerializeField]
    private GameObject fightButtonRoot;
    [SerializeField]
    private Button FightButton;
    [SerializeField]
    protected Image disableFightBtnImage;
    [SerializeField]
    protected DynamicRobotsListPanel robotsListPanel;
    [SerializeField]
    protected List<CPRobotSlot> enemySlots;
    [SerializeField]
    protected List<CPRobotSlot> ourSlots;
    [SerializeField]
    protected Text battleTypeText;
    [SerializeField]
    protected Text opponent1TeamTitleText;
    [SerializeField]
    protected GameObject allyTeamTitleRoot;
    [SerializeField]
    protected Text allyTeamTitleText;
    [SerializeField]
	protected GameObject opponent2TeamTitleRoot;
    [SerializeField]
    protected Text opponent2TeamTitleText;
    private IParentCombatScreen parentCombatScreen;

    private ERTBattleMode battleMode;
    /// <summary>
    /// Own slots with an index at or above this value ignore clicks.
    /// </summary>
    private int slotsPerPlayer;

	// Use this for initialization
	void Start ()
	{
        // Only own slots get a click callback. Enemy slots have none, so clicking them does
        // nothing.
        for (int i = 0; i < ourSlots.Count; i++)
        {
            ourSlots[i].Init(OnRobotSlotClick);
        }
        robotsListPanel.onItemSelected += OnRobotListItemSelected;
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public DynamicRobotsListPanel RobotsListPanel
    {
        get { return robotsListPanel; }
    }

    public void Init(ERTBattleMode battleMode)
    {
        // Reset to 0 first, so a mode without a case below leaves every slot unclickable. The
        // two-player modes still show four slots but accept robots only in slots 0 and 1.
        slotsPerPlayer = 0;
        this.battleMode = battleMode;
        switch (battleMode)
        {
            case ERTBattleMode.OneVsOne:
                InitOneVsOne();
                slotsPerPlayer = 4;
                break;
            case ERTBattleMode.TwoVsTwo:
                InitTwoVsTwo();
                slotsPerPlayer = 2;
                break;
            case ERTBattleMode.OneVsAI:
                InitOneVsAI();
                slotsPerPlayer = 4;
                break;
            case ERTBattleMode.TwoVsAI:
                InitTwoVsAI();
                slotsPerPlayer = 2;
                break;
            case ERTBattleMode.Sparring:
                InitSparring();
                slotsPerPlayer = 1;
                break;
        }
    }

    public void SetVisibleFightButton(bool value)
    {
        fightButtonRoot.SetActive(value);
    }

    public void SetEnableFightBtn(bool value)
    {
        FightButton.interactable = value;
        disableFightBtnImage.gameObject.SetActive(!value);
    }

    public void SetVisibleRobotsList(bool value)
    {
        robotsListPanel.gameObject.SetActive(value);
    }

    public void ClearAllSlots()
    {
        ourSlots.ForEach((x) => { x.RemoveItem(); });
        enemySlots.ForEach((x) => { x.RemoveItem(); });
    }

    public void OnFightBtnClick()
    {
        this.parentCombatScreen.OnFightBtnClick();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnBackBtnClick()
    {
        this.parentCombatScreen.OnBackBtnClick();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void UpdateRobotsList(List<Robot> robotsList)
    {
        robotsListPanel.UpdateList(robotsList);

        robotsListPanel.AllRobotItemsData.ForEach((x) =>
        {
            // Robots with no charge stay in the list but can't be picked. CheckSlots then
            // refreshes the fight button.
            x.IsInteractible = x.RobotData.Charge > 0;
            x.Refresh();
        });
        CheckSlots();
    }

    public void UpdateOurSlotByData(int index, Robot robotData)
    {
        ourSlots[index].UpdateByData(robotData);
    }

    public void UpdateEnemySlotByData(int index, Robot robotData)
    {
        enemySlots[index].UpdateByData(robotData);
    }

    private void InitOneVsOne()
    {
        // PvP and sparring allow Base, Library and Player robots, while both AI modes allow only
        // Player.
        robotsListPanel.SetRestriction(new List<ESiteType>()
        {
            ESiteType.Base, ESiteType.Library, ESiteType.Player
        });

        ShowSlots(4);
        battleTypeText.text = string.Format("1 {0} 1", LocalizationManager.GetLocalizedString("screen.combatpreparation.vs.label"));
        allyTeamTitleRoot.SetActive(false);
		opponent2TeamTitleRoot.SetActive(false);
    }

    private void InitTwoVsTwo()
    {
        robotsListPanel.SetRestriction(new List<ESiteType>()
        {
            ESiteType.Base, ESiteType.Library, ESiteType.Player
        });

        ShowSlots(4);
        battleTypeText.text = string.Format("2 {0} 2", LocalizationManager.GetLocalizedString("screen.combatpreparation.vs.label"));
        allyTeamTitleRoot.SetActive(true);
		opponent2TeamTitleRoot.SetActive(true);
    }

    private void InitOneVsAI()
    {
        robotsListPanel.SetRestriction(new List<ESiteType>()
        {
            ESiteType.Player
        });

        ShowSlots(4);
        battleTypeText.text = string.Format("1 {0} {1}", LocalizationManager.GetLocalizedString("screen.combatpreparation.vs.label"),
            LocalizationManager.GetLocalizedString("screen.combatpreparation.aiteam.title"));
        opponent1TeamTitleText.text = LocalizationManager.GetLocalizedString("screen.combatpreparation.aiteam.title");

        allyTeamTitleRoot.SetActive(false);
		opponent2TeamTitleRoot.SetActive(false);
    }

    private void InitTwoVsAI()
    {
        robotsListPanel.SetRestriction(new List<ESiteType>()
        {
            ESiteType.Player
        });

        ShowSlots(4);
        battleTypeText.text = string.Format("2 {0} {1}", LocalizationManager.GetLocalizedString("screen.combatpreparation.vs.label"),
            LocalizationManager.GetLocalizedString("screen.combatpreparation.aiteam.title"));
        opponent1TeamTitleText.text = LocalizationManager.GetLocalizedString("screen.combatpreparation.aiteam.title");
        allyTeamTitleRoot.SetActive(true);
		opponent2TeamTitleRoot.SetActive(false);
    }

    private void InitSparring()
    {
        robotsListPanel.SetRestriction(new List<ESiteType>()
        {
            ESiteType.Base, ESiteType.Library, ESiteType.Player
        });

        // Sparring uses a single slot on each side, and the enemy slot mirrors whatever the player
        // places.
        ShowSlots(1);
        battleTypeText.text = string.Format("1 {0} 1", LocalizationManager.GetLocalizedString("screen.combatpreparation.vs.label"));
        opponent1TeamTitleText.text = LocalizationManager.GetLocalizedString("screen.combatpreparation.aiteam.title");
        allyTeamTitleRoot.SetActive(false);
		opponent2TeamTitleRoot.SetActive(false);
    }

    public void SetParentCombatScreen(IParentCombatScreen parentCombatScreen)
    {
        this.parentCombatScreen = parentCombatScreen;
    }

    private void ShowSlots(int number)
    {
        // Always walks four indices, so both slot lists need at least four entries. Slots at or
        // past number are hidden; for example, 1 leaves only index 0 visible.
        for (int i = 0; i < 4; i++)
        {
            enemySlots[i].gameObject.SetActive(i < number);
            ourSlots[i].gameObject.SetActive(i < number);
        }
    }

    private void OnRobotSlotClick(CPRobotSlot slot, Robot data)
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

        // For example, in TwoVsTwo slotsPerPlayer is 2, so clicks on slots 2 and 3 play the sound
        // and stop here.
        if (slot.SlotIndex >= slotsPerPlayer)
        {
            return;
        }

        // data is null for an empty slot. If a list item is selected it is placed here; otherwise
        // the click does nothing.
        if (data == null)
        {
            if (robotsListPanel.SelectedItemData != null)
            {
                slot.UpdateByData(robotsListPanel.SelectedItemData.RobotData);

                if (battleMode == ERTBattleMode.Sparring)
                {
                    enemySlots[0].UpdateByData(robotsListPanel.SelectedItemData.RobotData);
                }

                // The placed robot's list item is disabled and deselected so the same robot can't
                // be placed twice.
                robotsListPanel.SelectedItemData.IsInteractible = false;
                robotsListPanel.SelectedItemData.IsEnabled = false;
                robotsListPanel.SelectedItemData.Refresh();
                robotsListPanel.UnselectItem();
                OnSlotRobotAdd(slot);
            }
        }
        else
        {
            slot.RemoveItem();
            if (battleMode == ERTBattleMode.Sparring)
            {
                enemySlots[0].RemoveItem();
            }
            // Finds the list item by robot Id and re-enables it so the robot can be picked again.
            DynamicListRobotData itemData = robotsListPanel.GetItemData(data.Id);
            itemData.IsEnabled = true;
            itemData.IsInteractible = true;
            itemData.Refresh();
            OnSlotRobotRemove(slot);
        }

        CheckSlots();
    }

    private void OnSlotRobotAdd(CPRobotSlot slot)
    {
        this.parentCombatScreen.OnSlotRobotAdd(slot);
    }

    private void OnSlotRobotRemove(CPRobotSlot slot)
    {
        this.parentCombatScreen.OnSlotRobotRemove(slot);
    }

    private void CheckSlots()
    {
        // Fight is enabled when any own slot holds a robot. With all slots empty, the button is
        // disabled and its disable image is shown.
        SetEnableFightBtn(ourSlots.Any(x => x.GetRobotData() != null));
    }

    private void OnRobotListItemSelected(DynamicListRobotData robotItem)
    {
    }
}
