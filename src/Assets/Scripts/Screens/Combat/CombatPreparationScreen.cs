/*
 * Runs the real-time briefing before a battle: it opens a session from a match message, redraws
 * both teams' robots from server state packets, sends slot changes and the ready signal, and loads
 * the battle scene once match-phase packets arrive. AfterShow subscribes to the packet,
 * session-state and connection-state events, and Hide removes those subscriptions. InitSparring
 * and InitPvEBattle subscribe OnMatchFound, which removes its own subscription and opens the
 * session. Outgoing data is dropped until the session-state callback sets isReady. Connection
 * loss, MatchEnd and fleeing each clear the waiting overlay fully, go back and reinitialise battle
 * state.
 */
using GameSparks.Api.Messages;
using GameSparks.RT;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatPreparationScreen : IngameScreen, IParentCombatScreen
{
    [SerializeField]
    protected CommonCombatScreen commonCombatScreen;

    /// <summary>
    /// Copied from the selected duel mode in AfterShow; ProceedBriefingState reads it from the
    /// packet only while it is still Unknown.
    /// </summary>
    private ERTBattleMode battleMode = ERTBattleMode.Unknown;
    /// <summary>
    /// Set by any session-state callback; SendNewRobot and SendReadyState return early while it is
    /// false.
    /// </summary>
    private bool isReady = false;
    /// <summary>
    /// Rebuilt from scratch on every briefing state packet.
    /// </summary>
    private List<PlayerBattleData> players = new List<PlayerBattleData>();

    /// <summary>
    /// The entry whose Id equals the local user id; its TeamId decides whether each player's robots
    /// are drawn on our side or the enemy side.
    /// </summary>
    private PlayerBattleData myPlayerData;
    /// <summary>
    /// Serves both as the range of robot indices read for each player and as the slot stride
    /// between players of the same team.
    /// </summary>
    private int slotsPerPlayer;
    /// <summary>
    /// Set on the first MatchEnd, so the popup is shown only once and resuming the app no longer
    /// reconnects.
    /// </summary>
    private bool battleEnd;

	private void Start()
    {
        commonCombatScreen.SetParentCombatScreen(this);
    }

    public override void AfterShow()
    {
        GameSparksManager.RTPacketListner += OnRTPacket;
        GameSparksManager.RTSessionStateListener += OnRTSessionEstablished;

        GameSparksManager.RTManager.onStateChanged += OnCheckStateRT;

        // The stored match message is consumed and cleared; when it is null OnMatchFound only
        // unsubscribes and opens no session.
        OnMatchFound(GameData.Instance.matchMessage);
        GameData.Instance.matchMessage = null;

        battleMode = GameData.Instance.selectedDuelMode;
        // Maps the mode to slots per player; any unlisted mode gives 0, so the briefing draws no
        // robots.
        switch (battleMode)
        {
            case ERTBattleMode.OneVsOne:
            case ERTBattleMode.OneVsAI:
                slotsPerPlayer = 4;
                break;
            case ERTBattleMode.TwoVsTwo:
            case ERTBattleMode.TwoVsAI:
                slotsPerPlayer = 2;
                break;
            case ERTBattleMode.FourVsFour:
            case ERTBattleMode.Sparring:
                slotsPerPlayer = 1;
                break;
            default:
                slotsPerPlayer = 0;
                break;
        }

        // Stays up until the first briefing state packet hides it.
        WaitingScreenManager.ShowGlobal();
    }

    public override void Init()
    {
        commonCombatScreen.Init(GameData.Instance.selectedDuelMode);
        commonCombatScreen.ClearAllSlots();

        // Online and friend duels hide the robot list and fight button; the mode switch below runs
        // afterwards, so AI modes turn both back on and load the robot list.
        switch (GameData.Instance.selectedDuelType)
        {
            case GameData.EDuelType.Online:
            case GameData.EDuelType.WithFriend:
                commonCombatScreen.SetVisibleRobotsList(false);
                commonCombatScreen.SetVisibleFightButton(false);
                break;
        }


        switch (GameData.Instance.selectedDuelMode)
        {
            case ERTBattleMode.OneVsAI:
            case ERTBattleMode.TwoVsAI:
                commonCombatScreen.SetVisibleRobotsList(true);
                commonCombatScreen.SetVisibleFightButton(true);
                GameData.Instance.GetRobotsList(OnGetRobotsList);
                break;
        }
    }

    private void OnGetRobotsList(List<Robot> robotsList)
    {
        commonCombatScreen.UpdateRobotsList(robotsList);
    }

    private void OnRTPacket(RTPacket packet)
    {
        ERTCodes code = (ERTCodes)packet.OpCode;

        switch (code)
        {
            case ERTCodes.BR_Start:
                break;
            case ERTCodes.BR_State:
                ProceedBriefingState(packet);
                break;
            case ERTCodes.BR_ReadyACK:
                ProceedReadyAknowledge(packet);
                break;
            case ERTCodes.BR_NewPlayer:
                ProceedNewPlayer(packet);
                break;
            // Any match-phase packet means the battle has begun: the screen hides, which drops its
            // subscriptions, removes itself, keeps one overlay up and loads the battle scene.
            case ERTCodes.MatchReady:
            case ERTCodes.MatchDelay:
            case ERTCodes.MatchBegin:
            case ERTCodes.MatchBeforeTurn:
            case ERTCodes.MatchTurn:
            case ERTCodes.MatchTurnAction:
            case ERTCodes.MatchEndTurn:
            case ERTCodes.MatchBeforeEnd:
            case ERTCodes.MatchSynchro:
                Hide();
                ScreensManager.RemoveScreen(EScreenType.CombatPreparationScreen);
                // Checked so that a second overlay is not stacked on one that is already showing.
                if (!WaitingScreenManager.IsShowGlobal())
                {
                    WaitingScreenManager.ShowGlobal();
                }
                UnityEngine.SceneManagement.SceneManager.LoadScene("BattleSceneNew");
                break;
            case ERTCodes.MatchEnd:
                // MatchEnd can arrive more than once; the flag keeps it to a single popup.
                if (!battleEnd)
                {
                    battleEnd = true;
                    ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.battleflee.notactivefortoolong.message"), (b) =>
                    {
                        // The overlay can be shown several times (AfterShow, SendReadyState, ready
                        // acknowledgement), so it is hidden until none remains.
                        while (WaitingScreenManager.IsShowGlobal())
                        {
                            WaitingScreenManager.HideGlobal();
                        }
                        GameSparksManager.Instance.InitBattle();
                        GameData.Instance.UpdatePlayerData();
                        GameData.Instance.UpdateRobotsData();

                        GoBack();
                    }, ScreensManager.EPopupLayer.UI, LocalizationManager.GetLocalizedString("screen.all.button.ok"));
                }
                break;
            case ERTCodes.BR_ReadySYN:
            case ERTCodes.BR_NewRobot:
                break;
        }
    }


    private void OnRTSessionEstablished(RTManager.ERTStates state)
    {
        Debug.Log("[CombatPreparationScreen.OnRTSessionEstablished] State: " + state);
        isReady = true;
    }
    
    private void ProceedBriefingState(RTPacket packet)
    {
        Debug.Log("Briefing state updated");

        if (battleMode == ERTBattleMode.Unknown)
        {
            battleMode = (ERTBattleMode)packet.Data.GetInt((uint)EBaseBatteCodes.GameMode).Value;
        }

        var json = packet.Data.GetString((uint)ECurrentBattleCodes.Players);
        // The players list arrives as a JSON string; each parsed element must be a dictionary that
        // PlayerBattleData.Parse turns into a player.
        var list = GameSparks.Core.GSJson.From(json) as IEnumerable<object>;
        
        players.Clear();
        myPlayerData = null;
        // Slots are cleared before drawing, so each packet replaces the whole displayed state
        // rather than merging into it.
        commonCombatScreen.ClearAllSlots();

        foreach (var item in list)
        {
            var player = PlayerBattleData.Parse(item as Dictionary<string, object>);
            players.Add(player);
        }

        myPlayerData = players.Find(x => x.Id == GameData.Instance.PlayerData.UserId);

        {
            // Separate counters per team, so slot offsets restart from 0 on each side.
            int offsetA = 0, offsetB = 0;

            for (int playerIdx = 0; playerIdx < players.Count; playerIdx++)
            {
                var player = players[playerIdx];
                int offset = 0;
                // Compares with the local player's team, so robots from teammates also go into our
                // slots.
                bool isOurTeam = myPlayerData.TeamId == player.TeamId;
                var teamId = (ETeamId)player.TeamId;
                switch (teamId)
                {
                    case ETeamId.TeamA:
                        // Example: with slotsPerPlayer 2, the second TeamA player gets offset 1 *
                        // 2 = 2, and its robots 0 and 1 land in slots 2 and 3.
                        offset = offsetA * slotsPerPlayer;
                        offsetA++;
                        break;
                    case ETeamId.TeamB:
                        offset = offsetB * slotsPerPlayer;
                        offsetB++;
                        break;
                }

                for (int robotIdx = 0; robotIdx < slotsPerPlayer; robotIdx++)
                {
                    // Robots are keyed by slot index within the player; a missing key leaves that
                    // slot empty.
                    if (player.Robots.ContainsKey(robotIdx))
                    {
                        var robot = player.Robots[robotIdx];

                        if (isOurTeam)
                        {
                            commonCombatScreen.UpdateOurSlotByData(offset + robotIdx, new Talnotor.DataTemplates.Robot(robot));
                        }
                        else
                        {
                            commonCombatScreen.UpdateEnemySlotByData(offset + robotIdx, new Talnotor.DataTemplates.Robot(robot));
                        }
                    }
                }
            }
            
            // Hides the overlay that AfterShow showed, once the first full state has been drawn.
            WaitingScreenManager.HideGlobal();
        }
    }

    private void ProceedNewPlayer(RTPacket packet)
    {
        Debug.Log("New player in briefing");
    }

    private void ProceedReadyAknowledge(RTPacket packet)
    {
        // The State value is an int; any nonzero value counts as accepted.
        bool accepted = Convert.ToBoolean(packet.Data.GetInt((uint)ECurrentBattleCodes.State).Value);
        if (accepted)
        {
            // On acceptance the fight button is disabled and the overlay waits for match-phase
            // packets; on rejection the overlay from SendReadyState is hidden so the player can
            // act again.
            commonCombatScreen.SetEnableFightBtn(false);
            WaitingScreenManager.ShowGlobal();
        }
        else
        {
            WaitingScreenManager.HideGlobal();
        }

        Debug.Log(string.Format("Server {0} ready state", accepted ? "accepted" : "rejected"));
    }

    private void ProceedBriefingStart(RTPacket packet)
    {
        Debug.Log(packet.ToString());
    }

    private void SendNewRobot(string robotId, int slotId)
    {
        if (!isReady)
        {
            return;
        }
        // A null robotId, as sent by OnSlotRobotRemove, tells the server the slot is empty.
        Dictionary<int, object> data = new Dictionary<int, object>
        {
            { (int)ECurrentBattleCodes.RobotId, robotId },
            { (int)ECurrentBattleCodes.SlotId, slotId }
        };

        GameSparksManager.Instance.SendRTData(ERTCodes.BR_NewRobot, data);
    }

    private void SendReadyState(bool readyForBattle)
    {
        if (!isReady)
        {
            return;
        }
        // Shown before sending; ProceedReadyAknowledge hides it on rejection or keeps one up on
        // acceptance.
        WaitingScreenManager.ShowGlobal();

        Dictionary<int, object> data = new Dictionary<int, object>
        {
            { (int)ECurrentBattleCodes.State, Convert.ToInt32(readyForBattle) }
        };

        GameSparksManager.Instance.SendRTData(ERTCodes.BR_ReadySYN, data);
    }

    private void OnCheckStateRT(RTManager.ERTStates state)
    {
        // Only acts while the overlay is up, meaning the screen is waiting on the server.
        if (state == RTManager.ERTStates.ConnectionLost && WaitingScreenManager.IsShowGlobal())
        {
            while (WaitingScreenManager.IsShowGlobal())
            {
                WaitingScreenManager.HideGlobal();
            }
            GoBack();
            GameSparksManager.Instance.InitBattle();
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("client.errorcodes.error.general"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
    }

    public void InitPvEBattle(string tileId, string objId, System.Action<int> onJoinRobot)
    {
        // Subscribes before creating the battle so the match-found event is handled when it
        // arrives.
        GameSparksManager.Instance.MatchFoundListener += OnMatchFound;
        GameSparksManager.Instance.CreatePvEBattle(tileId, objId, null, onJoinRobot);
    }

    public void InitSparring()
    {
        GameSparksManager.Instance.MatchFoundListener += OnMatchFound;
        GameSparksManager.Instance.CreateSparringBattle(GameData.Instance.SelectedRobots);
    }

    private void OnMatchFound(MatchFoundMessage message)
    {
        // Removes its own subscription, so each subscription handles one match message at most.
        GameSparksManager.Instance.MatchFoundListener -= OnMatchFound;
        if (message != null)
        {
            GameSparksManager.RTManager.OpenRTSession(message);
        }
    }

    /// <summary>
    /// Leaves the briefing for the world scene instead of the battle scene, dropping the
    /// match-found handler first.
    /// </summary>
    public void OnJoinRobot()
    {
        GameSparksManager.Instance.MatchFoundListener -= OnMatchFound;
        Hide();
        ScreensManager.RemoveScreen(EScreenType.CombatPreparationScreen);
        WaitingScreenManager.ShowGlobal();
        UnityEngine.SceneManagement.SceneManager.LoadScene("WorldScene");
    }

    private void Flee()
    {
        // Sparring and other modes show different confirmation text; confirming either runs
        // CoroutineFlee.
        if (GameData.Instance.selectedDuelMode == ERTBattleMode.Sparring)
        {
            ScreensManager.ShowTwoButtonsPopup(string.Empty,
                                                LocalizationManager.GetLocalizedString("screen.battle.sparring.battleflee.message"),
                                                OnSparringFleePopupClose, 
                                                ScreensManager.EPopupLayer.UI,
                                                LocalizationManager.GetLocalizedString("screen.all.button.yes"),
                                                LocalizationManager.GetLocalizedString("screen.all.button.no"));
        }
        else
        {
            string message = LocalizationManager.GetLocalizedString("screen.combatpreparation.leave.popup.message");
            ScreensManager.ShowTwoButtonsPopup(string.Empty,
                                                message,
                                                OnFleePopupClose,
                                                ScreensManager.EPopupLayer.UI,
                                                "screen.all.button.ok",
                                                "screen.all.button.cancel");
        }
    }

    private void OnFleePopupClose(bool value)
    {
        if (value)
        {
            StartCoroutine(CoroutineFlee());
        }
    }

    private void OnSparringFleePopupClose(bool value)
    {
        if (value)
        {
            StartCoroutine(CoroutineFlee());
        }
    }

    /// <summary>
    /// Calls the base Hide and then drops the three handlers that AfterShow added.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        GameSparksManager.RTPacketListner -= OnRTPacket;
        GameSparksManager.RTSessionStateListener -= OnRTSessionEstablished;

        GameSparksManager.RTManager.onStateChanged -= OnCheckStateRT;
    }

    IEnumerator CoroutineFlee()
    {
        WaitingScreenManager.ShowGlobal();
        GameSparksManager.Instance.Flee(true);
        // Waits two seconds after the flee request before tearing down the overlay and going back.
        yield return new WaitForSeconds(2);
        while (WaitingScreenManager.IsShowGlobal())
        {
            WaitingScreenManager.HideGlobal();
        }
        GoBack();
        // Battle state is reset and player and robot data refreshed after the screen is left.
        GameSparksManager.Instance.InitBattle();
        GameData.Instance.UpdatePlayerData();
        GameData.Instance.UpdateRobotsData();
    }

    private void OnApplicationPause(bool pause)
    {
        // Runs only on resume, and only while the battle has not ended.
        if (!pause)
        {
            Debug.Log("<color=red>OnApplicationPause</color>");
            if (!battleEnd)
            {
                GameSparksManager.RTManager.Reconnect(5f, 10);
            }
        }
    }

    public void OnBackBtnClick()
    {
        Flee();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnFightBtnClick()
    {
        // Sparring is not listed, so in sparring the fight button sends nothing and only plays the
        // sound.
        switch (battleMode)
        {
            case ERTBattleMode.OneVsOne:
            case ERTBattleMode.TwoVsTwo:
            case ERTBattleMode.FourVsFour:
            case ERTBattleMode.OneVsAI:
            case ERTBattleMode.TwoVsAI:
                SendReadyState(true);
                break;
        }
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnSlotRobotAdd(CPRobotSlot slot)
    {
        var data = slot.GetRobotData();
        // A slot without robot data sends a null id, which is the same message a removal sends.
        SendNewRobot(data == null ? null : data.Id, slot.SlotIndex);
    }

    public void OnSlotRobotRemove(CPRobotSlot slot)
    {
        SendNewRobot(null, slot.SlotIndex);
    }
}
