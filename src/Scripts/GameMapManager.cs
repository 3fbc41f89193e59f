/*
 * Drives the map scene's startup. Start hooks GPS callbacks, shows the map HUD and, through Init,
 * subscribes to login. After login it refreshes player, robot and market data, then either starts
 * the map at once in cheat mode or asks the connection service for GPS status. A Running status
 * calls InitLocation, which initializes tiles, map objects and the player avatar and fetches the
 * profile. OnGetPlayerProfile picks the first screen to show and may offer a neutral robot.
 */
using UnityEngine;
using MapzenGo.Models;
using MapzenGo.Models.Plugins;
using MapzenGo.Helpers;
using Talnotor.DataTemplates;

public class GameMapManager : MonoBehaviour{

    #region Fields
    private static GameMapManager instance;
    #endregion

    #region Properties
    public static GameMapManager Instance
    {
        get { return instance; }
        private set { instance = value; }
    }
    #endregion

    #region Unity events

    private void Awake()
    {
        // Only the first instance becomes Instance; later ones stay alive but are not reachable
        // through it.
        if (instance == null){
            instance = this;
        }
    }

    private void Start()
    {
        // Plain assignment, so it replaces any handlers already set on the connection service.
        ConnectionServicesManager.Instance.OnGPSStatusChange = onGPSStatusChange;
        ConnectionServicesManager.Instance.OnGPSIsNotEnabledByUser = OnGPSIsNotEnabledByUser;

        ScreensManager.HideBattleFieldHUD();
        ScreensManager.ShowHUD();

        Init();
    }

    private void Update() { }

    #endregion Unity events

    #region Public
    public void Init()
    {
        Debug.Log("GameMapManager::Init()");
        // Added with +=, so each call to Init adds one more handler and each login runs all of
        // them.
        GameSparksManager.OnLogin += delegate ()
        {
            GameData.Instance.UpdatePlayerData();
            GameData.Instance.UpdateRobotsData();
            GameData.Instance.UpdateMarketItemsData();
            // Cheat mode skips the GPS check and starts the map at the connection service's
            // CurrentLocation.
            if (Cheat.Instance.IsCheatMode)
                InitLocation();
            else
                ConnectionServicesManager.Instance.CheckStatus();
            WaitingScreenManager.HideGlobal();
        };
    }

    public void InitLocation()
    {
        Debug.Log("GameMapManager::InitLocation()");
        InitLocation(ConnectionServicesManager.Instance.CurrentLocation);
    }

    public void InitLocation(Vector2 location)
    {
        // The waiting screen stays up until OnGetPlayerProfile hides it after the profile update
        // returns.
        WaitingScreenManager.ShowGlobal();
        TileManager.Instance.Init(location);
        MapObjectManager.Instance.Init();
        PlayerAvatar.Instance.Init();
        GameData.MyProfile.Update(() => OnGetPlayerProfile() );
    }
    
    public void SetIsHomeBaseStyle(bool isBase)
    {
        GameData.Instance.IsOnBase = isBase;

        MapUI mapUi = ScreensManager.Instance.ScreenHUD;
        if (mapUi != null)
        {
            mapUi.SetIsHomeBaseStyle(isBase);
        }

        // if we are left from home base and need hide opened windows
        if (!isBase && ScreensManager.Instance.HasOpenedWindows())
        {
            // Only three cases force a close: the profile screen in HomeBase mode, the leave/take
            // robots screen and the regeneration screen. In those cases every open screen is
            // hidden and a popup is shown. Other windows are left open.
            EScreenType screenType = ScreensManager.Instance.GetCurrentOpenedScreenType();
            if (screenType == EScreenType.ProfileScreen)
            {
                ProfileScreen screen = ScreensManager.Instance.TopScreen as ProfileScreen;

                if (screen != null && screen.CurProfileScreenMode == EProfileScreenMode.HomeBase)
                {
                    ScreensManager.HideAllScreens();
                    ScreensManager.ShowOneButtonPopup(string.Empty, "Connection with base lost. Please return to continue", null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
                }
            }
            else if (screenType == EScreenType.LeaveTakeRobotsScreen || screenType == EScreenType.RegenerationScreen)
            {
                ScreensManager.HideAllScreens();
                ScreensManager.ShowOneButtonPopup(string.Empty, "Connection with base lost. Please return to continue", null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
            }
            
        }
    }

    public void CheckPartyMode()
    {
        MapUI mapUi = ScreensManager.Instance.ScreenHUD;
        if (mapUi != null)
        {
            mapUi.SetIsPartyModeStyle(GameData.Instance.InPartyMode);
        }
    }

    #endregion

    #region Private
    private void OnGetPlayerProfile()
    {
        WaitingScreenManager.HideGlobal();
        // Checks run in priority order and at most one screen opens: avatar choice, then
        // specialization, then the main menu. The main menu's flag is cleared so it shows once.
        if (string.IsNullOrEmpty(GameData.MyProfile.Avatar.Data)){
            ScreensManager.ShowScreen(EScreenType.ChooseAvatarScreen, true);
        }
        else if (GameData.MyProfile.RobotSpecialization == ERobotSpecializationType.Unknown ||
            GameData.MyProfile.AuxiliarySpecialization == EPlayerSpecializationType.Unknown)
        {
            ScreensManager.ShowScreen(EScreenType.ChooseSpecializationScreen, true);
        }
        else if (ScreensManager.Instance.needShowMainMenu)
        {
            ScreensManager.ShowScreen(EScreenType.MainMenuScreen, true);
            ScreensManager.Instance.needShowMainMenu = false;
        }

        if (GameData.MyProfile == null)
        {
            Debug.Log("[GameMaptManager::OnGetPlayerProfileForNeutralRobot]: No PlayerProfile ");
            return;
        }

        // The popup appears on every profile load until firstRootCatched becomes true.
        if (GameData.MyProfile.firstRootCatched == true)
        {
            Debug.Log("[GameMaptManager::OnGetPlayerProfileForNeutralRobot]: first root already catched");
        }
        else
        {
            Debug.Log("[GameMaptManager::OnGetPlayerDataForNeutralRobot]: Need create neutral robot");
            ScreensManager.ShowOneButtonPopup("Neutral robot", "An undefined neutral robot moves to you. Check him, maybe he wants to join you.", OnNeutralRobotPopapClose, ScreensManager.EPopupLayer.Map, "screen.all.button.ok");
        }
    }

    private void OnNeutralRobotPopapClose(bool value)
    {
        // Only a confirming close creates the robot, and IsMove is then set on the new view.
        if (value == true)
        {
            MapNeutralRobotView view = MapObjectManager.Instance.CreateNeutralRobot();
            if (view == null)
            {
                Debug.LogWarning("[GameMaptManager::OnNeutralRobotPopapClose]: Can't create neutral robot");
            }
            else
            {
                view.IsMove = true;
            }
        }
    }

    private void onGPSStatusChange(LocationServiceStatus newStatus)
    {
        switch (newStatus)
        {
            case LocationServiceStatus.Stopped:
                WaitingScreenManager.HideGlobal();
                break;
            case LocationServiceStatus.Initializing:
                WaitingScreenManager.ShowGlobal();
                break;
            // Each Running report reinitializes the map at the current location. Stopped and
            // Failed only hide the waiting screen.
            case LocationServiceStatus.Running:
                WaitingScreenManager.HideGlobal();
                InitLocation();
                break;
            case LocationServiceStatus.Failed:
                WaitingScreenManager.HideGlobal();
                break;
        }
    }

    private void OnGPSIsNotEnabledByUser()
    {
        ScreensManager.ShowOneButtonPopup(string.Empty, "GPS is disabled. Please enable GPS and try again.", OnPopupGPSIsNotEnabledClose, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
    }

    private void OnPopupGPSIsNotEnabledClose(bool value)
    {
        // Restarts GPS however the popup was closed, since the value is ignored.
        ConnectionServicesManager.Instance.StartGPS();
    }

   public void OnResourceColected()
    {
        // Refreshes the balance with no completion callback.
        GameData.MyProfile.Balance.Update(null);
    }

    public void OnItemColected()
    {
        GameData.Instance.UpdatePlayerData();
    }
    #endregion
}
