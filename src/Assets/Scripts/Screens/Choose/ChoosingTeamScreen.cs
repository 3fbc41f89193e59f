/*
 * Lets the player pick robots into numbered slots and then sends the chosen ids on according to
 * the duel type. Init shows the global waiting overlay, resets the selection and slots, and
 * requests the robot list; the list callback fills the list and hides the overlay. Slot add and
 * remove callbacks keep a map from slot index to robot id. The fight button turns that map into an
 * ordered list and invokes OnRobotsChoosed, which Init points at OnRobotsSelected.
 */
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Responses;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChoosingTeamScreen : IngameScreen, IParentCombatScreen
{
    [SerializeField]
    protected CommonCombatScreen commonCombatScreen;

    /// <summary>
    /// Slot index to robot id; assigning to a slot replaces its previous id, so each slot holds at
    /// most one robot.
    /// </summary>
    private Dictionary<int, string> selectedRobots = new Dictionary<int, string>();

    public System.Action<IEnumerable<string>> OnRobotsChoosed;    
    
	private void Start()
    {
        commonCombatScreen.SetParentCombatScreen(this);
    }
    
	public override void Init()
    {
        WaitingScreenManager.ShowGlobal();
        selectedRobots.Clear();

        commonCombatScreen.Init(GameData.Instance.selectedDuelMode);
        commonCombatScreen.ClearAllSlots();

        GameData.Instance.GetRobotsList(OnGetRobotsList);

        // Plain assignment rather than +=, so calling Init again leaves one handler instead of
        // stacking copies.
        OnRobotsChoosed = OnRobotsSelected;
    }

    private void OnGetRobotsList(List<Robot> robotsList)
    {
        commonCombatScreen.UpdateRobotsList(robotsList);
        WaitingScreenManager.HideGlobal();
    }

    public void OnRobotsSelected(IEnumerable<string> robots)
    {
        GameData.Instance.SelectedRobots.Clear();
        GameData.Instance.SelectedRobots = new List<string>(robots);

        // Online sparring goes straight to the preparation screen and starts sparring, other
        // online modes go to matchmaking, and friend duels open friend selection.
        switch(GameData.Instance.selectedDuelType)
        {
            case GameData.EDuelType.Online:
                if (GameData.Instance.selectedDuelMode == ERTBattleMode.Sparring)
                {
                    var combatPrepScreen = ScreensManager.ShowScreen(EScreenType.CombatPreparationScreen) as CombatPreparationScreen;
                    combatPrepScreen.InitSparring();

                    ScreensManager.RemoveScreen(EScreenType.ChoosingTeamScreen);
                }
                else
                {
                    ScreensManager.ShowScreen(EScreenType.MatchmakingScreen);
                    GameSparksManager.Instance.CreatePvPBattle(GameData.Instance.selectedDuelMode, (x) => { });
                }

                break;
            case GameData.EDuelType.WithFriend:

                ScreensManager.ShowScreen(EScreenType.ChooseDuellingFriendScreen);
                break;
        }
    }

    public void OnBackBtnClick()
    {
        GoBack();
    }

    public void OnFightBtnClick()
    {
        // Example: {2:"b", 0:"a", 1:""} yields ["a","b"], because empty ids are dropped and order
        // follows slot index, not the order robots were added.
        var result = selectedRobots.Where(x => !string.IsNullOrEmpty(x.Value)).OrderBy(x => x.Key).Select(x => x.Value).ToList();

        // With nothing chosen no handler runs, but the click sound below still plays.
        if (result.Count > 0)
        {
            OnRobotsChoosed.SafeInvoke(result);
        }

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }
    
    public void OnSlotRobotAdd(CPRobotSlot slot)
    {
        var robot = slot.GetRobotData();
        selectedRobots[slot.SlotIndex] = robot.Id;
    }
    
    public void OnSlotRobotRemove(CPRobotSlot slot)
    {
        selectedRobots.Remove(slot.SlotIndex);
    }
}
