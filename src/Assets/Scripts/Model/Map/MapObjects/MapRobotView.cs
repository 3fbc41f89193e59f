/*
 * Shows an enemy robot on the map and starts a PvE fight when the player comes within range. On
 * entering the range the view asks GameData for the player's robots and, from their charge, picks
 * one of three popups: a fight offer, a recharge warning or a go-to-base warning. Accepting the
 * fight opens the combat preparation screen for this tile and robot. When that screen reports a
 * won robot, a congratulation popup follows, and closing it calls OnJoinRobot. Leaving the range
 * hides a fight popup that is still shown.
 */
using Talnotor.DataTemplates;
using System.Collections.Generic;
using UnityEngine;

public class MapRobotView : MapObjectView, IInteractiveObject
{
    private string tileId;
    private MapEnemy data;

    /// <summary>
    /// Kept from OnClosePopup so that OnClosePopupJoinRobot can call back into the same screen.
    /// </summary>
    private CombatPreparationScreen combatPreparationScreen;
    /// <summary>
    /// A non-null value blocks new robot list requests and any second popup on entering the range.
    /// </summary>
    private IngamePopup fightPopup;

    private bool isInteract;
    /// <summary>
    /// Set while a robots-list request is pending, so entering the range again does not start a
    /// duplicate request.
    /// </summary>
    private bool isRobotsRequest;

    public MapEnemy Data { get { return data; } }
    public string TileId { get { return tileId; } }

    //----------------------------------------------------------------------------------------

    private void Start()
    {
    }

    /// <summary>Method UpdateData.</summary>
    public void UpdateData(string tileID, MapEnemy data)
    {
        this.tileId = tileID;
        this.data = data;

        // data must not be null, because its InteractionRadius is read with no check.
        SetInteractiveRadius(data.InteractionRadius);
    }

    /// <summary>Method SetInteractiveRadius.</summary>
    public void SetInteractiveRadius(float radius)
    {
        SphereCollider sc = GetComponent<SphereCollider>();
        if (sc != null)
        {
            sc.radius = radius;
        }
    }

    /// <summary>
    /// Method GetObjectId.
    /// </summary>
    public override string GetObjectId()
    {
        return data.Id;
    }

    #region IInteractiveObject

    /// <summary>Method OnEnter.</summary>
    public void OnEnterInteract()
    {
        isInteract = true;

        PlayerAvatar.Instance.SendLocationToServer();

        EScreenType currentScreenType = ScreensManager.Instance.GetCurrentOpenedScreenType();
        // No new request is made while combat preparation is already open or a fight popup is
        // still held.
        if(currentScreenType == EScreenType.CombatPreparationScreen || fightPopup != null)
        {
            return;
        }

        if(isRobotsRequest == false)
        {
            isRobotsRequest = true;
            GameData.Instance.GetRobotsList(OnGetRobotsList);
        }
    }

    /// <summary>
    /// Method OnClosePopup.
    /// </summary>
    private void OnClosePopup(bool value)
    {
        if (value)
        {
            // The fight starts as a one-vs-AI battle with no specific duel type.
            GameData.Instance.selectedDuelType = GameData.EDuelType.Unknown;
            GameData.Instance.selectedDuelMode = ERTBattleMode.OneVsAI;

            IUIScreen screen = ScreensManager.ShowScreen(EScreenType.CombatPreparationScreen);
            combatPreparationScreen = screen as CombatPreparationScreen;
            // InitPvEBattle gets this robot's tile and id. Its callback receives the joined
            // robot's element type as a value that is cast to EElementType for the message.
            combatPreparationScreen.InitPvEBattle(tileId,
                                                      GetObjectId(),
                                                      (elementType) =>
                                                      {
                                                          WaitingScreenManager.HideGlobal();

                                                          ScreensManager.ShowOneButtonPopup("Congratulations!",
                                                                                            $"The robot({((EElementType)elementType).ToString()}) has joined you!",
                                                                                            OnClosePopupJoinRobot,
                                                                                            ScreensManager.EPopupLayer.UI);
                                                      });
        }
    }

    /// <summary>
    /// Method OnGetRobotsList.
    /// </summary>
    private void OnGetRobotsList(List<Robot> robotsList)
    {
        // A result that arrives after the player has left the range, or after a popup already
        // exists, is dropped and only clears the pending flag.
        if(isInteract == false || fightPopup != null)
        {
            isRobotsRequest = false;
            return;
        }

        int playerRobotSites = 0;
        int drainedRobots = 0;

        // Only robots on a player site are counted. For example, 3 such robots with one at charge
        // 0 give playerRobotSites 3 and drainedRobots 1.
        for (int index = 0; index < robotsList.Count; index++)
        {
            if (robotsList[index].Site.SiteType == ESiteType.Player)
            {
                playerRobotSites++;

                if (robotsList[index].Charge == 0)
                {
                    drainedRobots++;
                }
            }
        }

        // drainedRobots never exceeds playerRobotSites, so exactly one of the three popups
        // appears. For 3 and 1 it is the fight offer, for 2 and 2 the recharge warning, and for 0
        // robots the base warning.
        if (playerRobotSites > 0 && drainedRobots < playerRobotSites)
        {
            fightPopup = ScreensManager.ShowTwoButtonsPopup("Fight", "Let's fight!!!", OnClosePopup, ScreensManager.EPopupLayer.Map);
        }
        else if (playerRobotSites > 0 && drainedRobots == playerRobotSites)
        {
            fightPopup = ScreensManager.ShowOneButtonPopup("Fight", "You are not ready for the battle. Recharge your robots and return for fighting.", null, ScreensManager.EPopupLayer.Map);
        }
        else if (playerRobotSites == 0)
        {
            fightPopup = ScreensManager.ShowOneButtonPopup("Fight", "You are not ready for the battle. Go to the base, take some robots and return for fighting.", null, ScreensManager.EPopupLayer.Map);
        }

        isRobotsRequest = false;
    }

    /// <summary>
    /// Method OnClosePopup.
    /// </summary>
    private void OnClosePopupJoinRobot(bool value)
    {
        // The popup's answer is ignored; joining is confirmed whenever the popup closes.
        combatPreparationScreen.OnJoinRobot();
    }

    /// <summary>Method OnLeave.</summary>
    public void OnLeaveInteract()
    {
        isInteract = false;

        PlayerAvatar.Instance.SendLocationToServer();

        // The popup is hidden and forgotten only if it is still on screen when the player walks
        // out of range.
        if (fightPopup != null && fightPopup.IsShowed)
        {
            fightPopup.Hide();
            fightPopup = null;
        }
    }
    #endregion

    /// <summary>
    /// Method OnDeactivate.
    /// </summary>
    public override void OnDeactivate() {}
}
