/*
 * Acts as the process-wide cache of player state and settings, reached through Instance after
 * Create. Server-backed data (player data, profiles, robots and market items) each follow one
 * pattern: an Update method asks GameSparksManager for data, a private handler stores the response
 * and records its ServerTime in LastServerTime, and a Get method either answers at once from the
 * cache or keeps a single pending callback for the handler to invoke. Flags and audio levels are
 * stored in PlayerPrefs as ints or floats. After the first successful profiles response the squad
 * is built, and from then on it is refreshed on every login.
 */
using MapzenGo.Models.Plugins;
using Talnotor;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Coop;
using Talnotor.DataTemplates.Players;
using Talnotor.Helpers;
using Talnotor.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameData
{
    public bool AREnabled;

    private static GameData instance;
    private bool playerDataUpdating = false;
    private bool playersProfilesUpdating = false;

    private PlayerDataResponse playerData;

    /// <summary>
    /// Match selections start out as Unknown, and SelectedRobots starts out empty, until the UI
    /// fills them in.
    /// </summary>
    public EDuelType selectedDuelType = EDuelType.Unknown;
    public ERTBattleMode selectedDuelMode = ERTBattleMode.Unknown;
    public List<string> SelectedRobots = new List<string>();
    private List<PlayerProfile> playersProfilesList;

    private GameDataGetPlayerDataAction getPlayerDataCallback;
    private GameDataGetPlayerProfileAction getPlayerProfileCallback;

    private Action<AudioSettings.EAudioType, float> onAudioSettingsChanged;

    private bool pushEnabled = true;

    private bool isOnBase;
    /// <summary>
    /// Overwritten by every response handler that gets a non-null response, so it holds the server
    /// time of the most recent reply.
    /// </summary>
    private long lastServerTime = 0;
    private PortalData portalData = null;

    public PortalData PortalData;
    public GameSparks.Api.Messages.MatchFoundMessage matchMessage = null;

    /// <summary>
    /// Private so that instances come only from Create. Load runs first so that the AR instructions
    /// flag is restored before any code reads it. Profiles are requested again on every login.
    /// </summary>
    private GameData()
    {
        Load();
        InitPortalData();
        MyProfile = new MyProfile();
        GameSparksManager.OnLogin += UpdatePlayersProfiles;
    }

    public static GameData Instance
    {
        get { return instance; }
        private set { instance = value; }
    }

    /// <summary>
    /// Replaces any existing instance on every call; Initialization calls it once in Awake.
    /// </summary>
    public static GameData Create()
    {
        instance = new GameData();
        return instance;
    }
    
    #region ------------------------------------------------------------- SQUADS ----------------------------------

    /// <summary>
    /// Stays false until a profiles response has created the squad and the squad reports itself
    /// valid.
    /// </summary>
    public bool InPartyMode { get { return Squad != null && Squad.IsValid; } }

    public SquadData Squad
    {
        get;
        protected set;
    }

    /// <summary>
    /// Attached to OnLogin only inside InitSquadData, after Squad has been assigned.
    /// </summary>
    public void UpdateSquadData()
    {
        Squad.Refresh();
    }

    /// <summary>
    /// Runs after every successful profiles response, but the null check means the squad and its
    /// handlers are set up only once. The seed profile can be null if the own id is missing from
    /// the list.
    /// </summary>
    protected virtual void InitSquadData()
    {
        if ( Squad == null)
        {
            // create squad here
            Squad = new SquadData(GetOwnPlayerProfileFromList());

            Squad.OnMemberJoined += (x) =>
            {
                // Member ids are joined with " and ", so ids a and b log as "a and b has joined".
                // After logging, the map manager rechecks party mode.
                Debug.Log(string.Format("<color=green>[Party]</color> {0} has joined to the squad", string.Join(" and ", x.Select(m => m.Id).ToArray())));
                GameMapManager.Instance.CheckPartyMode();
            };
 
            Squad.OnMemberLeft += (x) =>
            {
                Debug.Log(string.Format("<color=green>[Party]</color> {0} has left the squad", string.Join(" and ", x.Select(m => m.Id).ToArray())));
            };

            Squad.OnMemberMoved += (x, fr, to) =>
            {
                Debug.Log($"<color=green>[Party]</color> {x.VisibleName} has moved to the new coordinates: {to.ToVector2().ToString()}");
            };

            Squad.OnDissmissed += (x) =>
            {
                Debug.Log($"<color=green>[Party]</color> Squad was disbanded.");
                // Disbanding removes the raid base object from the map and rechecks party mode.
                HomeBasePlugin.Instance.RemoveBaseObject(EBaseType.Raid);
                GameMapManager.Instance.CheckPartyMode();
            };
            
            GameSparksManager.OnLogin += UpdateSquadData;
        }
    }

    #endregion

    public PlayerDataResponse PlayerData
    {
        get { return playerData; }
    }

    public List<PlayerProfile> PlayersProfiles
    {
        get { return playersProfilesList; }
    }

    public static MyProfile MyProfile { get; protected set; }
    
    public string UserId
    {
        get { return GameSparksManager.UserId; }
    }
    
    public bool IsGuest
    {
        // Each flag is stored as 0 or 1. A missing key reads as false here and for the other
        // flags, but IsFirstTime defaults to 1, so it reads true on a fresh install.
        get { return PlayerPrefs.GetInt("IsGuest", 0) == 1; }
        set { PlayerPrefs.SetInt("IsGuest", value == false ? 0 : 1); }
    }

    public bool IsFirstTime
    {
        get { return PlayerPrefs.GetInt("FirstTime", 1) == 1; }
        set { PlayerPrefs.SetInt("FirstTime", value == false ? 0 : 1); }
    }

    public bool IsFastRegistrationFinished
    {
        get { return PlayerPrefs.GetInt("FastRegFinished", 0) == 1; }
        set { PlayerPrefs.SetInt("FastRegFinished", value == false ? 0 : 1); }
    }

    /// <summary>
    /// -1 means PlayerPrefs has not been read yet. The value is static, so it is shared across
    /// instances.
    /// </summary>
    private static int enabledNavigation = -1;

    public bool IsShouldLogout
    {
        get { return PlayerPrefs.GetInt("ShouldLogout", 0) == 1; }
        set { PlayerPrefs.SetInt("ShouldLogout", value == false ? 0 : 1); }
    }

    public bool EnabledNavigator
    {
        get
        {
            // Read from PlayerPrefs only once. A missing key defaults to 1, so the navigator is
            // enabled.
            if (enabledNavigation < 0)
                enabledNavigation = PlayerPrefs.GetInt("NavigatorEnabled", 1);

            return enabledNavigation == 1;
        }
            
        set
        {
            enabledNavigation = value ? 1 : 0;
            PlayerPrefs.SetInt("NavigatorEnabled", enabledNavigation);
        }
    }

    public void AddOnAudioSettingsChangedListener(Action<AudioSettings.EAudioType, float> listener)
    {
        onAudioSettingsChanged += listener;
    }
    
    public void RemoveOnAudioSettingsChangedListener(Action<AudioSettings.EAudioType, float> listener)
    {
        onAudioSettingsChanged -= listener;
    }

    public float Sfx
    {
        // Defaults to full volume (1f). The setter persists the value and then notifies every
        // listener with the audio type and the new value.
        get { return PlayerPrefs.GetFloat("sfx", 1f); }
        set
        {
            PlayerPrefs.SetFloat("sfx", value);
            if (onAudioSettingsChanged != null)
            {
                onAudioSettingsChanged(AudioSettings.EAudioType.Sfx, value);
            }
        }
    }

    public float Music
    {
        get { return PlayerPrefs.GetFloat("music", 1f); }
        set
        {
            PlayerPrefs.SetFloat("music", value);
            if (onAudioSettingsChanged != null)
            {
                onAudioSettingsChanged(AudioSettings.EAudioType.Music, value);
            }
        }
    }

    public bool IsOnBase
    {
        get { return isOnBase; }
        set { isOnBase = value; }
    }

    public long LastServerTime
    {
        get { return lastServerTime; }
        set { lastServerTime = value; }
    }

    #region portal data
    protected void InitPortalData()
    {
        if(portalData == null)
        {
            // Both fields are set to the same new object, and only while the private one is still
            // null.
            PortalData = portalData = new PortalData();
        }
    }
    #endregion // portal data

    private Dictionary<EVGType, List<MarketItem>> marketItemsList;
    private bool marketItemsUpdating = false;
    private Action<Dictionary<EVGType, List<MarketItem>>> getMarketItemsCallback;

    public Dictionary<EVGType, List<MarketItem>> MarketItemsList
    {
        get { return marketItemsList; }
    }

    private List<Robot> robotsList;
    private GameDataGetRobotsListAction getRobotsListCallback;

    public List<Robot> Robots
    {
        get { return robotsList; }
    }

    private bool isDontShowAgainARInstructions = false;

    public bool IsDontShowAgainARInstructions
    {
        get { return isDontShowAgainARInstructions; }
        set
        {
            isDontShowAgainARInstructions = value;
            // Each change is flushed to disk at once through Save.
            Save();
        }
    }

    #region ------------------ saving & loading -------------------------------------------
    public void Save()
    {
        PlayerPrefs.SetInt("isDontShowARInstructions", isDontShowAgainARInstructions ? 1 : 0);

        PlayerPrefs.Save();
    }

    public void Load()
    {
        // Any nonzero stored value reads as true.
        isDontShowAgainARInstructions = PlayerPrefs.GetInt("isDontShowARInstructions", 0) == 0 ? false : true;
    }

    #endregion

    /// <summary>
    /// Unlike the other getters, this one is gated on a null cache rather than an updating flag. A
    /// stored callback replaces any earlier one and waits until OnGetRobotsData runs.
    /// </summary>
    public void GetRobotsList(GameDataGetRobotsListAction callback)
    {
        if (robotsList != null)
        {
            callback(robotsList);
        }
        else
        {
            getRobotsListCallback = callback;
        }
    }

    public void UpdateRobotsData()
        {
            // Clearing the cache makes GetRobotsList calls made during the request wait for the
            // response.
            robotsList = null;
            GameSparksManager.Instance.GetRobotsList(OnGetRobotsData);
        }

    private void OnGetRobotsData(GetAllRobotsResponse getRobotsResponse)
    {
        // On a null response robotsList stays null, and the pending callback receives null.
        if (getRobotsResponse != null)
        {
            lastServerTime = getRobotsResponse.ServerTime;
            robotsList = getRobotsResponse.GetRobotsList();
        }
        if (getRobotsListCallback != null)
        {
            getRobotsListCallback(robotsList);
        }

        getRobotsListCallback = null;
    }

    public void GetPlayerData(GameDataGetPlayerDataAction callback)
    {
        // Before any update has started, this returns the current playerData at once, which may
        // still be null. During an update only the latest callback is kept.
        if (playerDataUpdating == false)
        {
            callback(playerData);
        }
        else
        {
            getPlayerDataCallback = callback;
        }
    }

    public void UpdatePlayerData()
    {
        playerDataUpdating = true;
        GameSparksManager.Instance.GetPlayerData(OnGetPlayerData);
    }

    private void OnGetPlayerData(PlayerDataResponse playerDataResponse)
    {
        if (playerDataResponse != null)
        {
            lastServerTime = playerDataResponse.ServerTime;
            playerData = playerDataResponse;
            // The server's push flag overrides the local default of true, and push registration is
            // requested only when the flag is set.
            PushEnabled = playerDataResponse.PushEnabled;
            NomadMarket = playerDataResponse.NomadMarket;

            if (PushEnabled)
                GameSparksManager.Instance.PushRegistration();
        }

        // The flag is cleared before the pending callback runs, so a GetPlayerData call made
        // inside that callback is answered at once.
        playerDataUpdating = false;
        if (getPlayerDataCallback != null)
        {
            getPlayerDataCallback(playerData);
            getPlayerDataCallback = null;
        }
        
        // The HUD is refreshed even after a failed response, using the previous playerData.
        var map = ScreensManager.Instance.ScreenHUD;
        if( map != null)
        {
            map.UpdateByPlayerData(playerData);
        }
    }

    public void GetOwnPlayerProfile(GameDataGetPlayerProfileAction callback)
    {
        // Each call adds another listener to MyProfile.OnReady.
        MyProfile.OnReady += (x) => callback(x);
    }

    public void UpdatePlayersProfiles()
    {
        // Skips the request while one is in flight or while no user id is known yet; only the
        // player's own id is requested.
        if (playersProfilesUpdating == true || Extensions.IsEmpty(UserId))
        {
            return;
        }

        playersProfilesUpdating = true;
        GameSparksManager.Instance.GetPlayersInfo(new List<string>() { UserId }, OnGetPlayersProfiles);
    }

    private void OnGetPlayersProfiles(GetPlayersInfoResponse obj)
    {
        if (obj == null)
        {
            // A null response only releases the in-flight flag; the cached list and the squad are
            // left unchanged.
            playersProfilesUpdating = false;
            return;
        }

        lastServerTime = obj.ServerTime;

        playersProfilesList = obj.Profiles;
        playersProfilesUpdating = false;

        if (getPlayerProfileCallback != null)
        {
            getPlayerProfileCallback(GetOwnPlayerProfileFromList());
            getPlayerProfileCallback = null;
        }

        // Runs after the list is stored, so the squad can find the player's own profile in it.
        InitSquadData();
    }

    private PlayerProfile GetOwnPlayerProfileFromList()
    {
        // Returns null for a missing or empty list or an empty UserId. Find also returns null when
        // no profile matches the id.
        if (playersProfilesList == null || playersProfilesList.Count == 0 || Extensions.IsEmpty(UserId))
        {
            return null;
        }

        return playersProfilesList.Find(x => x.Id == UserId);
    }


    public void GetMarketItems(Action<Dictionary<EVGType, List<MarketItem>>> callback)
    {
        // Works like GetPlayerData: it answers at once unless an update is in flight, and in that
        // case keeps only the latest callback.
        if (marketItemsUpdating == false)
        {
            callback(marketItemsList);
        }
        else
        {
            getMarketItemsCallback = callback;
        }
    }

    public void UpdateMarketItemsData()
    {
        marketItemsUpdating = true;
        GameSparksManager.Instance.GetMarketItems(OnGetMarketItemsData);
    }

    private void OnGetMarketItemsData(GetMarketItemsResponse marketItemsResponse)
    {
        if (marketItemsResponse != null)
        {
            lastServerTime = marketItemsResponse.ServerTime;
            marketItemsList = marketItemsResponse.Items;
        }

        // The flag is cleared before the callback, and the callback gets the old dictionary if the
        // response was null.
        marketItemsUpdating = false;
        if (getMarketItemsCallback != null)
        {
            getMarketItemsCallback(marketItemsList);
            getMarketItemsCallback = null;
        }
    }


    #region Push

    public bool PushEnabled
    {
        get { return pushEnabled; }
        set { pushEnabled = value; }
    }

    private string pushToken;

    public string PushToken
    {
        get { return pushToken; }
        set { pushToken = value; }
    }
    public NomadMarketInfo NomadMarket { get; set; }
    #endregion

    /// <summary>
    /// Unknown (2) is the initial value of selectedDuelType before a duel type is chosen.
    /// </summary>
    public enum EDuelType
    {
        Online = 0,
        WithFriend = 1,
        Unknown = 2,
    }
}
