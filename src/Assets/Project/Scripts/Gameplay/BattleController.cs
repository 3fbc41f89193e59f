/*
 * Runs one client's side of a turn-based robot battle over a GameSparks real-time session. Start
 * registers the controller with GameSparksManager and subscribes OnRTPacket, which sends each
 * incoming packet by op code to a handler. The handlers parse or update battleData, work out
 * whether the local peer owns the turn, and refresh the HUD and battlefield. The player's chosen
 * action sits in one of three selection fields that exclude each other, and ApplySelectedSkill
 * sends it as an AttackAct packet. A match-end packet, or the 60-second reconnect timeout started
 * on resume, unsubscribes, shows statistics and closes the session.
 */
using Firebase.Messaging;
using GameSparks.Core;
using GameSparks.RT;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using Talnotor.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements IBattle and is passed to GameSparksManager.InitBattle in SubscribeRT and cleared with
/// InitBattle(null) in UnSubscribeRT.
/// </summary>
public class BattleController : MonoBehaviour, IBattle
{
    [SerializeField]
    private Animator cameraAnimator;

    /// <summary>
    /// Awake sets this only while it is empty, so a second controller created while the first is
    /// still referenced leaves it pointing at the first.
    /// </summary>
    private static BattleController instance;
    public static BattleController Instance
    {
        get
        {
            return instance;
        }

        private set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Guards OnMatchBegin, so a repeated begin or synchro packet does not rebuild the robots;
    /// SubscribeRT resets it to false.
    /// </summary>
    private bool battleStart = false;
    /// <summary>
    /// Set when the match ends or the reconnect timeout expires; OnApplicationPause reads it on
    /// resume to decide whether to start a reconnect.
    /// </summary>
    private bool battleCompleted = false;

    /// <summary>
    /// Taken from the power-up JSON in OnMatchBegin and used to split robots into the local and
    /// opposing teams.
    /// </summary>
    private ETeamId myTeamId = ETeamId.Unknown;
    private bool isMyTurn = false;
    private string currentRobotId = string.Empty;

    /// <summary>
    /// Counts consecutive BR_State packets, and any other op code resets it; for example BR_State,
    /// BR_State, MatchTurn gives 1, 2, then 0.
    /// </summary>
    private int countBRState;
    /// <summary>
    /// Handle to the running RecheckSynchro timeout; any incoming packet stops it, because arriving
    /// traffic shows the session is alive.
    /// </summary>
    private Coroutine cRecheckSynchro;

    /// <summary>
    /// Each selection property's setter clears the other two, so at most one of these three fields
    /// is non-null at a time.
    /// </summary>
    private InstantPowerUpsBattleData curInstantPowerUp;
    private SkillBattleData curAttackSkill;
    private SkillBattleData curAssistSkill;
    public bool IsMyTurn { get { return isMyTurn; } }
    public SkillBattleData CurAttackSkill
    {
        get { return curAttackSkill; }
        // Example: after CurAttackSkill is set, setting CurAssistSkill leaves only the assist
        // skill selected and the attack skill null.
        set { curAttackSkill = value; curAssistSkill = null; curInstantPowerUp = null; }
    }
    public SkillBattleData CurAssistSkill
    {
        get { return curAssistSkill; }
        set { curAssistSkill = value; curAttackSkill = null; curInstantPowerUp = null; }
    }
    public InstantPowerUpsBattleData CurInstantPowerUp
    {
        get { return curInstantPowerUp; }
        set { curInstantPowerUp = value; curAttackSkill = null; curAssistSkill = null; }
    }

    private BattleData battleData;
    public BattleData CurrentBattleData { get { return battleData; } }
    public string CurrentRobotId
    {
        get
        {
            return CurrentRobot.RobotId;
        }
    }

    /// <summary>
    /// battleData stays null until OnMatchBegin parses it, so reading this property or
    /// CurrentRobotId before then throws.
    /// </summary>
    public RobotBattleData CurrentRobot { get { return battleData.Robots[battleData.CurRobotId]; } }

    private BattleStatistic battleStatistic;
    public BattleStatistic BattleStatisticData { get { return battleStatistic; } }

    private void Awake()
    {
        if (instance == null) instance = this;

		// Paired with UnlockScreenDim, which is called in OnMatchEnd and at the end of
		// RecheckSynchro.
		TalnotorManager.LockScreenDim();
	}

    void Start()
    {
        SubscribeRT();

        // The camera animation runs from the start; the first MatchBeforeTurn asks DisableAnimator
        // to stop its rotation.
        cameraAnimator.enabled = true;
    }

    private void OnDestroy()
    {
        // Only removes the packet listener; unlike UnSubscribeRT, it does not call
        // InitBattle(null).
        GameSparksManager.RTPacketListner -= OnRTPacket;
    }

    #region Performing Actions
    /// <summary>
    /// Checks attack, then assist, then instant power-up; because the setters keep at most one
    /// selection, only one packet is sent. ResetSkill runs even when nothing was selected or the
    /// send failed.
    /// </summary>
    public void ApplySelectedSkill(RobotBattleData myRobot, RobotBattleData[] enemyRobots)
    {
        if (curAttackSkill != null)
        {
            ApplyAttackSkill(myRobot, enemyRobots, curAttackSkill);
        }
        else if (curAssistSkill != null)
        {
            ApplyAssistSkill(myRobot, enemyRobots, curAssistSkill);            
        }
        else if (curInstantPowerUp != null)
        {
            ConsumeBooster(myRobot, enemyRobots, curInstantPowerUp);
        }

        ResetSkill();
    }

    /// <summary>
    /// The packet keys are 5 for the caster id, 6 for a JSON array of target robot ids and 3 for a
    /// JSON payload holding the skill id.
    /// </summary>
    public void ApplyAttackSkill(RobotBattleData caster, RobotBattleData[] targets, SkillBattleData skill)
    {
        Dictionary<string, string> jsonDict = new Dictionary<string, string>
        {
            {"skillId", skill.Id }
        };

        if (jsonDict.Count > 0)
        {
            bool sendSkillAttackToServer = GameSparksManager.Instance.SendRTData(ERTCodes.AttackAct, new Dictionary<int, object>
            {
                {5, caster.RobotId },
                {6, GSJson.To(targets.Select(x=>x.RobotId).ToArray()) },
                {3, GSJson.To(jsonDict) }
            });

            if (sendSkillAttackToServer)
            {
                // A successful attack send locks all three action buttons. The booster and assist
                // paths lock only assist and instant power-up.
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAttack(true);
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAssist(true);
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockIP(true);
            }
        }
    }

    /// <summary>
    /// Uses the same AttackAct op code as an attack, but the payload carries itemId instead of
    /// skillId, which tells the two apart. The attack button stays usable after a successful send.
    /// </summary>
    public void ConsumeBooster(RobotBattleData caster, RobotBattleData[] targets, InstantPowerUpsBattleData booster)
    {
        Dictionary<string, string> jsonDict = new Dictionary<string, string>
        {
            {"itemId", booster.ItemId }
        };

        if (jsonDict.Count > 0)
        {
            bool sendBoosterToServer = GameSparksManager.Instance.SendRTData(ERTCodes.AttackAct, new Dictionary<int, object>
            {
                {5, caster.RobotId },
                {6, GSJson.To(targets.Select(x=>x.RobotId).ToArray()) },
                {3, GSJson.To(jsonDict) }
            });

            if (sendBoosterToServer)
            {
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAssist(true);
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockIP(true);                
            }
        }
    }

    /// <summary>
    /// A null skill sends nothing. stealSkillIds is serialised as given, so it goes out as null
    /// when the caller omits it.
    /// </summary>
    public void ApplyAssistSkill(RobotBattleData caster, RobotBattleData[] targets, SkillBattleData skill, string[] stealSkillIds = null)
    {
        if(skill != null)
        {
            var skillDataJson = GSJson.To(new Dictionary<string, object>
            {
                {"skillId", skill.Id },
                {"stealSkillIds", stealSkillIds }
            });

            Dictionary<int, object> data = new Dictionary<int, object>()
            {
                { 5, caster.RobotId },
                { 6, GSJson.To(targets.Select(x=>x.RobotId).ToArray()) },
                { 3, skillDataJson }
            };

            bool sendAssistSkillToServer = GameSparksManager.Instance.SendRTData(ERTCodes.AttackAct, data);

            if (sendAssistSkillToServer)
            {
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAssist(true);
                ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockIP(true);
            }
        }
    }

    public void SkipTurn()
    {
        // Sends DefenceAct with an empty body; the send result is ignored and no buttons are
        // locked.
        GameSparksManager.Instance.SendRTData(ERTCodes.DefenceAct, new Dictionary<int, object>{});
    }

    public void Flee(bool fleeFree = false)
    {
        GameSparksManager.Instance.Flee(fleeFree);
    }

    #endregion

    #region RT
    /// <summary>
    /// Registers with the manager before subscribing, and resets battleStart so that the next
    /// MatchBegin or MatchSynchro builds the battlefield.
    /// </summary>
    private void SubscribeRT()
    {
        GameSparksManager.Instance.InitBattle(this);
        GameSparksManager.RTPacketListner += OnRTPacket;
        this.battleStart = false;
    }

    /// <summary>
    /// Undoes SubscribeRT in reverse order: first stops receiving packets, then clears the
    /// registered battle.
    /// </summary>
    private void UnSubscribeRT()
    {
        GameSparksManager.RTPacketListner -= OnRTPacket;
        GameSparksManager.Instance.InitBattle(null);
    }

    /// <summary>
    /// Before the dispatch, any packet counts as a sign of life: a pending reconnect timeout is
    /// stopped and the global waiting screen is hidden.
    /// </summary>
    private void OnRTPacket(RTPacket packet)
    {
        var rtManager = GameSparksManager.RTManager;
        ERTCodes opCode = (ERTCodes)packet.OpCode;

        if (opCode == ERTCodes.BR_State)
        {
            countBRState++;
        }
        else
        {
            countBRState = 0;
        }

        if (cRecheckSynchro != null)
        {
            StopCoroutine(cRecheckSynchro);
            cRecheckSynchro = null;
            WaitingScreenManager.HideGlobal();
        }

        switch (opCode)
        {
            case ERTCodes.MatchDelay:
                Debug.Log("---- RT MatchDelay");

                OnMatchDelay(packet);
            break;

            case ERTCodes.MatchBegin:
                Debug.Log("My peerId = " + rtManager.PeerId + " turn peerId = " + packet.Data.GetInt(2).Value);

                OnMatchBegin(packet);

                break;

            case ERTCodes.MatchBeforeTurn:
                Debug.Log("---- RT MatchBeforeTurn");

                OnMatchBeforeTurn(packet);

                if (cameraAnimator.enabled)
                {
                    DisableAnimator disableAnimator = cameraAnimator.GetComponent<DisableAnimator>();
                    // Null-checked because the animator's object may not carry a DisableAnimator
                    // component.
                    if (disableAnimator != null)
                    {
                        disableAnimator.SetCamRotateFalse();
                    }
                }

                break;

            case ERTCodes.MatchTurn:
                Debug.Log("---- RT MatchTurn");

                OnMatchTurn(packet);

                break;

            case ERTCodes.MatchTurnAction:
                Debug.Log("---- MatchTurnAction");

                OnMatchTurnAction(packet);

                break;

            case ERTCodes.MatchEndTurn:
                Debug.Log("---- RT EndTurn");

                OnMatchEndTurn(packet);

                break;

            case ERTCodes.MatchBeforeEnd:
                OnMatchBeforeEnd(packet);

                break;

            case ERTCodes.MatchEnd:
                Debug.Log("---- RT MatchEnd");

                OnMatchEnd(packet);

                break;

            case ERTCodes.MatchSynchro:
                Debug.Log("---- RT MatchSynchro");

                OnMatchSynchro(packet);

                break;
            case ERTCodes.BR_State:

                // BR_State is handled exactly like MatchEnd, so it ends the battle and closes the
                // session.
                OnMatchEnd(packet);

                break;
            default:
                Debug.Log(opCode + " - Unknown op code!");

                break;
        }
    }

    /// <summary>
    /// Field 3 holds the delay and field 2 the peer id of the turn owner. The countdown is told
    /// whether the local peer moves first. Casting a missing nullable field to int throws.
    /// </summary>
    public void OnMatchDelay(RTPacket packet)
    {
        // STEP 0. Hide Waiting screen
        WaitingScreenManager.HideGlobal();

        // STEP 1. Takes time to delay, the id of the turn peer
        int timeDelay = (int)packet.Data.GetInt(3);
        int turnPeerId = (int)packet.Data.GetInt(2);

        // STEP 2. Shows Countdown to turn
        CountdownScreen countdown = WaitingScreenManager.ShowLocal(typeof(CountdownScreen), null) as CountdownScreen;
        countdown.RunCountdown(timeDelay, GameSparksManager.RTManager.PeerId == turnPeerId);
    }

    /// <summary>
    /// Packet fields: 1 is the team id, 2 the turn peer id, 3 the power-up JSON and 7 the current
    /// robot id. Duplicate begins return early through battleStart.
    /// </summary>
    public void OnMatchBegin(RTPacket packet)
    {
        // STEP 1. Bool - is my turn?
        bool isMyTurn = GameSparksManager.RTManager.PeerId == (int)packet.Data.GetInt(2);

        if (battleStart) return;

        battleCompleted = false;

        // STEP 1. Get powerUp info
        string powerUpData = packet.Data.GetString(3); // Powerup data json

        // STEP 2.1. Set my team id
        ETeamId teamId = GetMyTeamId(powerUpData);
        // The team must be known before the split loop below. If the local peer is not in the
        // JSON, myTeamId is Unknown, and every robot whose TeamId is not Unknown lands in the
        // opponent list.
        this.SetMyTeam(teamId);
        
        // STEP 2.2.
        battleData = BattleData.ParseBattlePacket(powerUpData, (int)packet.Data.GetInt(2), (ETeamId)packet.Data.GetInt(1), packet.Data.GetString(7));        

        // STEP 3.1. Set turn owner. Current robot to select action
        this.SetMyTurn(isMyTurn);
        // Runs after battleData is parsed, because selecting the robot on the battlefield depends
        // on the robots being known.
        SetCurrentRobot(packet.Data.GetString(7));

        // STEP 3.2. Initialization of robots
        List<RobotBattleData> myTeamRobots = new List<RobotBattleData>();
        List<RobotBattleData> oppositeTeamRobots = new List<RobotBattleData>();

        foreach (KeyValuePair<string, RobotBattleData> robotData in battleData.Robots)
        {
            if (robotData.Value.TeamId == myTeamId)
            {
                myTeamRobots.Add(robotData.Value);
            }
            else
            {
                oppositeTeamRobots.Add(robotData.Value);
            }
        }

        BattleFieldManager.Instance.InitMyTeamRobots(myTeamRobots);
        BattleFieldManager.Instance.InitOpponentTeamRobots(oppositeTeamRobots);

        WaitingScreenManager.HideGlobal();

        // Set only at the end, so if parsing throws earlier, the next begin or synchro packet
        // tries again.
        battleStart = true;
    }

    public void OnMatchBeforeTurn(RTPacket packet)
    {
        TurnAction(packet);
    }

    public void OnMatchTurn(RTPacket packet)
    {
        this.TurnAction(packet);

        // Differs from MatchBeforeTurn and MatchTurnAction only in refreshing the opponents'
        // vulnerability markers after the shared turn update.
        BattleFieldManager.Instance.ShowOpponentsVulnerability(isMyTurn);
    }

    public void OnMatchTurnAction(RTPacket packet)
    {
        this.TurnAction(packet);
    }

    /// <summary>
    /// Updates battleData first, because every later step reads it: CurrentRobot, TimeNextTurn and
    /// the action counts.
    /// </summary>
    private void TurnAction(RTPacket packet)
    {
        // STEP 0. Update data
        battleData.UpdateData(
                packet.Data.GetString(3),
                (int)packet.Data.GetInt(2),
                (ETeamId)packet.Data.GetInt(1),
                packet.Data.GetString(7)
            );

        // STEP 1. Bool - is my turn?
        bool isMyTurn = GameSparksManager.RTManager.PeerId == (int)packet.Data.GetInt(2);

        // STEP 2. Set turn owner. Current robot to select action
        this.SetMyTurn(isMyTurn);
        // SetCurrentRobot hides the action panel, so it must run before the panel is shown again
        // below when it is the local turn.
        SetCurrentRobot(packet.Data.GetString(7));

        // Clears any selection left over from the previous turn, so a stale skill cannot be sent.
        ResetSkill();

        ScreensManager.Instance.BattleFieldHUD.ResetSkillView();
        ScreensManager.Instance.BattleFieldHUD.StartBattleTimer(battleData.TimeNextTurn);

        // Closes any open screen before the action panel is shown, so only the HUD for the new
        // turn remains.
        ScreensManager.HideAllScreens();

        if (isMyTurn)
        {
            // STEP 3.1. Active Screen
            ScreensManager.Instance.BattleFieldHUD.SetDescription("Your move");
            ScreensManager.Instance.BattleFieldHUD.ShowBattleChoosingActionPanel();

            // STEP 3.2 Closed buttons 
            ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAttack(battleData.CountAtack <= 0);
            // Assist needs both a remaining assist count for the turn and at least one assist
            // skill on the current robot.
            ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockAssist(battleData.CountAssist <= 0 || CurrentRobot.CountAssistSkills <= 0);
            // Example: CountAssist 1 and CountSpell 0 lock the instant power-up button. The button
            // also locks when instants are blocked or the player holds no instant power-ups.
            ScreensManager.Instance.BattleFieldHUD.ChoosingActionPanel.LockIP(battleData.CountAssist <= 0 || battleData.CountSpell <= 0 || battleData.InsBlock || battleData.InstantsPowerUps.Count <= 0);
        }
        else
        {
            ScreensManager.Instance.BattleFieldHUD.SetDescription("Your wait");
        }

        BattleFieldManager.Instance.UpdateRobots();
    }

    /// <summary>
    /// Resynchronises after a reconnect. Once the battle is built, the packet is applied as a turn
    /// update; otherwise it is treated as a MatchBegin, so it must carry the same fields.
    /// </summary>
    public void OnMatchSynchro(RTPacket packet)
    {
        if (cRecheckSynchro != null)
        {
            StopCoroutine(cRecheckSynchro);
            cRecheckSynchro = null;
        }

        if (battleStart)
        {
            WaitingScreenManager.HideGlobal();

            TurnAction(packet);

            BattleFieldManager.Instance.ShowOpponentsVulnerability(isMyTurn);
        }
        else
        {
            OnMatchBegin(packet);
        }

        // Hides repeatedly until IsShowGlobal reports false, not just once.
        while (WaitingScreenManager.IsShowGlobal())
        {
            WaitingScreenManager.HideGlobal();
        }
    }

    /// <summary>
    /// Applies the same data update as TurnAction, but always shows the waiting text. It does not
    /// reset the selection, restart the timer or show the action panel.
    /// </summary>
    public void OnMatchEndTurn(RTPacket packet)
    {
        battleData.UpdateData(
                packet.Data.GetString(3),
                (int)packet.Data.GetInt(2),
                (ETeamId)packet.Data.GetInt(1),
                packet.Data.GetString(7)
        );

        // Bool - is my turn?
        bool isMyTurn = GameSparksManager.RTManager.PeerId == (int)packet.Data.GetInt(2);

        // Set turn owner. Current robot to select action
        this.SetMyTurn(isMyTurn);
        SetCurrentRobot(packet.Data.GetString(7));

        ScreensManager.HideAllScreens();

        ScreensManager.Instance.BattleFieldHUD.SetDescription("Your wait");

        BattleFieldManager.Instance.UpdateRobots();
    }

    public void OnMatchBeforeEnd(RTPacket packet)
    {
        this.OnMatchEndTurn(packet);
    }

    /// <summary>
    /// Field 4 holds the statistics JSON, and a missing field gives null statistics. Unsubscribing
    /// before the session closes stops any later packet from reaching these handlers.
    /// </summary>
    public void OnMatchEnd(RTPacket packet)
    {
        var matchEndPacket = packet.Data.GetString(4);

        battleStatistic = matchEndPacket == null ? null : BattleStatistic.ParseBattleStatisticPacket(matchEndPacket, GameSparksManager.RTManager.PeerId);

        battleCompleted = true;

        WaitingScreenManager.HideGlobal();

        UnSubscribeRT();
        ScreensManager.Instance.BattleFieldHUD.HideBattleTimer();
        ScreensManager.HideAllScreens();
        // endBattle: true lets the battlefield draw its final state instead of a turn state.
        BattleFieldManager.Instance.UpdateRobots(endBattle: true);

        ScreensManager.ShowScreen(EScreenType.AfterBattleStatisticsScreen, true);        

        TalnotorManager.UnlockScreenDim();

        GameSparksManager.RTManager.CloseRTSession();
    }
    #endregion

    #region Get and Set
    public void SetCurrentRobot(string robotId)
    {
        currentRobotId = robotId;

        // Hides the action panel on every robot change. TurnAction shows it again only when it is
        // the local turn.
        ScreensManager.Instance.BattleFieldHUD.HideBattleChoosingActionPanel();

        BattleFieldManager.Instance.SetIsSelectedRobot(robotId, true, true);
    }

    public void SetMyTeam(ETeamId teamId)
    {
        myTeamId = teamId;
    }

    public void SetMyTurn(bool isMyTurn)
    {
        this.isMyTurn = isMyTurn;
    }

    /// <summary>
    /// Finds the robots entry whose peerId equals the local peer. For example, with robots
    /// [{peerId:1,teamId:2},{peerId:2,teamId:1}] and local PeerId 2, the result is team 1. A
    /// missing "robots" key or no match gives Unknown.
    /// </summary>
    private ETeamId GetMyTeamId(string data)
    {
        var powerUpData = GSJson.From(data) as IDictionary<string, object>;
        var robots = powerUpData.ContainsKey("robots") ? (IList<object>)powerUpData["robots"] : null;

        if (robots == null)
        {
            return ETeamId.Unknown;
        }

        foreach (var robot in robots)
        {
            var robotPowerUpData = (IDictionary<string, object>)robot;

            // Convert.ToInt32 accepts whichever boxed numeric type the JSON parser produced, where
            // a direct unboxing cast would fail.
            if (Convert.ToInt32(robotPowerUpData["peerId"]) == GameSparksManager.RTManager.PeerId)
            {
                return (ETeamId)(Convert.ToInt32(robotPowerUpData["teamId"]));
            }
        }

        return ETeamId.Unknown;
    }

    /// <summary>
    /// Clears through the properties so each setter's clearing rule applies, then refreshes the
    /// target highlights to show nothing selected.
    /// </summary>
    public void ResetSkill()
    {
        this.CurAttackSkill = null;
        this.CurInstantPowerUp = null;
        this.CurAssistSkill = null;

        BattleFieldManager.Instance.ShowTargets();
    }
    #endregion

    #region Additional
    /// <summary>
    /// Asks the RT manager to reconnect, then waits 60 seconds. If any packet arrives first,
    /// OnRTPacket stops this coroutine; otherwise the battle is ended locally, in the same steps as
    /// OnMatchEnd.
    /// </summary>
    private IEnumerator RecheckSynchro()
    {
        GameSparksManager.RTManager.Reconnect(5f, 10);

        yield return new WaitForSeconds(60f);

        // Null statistics mark a battle that ended without a result from the server.
        this.battleStatistic = null;
        this.battleCompleted = true;

        WaitingScreenManager.HideGlobal();

        UnSubscribeRT();
        ScreensManager.Instance.BattleFieldHUD.HideBattleTimer();
        ScreensManager.HideAllScreens();

        BattleFieldManager.Instance.UpdateRobots(endBattle: true);

        ScreensManager.ShowScreen(EScreenType.AfterBattleStatisticsScreen, true);        

        TalnotorManager.UnlockScreenDim();

        GameSparksManager.RTManager.CloseRTSession();
    }
    #endregion

    #region Application events
    /// <summary>
    /// Acts only on resume, when pause is false. It clears leftover waiting screens and then, if
    /// the battle is still running, shows one waiting screen while a reconnect is attempted.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            Debug.Log("<color=red>OnApplicationPause</color>");

            while (WaitingScreenManager.IsShowGlobal())
            {
                WaitingScreenManager.HideGlobal();
            }

            if (!battleCompleted)
            {
                WaitingScreenManager.ShowGlobal();
                if (cRecheckSynchro != null)
                {
                    // Stopping the old timeout first means two timers cannot both end the battle;
                    // the handle is overwritten on the next line.
                    StopCoroutine(cRecheckSynchro);
                }
                cRecheckSynchro = StartCoroutine(RecheckSynchro());
            }
        }
    }
    #endregion
}
