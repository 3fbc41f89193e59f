/*
 * Lets the player move robots between their own numbered slots and a library list. Init subscribes
 * to list selection and starts a chain of requests: player data gives the slot count, the slots
 * are built, the robots list is fetched, and robots whose site is Player fill the slots while
 * their list entries are disabled. Selecting an enabled list item highlights the empty slots.
 * Clicking an empty slot places the selected robot, and clicking a filled slot returns its robot
 * to the list. On OK, each list item's enabled state is compared with the robot's stored site to
 * decide which robots to move. The library request goes first, then the player request, then the
 * screen goes back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;

public class LeaveTakeRobotsScreen : IngameScreen
{
    [SerializeField]
    private RobotsListClickPanel robotsListPanel;
    [SerializeField]
    private GameObject slotsRoot;
    [SerializeField]
    private GameObject slotPrafab;
    [SerializeField]
    private ElementsSettings elementsSettings;

	/// <summary>
	/// Target slot count, taken from the player data's SlotsCount; CreateSlots grows or shrinks
	/// slotsList to match it.
	/// </summary>
	private int slotsNumber;
    /// <summary>
    /// Set to null by Init and filled when the robots list arrives; UpdateSlots and OnOkBtnClick
    /// walk this list.
    /// </summary>
    private List<Robot> curRobotsList;
    private LTRobotsListItem selectedRobotItem;
    /// <summary>
    /// True while the empty slots are highlighted; SetSlotsHighliteState uses it to carry on the
    /// current ring angle.
    /// </summary>
    private bool isSlotsHighlight;
    private List<LTRobotSlot> slotsList = new List<LTRobotSlot>();
    /// <summary>
    /// Pending moves keyed by robot id, so a robot collected twice is stored once; both
    /// dictionaries are cleared only in Init.
    /// </summary>
    private Dictionary<string, Robot> robotsToPlayerList = new Dictionary<string, Robot>();
    private Dictionary<string, Robot> robotsToLibraryList = new Dictionary<string, Robot>();

    private void Start()
    {

    }

    private void Update()
    {

    }

    public override void Init()
    {
        curRobotsList = null;
        // Removing the handler before adding it keeps a repeated Init from subscribing it twice.
        robotsListPanel.onItemSelected -= OnRobotListItemSelected;
        robotsListPanel.onItemSelected += OnRobotListItemSelected;
        // Starts the load chain: player data, then slots, then robots list, then slot filling.
        UpdateSlotsNumber();

        robotsToPlayerList.Clear();
        robotsToLibraryList.Clear();
    }

    private void UpdateRobotsList()
    {
        WaitingScreenManager.ShowGlobal();
        GameData.Instance.GetRobotsList(OnGetRobotsList);
    }

    private void OnGetRobotsList(List<Robot> robotsList)
    {
        curRobotsList = robotsList;
        robotsListPanel.UpdateList(robotsList);
        WaitingScreenManager.HideGlobal();
        UpdateSlots();
    }

    private void UpdateSlotsNumber()
    {
        WaitingScreenManager.ShowGlobal();
        GameData.Instance.GetPlayerData(OnGetPlayerData);
    }

    private void OnGetPlayerData(PlayerDataResponse playerData)
    {
        slotsNumber = (int)playerData.SlotsCount;
        // Slots are created before the robots list is requested, so UpdateSlots has slots to fill.
        CreateSlots();
        WaitingScreenManager.HideGlobal();
        UpdateRobotsList();
    }

    private void OnRobotListItemSelected(RobotsListItem robotItem)
    {
        // A null or non-LT item leaves selectedRobotItem null, which clears the highlight.
        selectedRobotItem = robotItem as LTRobotsListItem;

        if (selectedRobotItem == null)
        {
            SetSlotsUnhighliteState();
        }
        else
        {
            // A disabled item already sits in a slot, so it does not highlight the empty slots.
            if (robotItem.IsEnabled)
            {
                SetSlotsHighliteState();
            }
        }

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    private void SetSlotsHighliteState()
    {
        EElementType elementType = selectedRobotItem.GetRobotData().Element;
        Color slotColor = elementsSettings.GetColor(elementType);

        float rotation = 0;
        // When slots are already highlighted, the angle of the first highlighted ring is copied,
        // so newly highlighted rings spin in step with it instead of starting from 0.
        if (isSlotsHighlight == true)
        {
            foreach (LTRobotSlot slot in slotsList)
            {
                if (slot.IsHighlight == true)
                {
                    rotation = slot.GetRingRotation();
                    break;
                }
            }
        }

        foreach (LTRobotSlot slot in slotsList)
        {
            // Only empty slots are highlighted; filled slots keep whatever state they had.
            if (slot.IsEmpty != true)
            {
                continue;
            }

            slot.Highlight(slotColor, rotation);
        }
        isSlotsHighlight = true;
    }

    private void SetSlotsUnhighliteState()
    {
        foreach (LTRobotSlot slot in slotsList)
        {
            slot.Unhighlight();
        }
        isSlotsHighlight = false;
    }

    private void InitEmptySlots()
    {
        foreach (LTRobotSlot slot in slotsList)
        {
            slot.RemoveItem();
            slot.Unhighlight();
        }
    }

    private void CreateSlots()
    {
        // New slots continue the numbering. For example, with 2 existing slots and slotsNumber 5,
        // three slots are added and titled 3, 4 and 5.
        int prevSlotsNumber = slotsList.Count;
        if (slotsNumber > slotsList.Count)
        {
            int count = slotsNumber - slotsList.Count;

            for (int i = 0; i < count; i++)
            {
                LTRobotSlot slot = CreateSlot();
                slotsList.Add(slot);
                slot.Init(OnRobotSlotClick, prevSlotsNumber + 1 + i);
            }
        }
        else if (slotsNumber < slotsList.Count)
        {
            // Extra slots at the end are destroyed, and their entries are then removed from the
            // list in one range.
            for (int i = slotsNumber; i < slotsList.Count; i++)
            {
                UnityEngine.Object.Destroy(slotsList[i].gameObject);
            }
            slotsList.RemoveRange(slotsNumber, slotsList.Count - slotsNumber);
    }
        // Every remaining slot is emptied and unhighlighted, so robots are placed again from
        // scratch.
        InitEmptySlots();
    }

    private LTRobotSlot CreateSlot()
    {
        // The slot is parented without keeping world position, and its scale is reset to one.
        GameObject slotObj = UnityEngine.Object.Instantiate(slotPrafab, slotsRoot.transform, false);
        LTRobotSlot slotInstance = slotObj.GetComponent<LTRobotSlot>();
        slotInstance.transform.SetParent(slotsRoot.transform);
        slotInstance.transform.localScale = Vector3.one;
        return slotInstance;
    }

    private void UpdateSlots()
    {
        // Each robot at the Player site goes into the first empty slot. If there are more such
        // robots than slots, AddRobotToSlot places nothing for the extras, but their list items
        // are still disabled.
        for (int i = 0; i < curRobotsList.Count; i++)
        {
            if (curRobotsList[i].Site.SiteType == ESiteType.Player)
            {
                AddRobotToSlot(curRobotsList[i]);
                // A disabled list item means "in a slot"; OnOkBtnClick reads this state to work
                // out the moves.
                robotsListPanel.EnableItem(curRobotsList[i].Id, false);
                robotsListPanel.GetItem(curRobotsList[i]).SetInteractible(false);
            }
        }
    }

    private void AddRobotToSlot(Robot robot)
    {
        foreach (LTRobotSlot slot in slotsList)
        {
            if (slot.IsEmpty == true)
            {
                slot.UpdateByData(robot);
                break;
            }
        }
    }

    /// <summary>
    /// Empties every filled slot and restores its list item to enabled, interactable and
    /// library-looking, then redraws the highlight for the current selection.
    /// </summary>
    private void ClearSlots()
    {
        foreach (LTRobotSlot slot in slotsList)
        {
            if (!slot.IsEmpty)
            {
                Robot robot = slot.GetRobotData();
                slot.RemoveItem();
                LTRobotsListItem listItem = robotsListPanel.GetItem(robot) as LTRobotsListItem;
                listItem.SetHighlighted(false);
                listItem.SetEnabled(true);
                listItem.SetInteractible(true);
                listItem.SetSiteVisual(ESiteType.Library);
            }
        }

        if (selectedRobotItem != null)
        {
            SetSlotsHighliteState();
        }
        else
        {
            SetSlotsUnhighliteState();
        }
    }

    private void OnRobotSlotClick(LTRobotSlot slot, Robot data)
    {
        // A null robot means the player clicked an empty slot; it is filled only when a list item
        // is selected.
        if (data == null)
        {
            if (selectedRobotItem != null)
            {
                slot.UpdateByData(selectedRobotItem.GetRobotData());
                // The item is disabled so that OK treats this robot as placed with the player. The
                // selection is then cleared and the highlight removed.
                selectedRobotItem.SetEnabled(false);
                selectedRobotItem.SetInteractible(false);
                selectedRobotItem.SetSiteVisual(ESiteType.Player);
                robotsListPanel.UnselectItem();
                selectedRobotItem = null;
                SetSlotsUnhighliteState();
            }
        }
        else
        {
            // Clicking a filled slot sends its robot back to the list as an enabled library entry.
            slot.RemoveItem();
            LTRobotsListItem listItem = robotsListPanel.GetItem(data) as LTRobotsListItem;
            listItem.SetHighlighted(false);
            listItem.SetEnabled(true);
            listItem.SetInteractible(true);
            listItem.SetSiteVisual(ESiteType.Library);
            
            if (selectedRobotItem != null)
            {
                SetSlotsHighliteState();
            }
            else
            {
                SetSlotsUnhighliteState();
            }
        }
    }

    /// <summary>
    /// Compares the on-screen state with the stored sites. A Player robot whose item is enabled
    /// again was taken out of a slot and goes to the library. A Library robot whose item is
    /// disabled was placed in a slot and goes to the player.
    /// </summary>
    public void OnOkBtnClick()
    {
        foreach (Robot robot in curRobotsList)
        {
            if (robot.Site.SiteType == ESiteType.Player)
            {
                RobotsListItem listItem = robotsListPanel.GetItem(robot);
                if (listItem.IsEnabled == true)
                {
                    robotsToLibraryList[robot.Id] = robot;
                }
            }
            else if (robot.Site.SiteType == ESiteType.Library)
            {
                RobotsListItem listItem = robotsListPanel.GetItem(robot);
                if (listItem.IsEnabled == false)
                {
                    robotsToPlayerList[robot.Id] = robot;
                }
            }
        }

        SendRobots();

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    /// <summary>
    /// The library request goes first, and its callback chains the player request. When neither
    /// dictionary has entries, the screen goes back at once.
    /// </summary>
    private void SendRobots()
    {
        if (robotsToLibraryList.Count > 0)
        {
            SendRobotsToLibrary();
        }
        else if (robotsToPlayerList.Count > 0)
        {
            SendRobotsToPlayer();
        }
        else
        {
            GoBack();
        }
    }

    private void SendRobotsToLibrary()
    {
        List<string> robotsIdList = new List<string>(robotsToLibraryList.Keys);
        GameSparksManager.Instance.MoveRobotToLibrary(robotsIdList, OnRobotsToLibraryCallback);
    }

    private void SendRobotsToPlayer()
    {
        List<string> robotsIdList = new List<string>(robotsToPlayerList.Keys);
        GameSparksManager.Instance.MoveRobotToPlayer(robotsIdList, OnRobotsToPlayerCallback);
    }

    private void OnRobotsToLibraryCallback(MoveRobotToResponse response)
    {
        // Moves to the player run after the library request returns, so the two requests run one
        // after another.
        if (robotsToPlayerList.Count > 0)
        {
            SendRobotsToPlayer();
        }
        else
        {
            GameData.Instance.UpdateRobotsData();
            GoBack();
        }
    }

    private void OnRobotsToPlayerCallback(MoveRobotToResponse response)
    {
        // Robots data is refreshed on GameData before leaving the screen.
        GameData.Instance.UpdateRobotsData();
        GoBack();
    }

    public void OnClearBtnClick()
    {
        ClearSlots();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    /// <summary>
    /// Back commits the pending moves just as OK does, so both calls play the click sound.
    /// </summary>
    public void OnBackBtnClick()
    {
        OnOkBtnClick();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
}
