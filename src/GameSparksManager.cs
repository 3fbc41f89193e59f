/*
 * Acts as one persistent Unity component that fronts the GameSparks backend. It signs players in
 * and out, wraps each server operation in a request object that reports back through the caller's
 * callback, and passes GameSparks push messages and real-time session events on to C# events.
 * Awake claims the static Instance slot, subscribes the message handlers and attaches an
 * RTManager, and any later copy destroys itself. A successful login takes effect only after a
 * server version check: that check sets IsLogged and fires the queued OnLogin handlers a single
 * time. OnResponse refreshes ServerTime and maintenance data from each response passed to it,
 * while Update advances that clock every frame, sends a location update after a stretch with no
 * response, and raises the maintenance events and then a logout once the scheduled start is
 * reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.RT;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Core;
using Talnotor;
using Talnotor.Requests;
using Talnotor.Requests.Coop;
using Talnotor.Requests.Registration;
using Talnotor.Responses;
using Talnotor.Responses.MapZen;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Helpers;
using Talnotor.Helpers.Localization;
using UnityEngine.SceneManagement;
using System.Text;
using UnityEngine.Purchasing;

public class GameSparksManager : MonoBehaviour
{
    /// <summary>
    /// Backing delegate for OnLogin. It holds handlers added before login and is set to null right
    /// after NotifyLogin invokes it, so each handler runs once.
    /// </summary>
    protected static Action onLogin;
	const string mapZenHost = "https://mz.tiles-service.example/";
	const string getToken = "/getToken?userId={0}";
	const string getTiles = "/getTiles?userId={0}&token={1}";

	/// <summary>
	/// Scene reference whose settings field UpdateGSSettings replaces during Awake. If it is left
	/// unassigned, an error is logged and the settings are left as they are.
	/// </summary>
	[SerializeField]
	protected GameSparksUnity gameSparks;

	/// <summary>
	/// The settings asset that UpdateGSSettings assigns to gameSparks.settings whenever both
	/// references are set.
	/// </summary>
	[SerializeField]
	protected GameSparksSettings prodSettings;
	[SerializeField]
    protected GameSparksSettings testSettings;
	[SerializeField]
	protected GameSparksSettings devSettings;

	/// <summary>
	/// Fallback battle handler. InitBattle points battle here when it receives null, and compares
	/// the previous battle with this instance to tell whether a custom battle was active.
	/// </summary>
	private DefaultBattle defaultBattle = new DefaultBattle();
    public IBattle battle = null;

    /// <summary>
    /// Instance events raised again by the matching message handlers below after they log, so other
    /// objects can subscribe here rather than to the SDK's static listeners.
    /// </summary>
    public event Action<MatchFoundMessage> MatchFoundListener;
	public event Action<MatchNotFoundMessage> MatchNotFoundListener;
	public event Action<MatchUpdatedMessage> MatchUpdatedListener;
	public event Action<ScriptMessage> MessageListener;

    /// <summary>
    /// Static relays for RTManager callbacks. CheckRTManager wires them up once, when it first
    /// creates or finds the RTManager.
    /// </summary>
    public static event Action<RTPacket> RTPacketListner;
	public static event Action<int> RTPlayerConnectListener;
	public static event Action<int> RTPlayerDisconnectListener;
	public static event Action<RTManager.ERTStates> RTSessionStateListener;

	/// <summary>
	/// Set by the first Awake to run. Later copies destroy themselves, so this keeps pointing at
	/// the first surviving object.
	/// </summary>
	public static GameSparksManager Instance { get; private set; }
	public static RTManager RTManager { get; private set; }

	/// <summary>
	/// Subscribing while already logged in runs the handler at once and does not store it;
	/// otherwise the handler waits in onLogin for the next NotifyLogin that passes the version
	/// check.
	/// </summary>
	public static event Action OnLogin
	{
		add
		{
			if (IsLogged)
			{
				value.SafeInvoke();
			}
			else
			{
				// Removing before adding keeps a single copy when the same delegate subscribes
				// twice, so it fires only once per login.
				onLogin -= value;
				onLogin += value;
			}
		}

		remove
		{
			onLogin -= value;
		}
	}

	/// <summary>
	/// NotifyLogout invokes this and then sets it to null, so its handlers must subscribe again for
	/// each session.
	/// </summary>
	public static event Action onLogout;

	/// <summary>
	/// Becomes true only inside the NotifyLogin version-check callback and false in NotifyLogout.
	/// It also gates the idle location updates in UpdateIdlingState.
	/// </summary>
	public static bool IsLogged { get; protected set; }
	public static string UserId { get; set; }

	/// <summary>
	/// Set from the millisecond timestamp of the last response passed to OnResponse, then moved
	/// forward by frame time in Update between responses.
	/// </summary>
	public static DateTime ServerTime { get; protected set; }
	public static MaintenanceData ScheduledMaintenance { get; protected set; }

    /// <summary>
    /// Seconds without a response through OnResponse before UpdateIdlingState sends a location
    /// update. At 60 frames per second, the timer passes 20 after about 1200 frames.
    /// </summary>
    private float idleTimeout = 20f;
    private float idleTimer = 0;

    /// <summary>
    /// Does nothing when no Instance exists, and the callback is then never called. Otherwise the
    /// callback receives the raw Data of the PLAYER_CHECK_BALANCE response.
    /// </summary>
    public static void GetAccountBalance(Action<GSData> callback)
    {
        if (Instance != null)
        {
            new Talnotor.Requests.TalnotorRequest<RawResponse>()
            .SetEvent("PLAYER_CHECK_BALANCE")
            .SetCallback(x =>
                {
                    callback.Invoke(x.Data);
                })
            .SendRequest();
        }
    }

    #region unity callbacks
    /// <summary>
    /// UpdateGSSettings runs before the singleton check, so a duplicate copy also applies settings
    /// to its own gameSparks reference before it is destroyed.
    /// </summary>
    void Awake()
    {
		UpdateGSSettings();

        if (Instance == null)
        {
            Instance = this;

			// Only the first instance subscribes, which keeps each push message handled once no
			// matter how many copies get created.
			SessionTerminatedMessage.Listener += OnSessionTerminatedMessage;
			ChallengeChangedMessage.Listener += OnChallengeChangedMessage;
			ChallengeDeclinedMessage.Listener += OnChallengeDeclinedMessage;
			ChallengeDrawnMessage.Listener += OnChallengeDrawnMessage;
			ChallengeTurnTakenMessage.Listener += OnChallengeTurnTakenMessage;
			MatchFoundMessage.Listener += OnMatchFoundMessage;
			MatchNotFoundMessage.Listener += OnMatchNotFoundMessage;
			MatchUpdatedMessage.Listener += OnMatchUpdatedMessage;
            ScriptMessage.Listener += OnScriptMessage;

            // Attaches the RTManager to this object, so it survives scene loads together with the
            // manager.
            CheckRTManager();

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second manager arriving with a new scene removes its whole GameObject, leaving the
            // first one in charge.
            Destroy(gameObject);
        }

        // Runs on every Awake, including on a copy that is being destroyed.
        battle = defaultBattle;
    }

    /// <summary>
    /// Registers the account first. On success it uploads the avatar as a base64 PNG through a
    /// NEW_AVATAR event keyed by the new user id. The callback reports None on success and
    /// GSUsernameTaken for any registration error at all.
    /// </summary>
    public void RegisterPlayer(string login, string displayName, string password, string avatarId, Sprite avatar, Action<AuthRegError> callback = null)
    {
        Debug.Log("Start registration player");

        // When there is no sprite, an empty string is sent as the avatar. Otherwise the sprite's
        // whole texture is encoded as PNG and then as base64.
        string sAvatar = avatar != null ? Convert.ToBase64String(avatar.texture.EncodeToPNG()) : string.Empty;

        Debug.Log(sAvatar.Length);
        (new RegistrationRequest())
            .SetDisplayName(displayName)
            .SetUserName(login)
            .SetPassword(password)
            .SetScriptData(new GSRequestData().AddString("avatarId", avatarId))
            .Send((response) =>
            {
                // The avatar upload starts only after the registration reply, because it needs
                // response.UserId.
                if (response.HasErrors)
                {
                    Debug.Log("Error Registered User" + response.Errors.JSON.ToString());
                }
                else
                {
                    Debug.Log("Registration completed!");
                    (new LogEventRequest())
                    .SetEventKey("NEW_AVATAR")
                    .SetEventAttribute("id", response.UserId)
                    .SetEventAttribute("avatar", sAvatar)
                    .Send((responseinner) =>
                    {
                        if (responseinner.HasErrors)
                        {
                            Debug.Log("Error save avatar" + responseinner.Errors.JSON.ToString());
                        }
                        else
                        {
                            Debug.Log("Avatar save to db!");
                        }
                    });
                }
                // The caller's callback fires right after the avatar request is sent, without
                // waiting for its reply, so an avatar save error never reaches the caller.
                if (!response.HasErrors)
                {
                    if (callback != null)
                        callback.Invoke(AuthRegError.None);
                }
                else
                {
                    if (callback != null)
                        callback.Invoke(AuthRegError.GSUsernameTaken);
                }
            });
    }

    /// <summary>
    /// Sends no request when no callback is given. On success it reads scriptData.avatar.avatar as
    /// base64 and decodes it into a texture. On error it only logs, and the callback is not called.
    /// </summary>
    public void GetAvatar(Action<Sprite> callBack = null)
    {
        if (callBack == null)
        {
            return;
        }
        (new LogEventRequest()).SetEventKey("GET_AVATAR").Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.Log("Error get avatar" + response.Errors.JSON.ToString());
                }
                else
                {
                    GSData scriptData = response.ScriptData.GetGSData("avatar");

                    string sAvatar = scriptData.GetString("avatar");
                    byte[] avatar = Convert.FromBase64String(sAvatar);
                    // The 128 by 128 size is only a starting point, because
                    // ImageConversion.LoadImage resizes the texture to the decoded image.
                    Texture2D texture = new Texture2D(128, 128);
                    ImageConversion.LoadImage(texture, avatar);
                    // The sprite covers the whole texture with its pivot at the centre (0.5, 0.5).
                    callBack.Invoke(Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
                }
            });
    }

    public void SaveBasePosition(Vector2 basePosition, Action<bool, GSData> callBack = null)
    {
        // The Vector2 is cast to Vector2d for the request. The caller's callback receives the
        // response's Success flag and Data.
        ChangeBaseLocationRequest request = new ChangeBaseLocationRequest((Vector2d)basePosition, x =>
                {
                    callBack.SafeInvoke(x.Success, x.Data);
                });

        request.SendRequest();
    }

    public void GetBaseInfo(Action<GetBaseDataResponse> callback = null)
    {
        // Sends nothing when no callback is supplied, since the result would have nowhere to go.
        if (callback != null)
        {
            new TalnotorRequest<GetBaseDataResponse>()
            .SetEvent("GET_BASE_LOCATION")
            .SetCallback(callback)
            .SendRequest();
        }
    }

    public void GetTilesForRegion(Vector2 leftDownPos, Vector2 rightTopPos, Action<TilesForRegionResponse> onResponse = null)
    {
        new TilesForRegionRequest(leftDownPos, rightTopPos, onResponse)
            .SendRequest();
    }

    /// <summary>
    /// Uses the built-in account details request. On errors, onResponse receives null instead of a
    /// parsed PlayerDataResponse.
    /// </summary>
    public void GetPlayerData(Action<PlayerDataResponse> onResponse = null)
    {
        (new AccountDetailsRequest()).Send((response) =>
                {
                    onResponse.SafeInvoke(response.HasErrors == false ? PlayerDataResponse.Parse(response) : null);
                });
    }

	public void GetPlayerFriends(Action<GetPlayerFriendsResponse> callback)
	{
		new TalnotorRequest<GetPlayerFriendsResponse>()
			.SetEvent("PLAYER_GET_FRIENDS")
			.SetCallback(callback)
			.SendRequest();
	}

    #endregion

    #region on messages
    void OnSessionTerminatedMessage(SessionTerminatedMessage message)
	{
		Debug.Log("---- SessionTerminatedMessageHandler MessageId: " + message.MessageId);
	}

	/// <summary>
	/// Like the session-terminated handler above, the challenge handlers only log the message and
	/// challenge ids and raise no events.
	/// </summary>
	void OnChallengeChangedMessage(ChallengeChangedMessage message)
	{
		Debug.Log("---- ChallengeChangedMessage MessageId: " + message.MessageId + " ChallengeId: " + message.Challenge.ChallengeId);
	}

	void OnChallengeDeclinedMessage(ChallengeDeclinedMessage message)
	{
		Debug.Log("---- ChallengeDeclinedMessage MessageId: " + message.MessageId + " ChallengeId: " + message.Challenge.ChallengeId);
	}

	void OnChallengeDrawnMessage(ChallengeDrawnMessage message)
	{
		Debug.Log("---- ChallengeDrawnMessage MessageId: " + message.MessageId + " ChallengeId: " + message.Challenge.ChallengeId);
	}

	void OnChallengeTurnTakenMessage(ChallengeTurnTakenMessage message)
	{
		Debug.Log("---- ChallengeTurnTakenMessage MessageId: " + message.MessageId + " ChallengeId: " + message.Challenge.ChallengeId);
	}

    /// <summary>
    /// The match handlers log first and then pass the message on to the matching instance event for
    /// subscribers.
    /// </summary>
    void OnMatchFoundMessage(MatchFoundMessage message)
	{
		Debug.Log("---- MatchFoundMessage MessageId: " + message.MessageId);
		MatchFoundListener.SafeInvoke(message);
	}

	void OnMatchNotFoundMessage(MatchNotFoundMessage message)
	{
		Debug.Log("---- MatchNotFoundMessage MessageId: " + message.MessageId);
		MatchNotFoundListener.SafeInvoke(message);
	}

	void OnMatchUpdatedMessage(MatchUpdatedMessage message)
	{
		Debug.Log("---- MatchUpdatedMessage MessageId: " + message.MessageId);
		MatchUpdatedListener.SafeInvoke(message);
	}

	/// <summary>
	/// A coop invitation opens an Accept/Decline popup that answers the squad invite. Every
	/// non-null message then goes through the battle-with-friends dispatch. MessageListener
	/// receives every message, including null.
	/// </summary>
	void OnScriptMessage(ScriptMessage msg)
	{
		if (msg != null)
        {
			switch (msg.ExtCode)
			{
                case "COOP_INVITATION_MESSAGE":
                    {
                        // The squad id is captured here so the popup's close action can answer the
                        // right invite later.
                        string squadId = msg.Data.GetString("id");
						string userName = msg.Data.GetString("inviter");
                        string title = "Party mode invitation";
						string body = "{0} invites you to the party mode";

                        ScreensManager.ShowTwoButtonsPopup(title, string.Format(body, userName), new PopupCloseAction((x) =>
                            {
                                // The popup reports true for the first button ("Accept") and false
                                // for "Decline".
                                if (x)
                                    AcceptSquadInvite(squadId);
                                else
                                    DeclineSquadInvite(squadId);
							}), ScreensManager.EPopupLayer.UI, "Accept", "Decline");
					}
					break;
			}

            OnBattleWithFriendScriptMessage(msg);
        }

        MessageListener.SafeInvoke(msg);
    }
    #endregion

    #region login

    /// <summary>
    /// Sends nothing when either string is empty, and the callback is then never called. A null
    /// string throws on .Length. On a reply, OnAuthResponse handles it.
    /// </summary>
    public void DoLogin(string usrName, string usrPwd, Action<AuthenticationResponse> callback)
    {
        if (usrName.Length > 0 && usrPwd.Length > 0)
        {
            (new AuthenticationRequest())
                .SetUserName(usrName)
                .SetPassword(usrPwd).Send((response) => { OnAuthResponse(response, callback); });
        }
    }

    /// <summary>
    /// Blocks a second logout while one is in flight. The flag is cleared in the reply callback,
    /// whether or not the logout succeeded.
    /// </summary>
    bool doingLogout;
    /// <summary>
    /// Runs only when logged in. On server success it signs out of Facebook if that session is
    /// active, clears the login state, and shows the login screen at the end of the frame. On
    /// failure only the guard flag is reset.
    /// </summary>
    public void DoLogout()
    {
        if (IsLogged && doingLogout == false)
        {
            doingLogout = true;
            LogoutRequest(delegate (bool success)
            {
                doingLogout = false;
                if (success)
                {
                    if (FacebookManager.Instance != null && FacebookManager.Instance.IsLoggedIn)
                    {
                        FacebookManager.Instance.Logout();
                    }
                    NotifyLogout();
                    StartCoroutine(DelayedLogin());
                }
            });
        }
    }

    /// <summary>
    /// Device authentication that uses the name as the display name. It shares OnAuthResponse, so
    /// success leads to the same NotifyLogin flow as DoLogin.
    /// </summary>
    public void DoAnonymousLogin(string usrName, Action<AuthenticationResponse> callback)
    {
        if (usrName.Length > 0)
        {
            (new DeviceAuthenticationRequest())
                .SetDisplayName(usrName)
                .Send((response) => { OnAuthResponse(response, callback); });
        }
    }

    /// <summary>
    /// Shows server error popups and forwards the response, but, unlike OnAuthResponse, it neither
    /// stores UserId nor calls NotifyLogin.
    /// </summary>
    private void OnDeviceAuthResponse(AuthenticationResponse rsp, Action<AuthenticationResponse> callback)
    {
        if (rsp != null)
        {
            if (rsp.HasErrors)
            {
                ParseErrors(rsp.Errors);
            }

            callback.SafeInvoke(rsp);
        }
    }

    /// <summary>
    /// On success it stores UserId and starts NotifyLogin before the caller's callback runs.
    /// IsLogged turns true only when the version check answers, so the callback can run while
    /// IsLogged is still false.
    /// </summary>
    private void OnAuthResponse(AuthenticationResponse rsp, Action<AuthenticationResponse> callback)
    {
        if (rsp != null)
        {
            if (!rsp.HasErrors)
            {
                UserId = rsp.UserId;
                NotifyLogin();
            }
            else
            {
                ParseErrors(rsp.Errors);
            }

            callback.SafeInvoke(rsp);
        }
    }

    /// <summary>
    /// Shows a popup only when the errors carry a "response" object. ShowServerMessage then also
    /// needs title and message in it; other errors show nothing.
    /// </summary>
    private void ParseErrors(GSData errors)
    {
        if (errors.ContainsKey("response"))
        {
            GSData errorResponse = errors.GetGSData("response");
            if (errorResponse != null)
            {
                ShowServerMessage(errorResponse);
            }
        }
    }

    /// <summary>
    /// Login counts as complete only if the client version is accepted. onLogin fires once and is
    /// then cleared, and a rejected version closes the application.
    /// </summary>
    private void NotifyLogin()
    {
        CheckVersion((x, y) =>
        {
            if (x)
            {
                IsLogged = true;
                onLogin.SafeInvoke();
                onLogin = null;
            }
            else
            {
                // Application.Quit has no effect in the Unity editor, so an editor session stays
                // open even after a rejected version.
                Application.Quit();
            }
        });
    }

    private void NotifyLogout()
    {
        UserId = string.Empty;
        IsLogged = false;

        onLogout.SafeInvoke();
        onLogout = null;
    }

    /// <summary>
    /// Waits until the end of the current frame before showing and initialising the login screen.
    /// </summary>
    private IEnumerator DelayedLogin()
    {
        yield return new WaitForEndOfFrame();
        ScreensManager.ShowScreen(EScreenType.LoginScreen, needInit: true);
    }

    private void LogoutRequest(Action<bool> callback)
    {
        new TalnotorRequest<SimpleResponse>()
            .SetEvent("PLAYER_LOGOUT")
            .SetCallback(x =>
                {
                    // The callback receives the Suceeded flag exactly as the response type spells
                    // it.
                    callback.SafeInvoke(x.Suceeded);
                })
            .SendRequest();
    }
    #endregion

    #region check logged in
    /// <summary>
    /// Handle used by StopCheckGSAuth. Calling StartCheckGSAuth twice overwrites it, so only the
    /// later coroutine can still be stopped.
    /// </summary>
    Coroutine waitAndExecRoutine;

	public void StartCheckGSAuth()
	{
		// After Constants.GS_WAIT_TIME_BEFORE_CHECK seconds, CheckAuthCallback decides between the
		// world scene and the login screen.
		waitAndExecRoutine = StartCoroutine(WaitAndExecute(Constants.GS_WAIT_TIME_BEFORE_CHECK, CheckAuthCallback));
	}

    public void StopCheckGSAuth()
    {
        if (waitAndExecRoutine != null)
        {
            StopCoroutine(waitAndExecRoutine);
        }
    }

    IEnumerator WaitAndExecute(float time, Action toExecute)
    {
        yield return new WaitForSeconds(time);

        if (toExecute != null)
            toExecute();
    }

    void CheckAuthCallback()
    {
        // Both conditions must hold: the service is reachable and a session is already
        // authenticated.
        if (GS.Available && GS.Authenticated)
            Authenticated();
        else
            NotAuthenticated();
    }

    /// <summary>
    /// Loads WorldScene straight away while NotifyLogin's version check is still pending, so
    /// IsLogged may still be false during the new scene's first frames.
    /// </summary>
    public void Authenticated()
    {
        NotifyLogin();

        ScreensManager.Instance.needShowMainMenu = true;
        SceneManager.LoadScene("WorldScene", LoadSceneMode.Single);
    }

    public void NotAuthenticated()
    {
        // Clears the GS.GameSparksAuthenticated handler before the login screen is shown, then
        // hides any global waiting screen.
        GS.GameSparksAuthenticated = null;

        ScreensManager.ShowScreen(EScreenType.LoginScreen, needInit: true);

        if (WaitingScreenManager.IsShowGlobal())
            WaitingScreenManager.HideGlobal();
    }
    #endregion

    #region precombat
    /// <summary>
    /// Precombat wrappers send invitations and answers for battles with friends. The robots are the
    /// ids the player chose.
    /// </summary>
    public void BattleWithFriendsInvite(PrecombatInvitationData data, Action<SimpleResponse> callback)
    {
        PrecombatInviteRequest request = new PrecombatInviteRequest(data, callback);
        request.SendRequest();
    }

    public void BattleWithFriendsAnswer(bool answer, IEnumerable<string> robots, Action<SimpleResponse> callback)
    {
        PrecombatAnswerRequest request = new PrecombatAnswerRequest(new PrecombatAnswerData(answer, robots), callback);
        request.SendRequest();
    }

    /// <summary>
    /// Sends a positive answer again with the new robot selection. The reply is ignored.
    /// </summary>
    public void BattleWithFriendsUpdateSelectedRobots(IEnumerable<string> robots)
    {
        BattleWithFriendsAnswer(true, robots, (x) =>
            {

            });
    }

    /// <summary>
    /// The message Summary acts as a format string, with the inviter's name filled in as {0}.
    /// Accepting opens team selection for the mode in the message; declining sends a negative
    /// answer.
    /// </summary>
    public void OnInviteIntoBattleWithFriends(ScriptMessage message)
    {
        string userName = message.Data.GetString("name");
        string title = "Initation into the battle with friends";
        string body = message.Summary;
        
        ScreensManager.ShowTwoButtonsPopup(title, string.Format(body, userName), new PopupCloseAction((x) =>
            {
                if (x)
                {
                    // The integer "mode" from the message data is cast straight to ERTBattleMode.
                    OnInvitateIntoBattleWithFriendsIsAccepted((ERTBattleMode)message.Data.GetInt("mode"));
                }
                else
                {
                    BattleWithFriendsAnswer(false, null, (rsp) => { });
                }
            }), ScreensManager.EPopupLayer.UI, "Accept", "Decline");
    }

    /// <summary>
    /// GameData's duel type and mode are set before cts.Init() is called, so the screen is
    /// initialised with the invitation's settings.
    /// </summary>
    private void OnInvitateIntoBattleWithFriendsIsAccepted(ERTBattleMode mode)
    {
        ChoosingTeamScreen cts = ScreensManager.ShowScreen(EScreenType.ChoosingTeamScreen, true) as ChoosingTeamScreen;

        GameData.Instance.selectedDuelType = GameData.EDuelType.WithFriend;

        GameData.Instance.selectedDuelMode = mode;
        cts.Init();
        
        // A null selection, such as a cancelled choice, only closes the screen and sends no
        // answer. A real selection opens matchmaking and accepts with those robots.
        cts.OnRobotsChoosed = (robots) =>
        {
            cts.GoBack();
            if (robots != null)
            {
                ScreensManager.ShowScreen(EScreenType.MatchmakingScreen, true);

                BattleWithFriendsAnswer(true, robots, null);
            }
        };
    }

    /// <summary>
    /// Title and Summary both come from the server. The Summary is formatted with the responder's
    /// name as {0}, and the popup has a single OK button.
    /// </summary>
    private void OnInviteIntoBattleWithFriendsAnsweredMessage(ScriptMessage msg)
    {
        string userName = msg.Data.GetString("name");
        string body = msg.Summary;
        string title = msg.Title;

        ScreensManager.ShowOneButtonPopup(title, string.Format(body, userName), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
    }

    /// <summary>
    /// Dispatches precombat messages by ExtCode. Codes not listed here are ignored.
    /// </summary>
    private void OnBattleWithFriendScriptMessage(ScriptMessage msg)
    {
        switch (msg.ExtCode)
        {
            case "PRECOMBAT_INVITE_ACCEPTED_MESSAGE":
            case "PRECOMBAT_INVITE_DECLINED_MESSAGE":
                OnInviteIntoBattleWithFriendsAnsweredMessage(msg);
                break;
            case "PRECOMBAT_INVITATION_MESSAGE":
                {
                    // While a real-time session is connected, an invitation is declined at once
                    // without asking the player. The break leaves the switch.
                    if (RTManager.Connected)
                    {
                        BattleWithFriendsAnswer(false, null, null);
                        break;
                    }

                    OnInviteIntoBattleWithFriends(msg);
                }
                break;
            // A team change updates the duel mode and reopens team selection. Each new choice is
            // then sent through BattleWithFriendsUpdateSelectedRobots.
            case "PRECOMBAT_TEAM_CHANGE_MESSAGE":
                {
                    GameData.Instance.selectedDuelMode = (ERTBattleMode)msg.Data.GetInt("mode");

                    ChoosingTeamScreen cts = ScreensManager.ShowScreen(EScreenType.ChoosingTeamScreen, true) as ChoosingTeamScreen;
                    cts.OnRobotsChoosed = (x) =>
                    {
                        BattleWithFriendsUpdateSelectedRobots(x);
                    };
                }
                break;
        }
    }
    #endregion

    #region station
    /// <summary>
    /// The station and factory wrappers each build one request around the caller's callback and
    /// send it; the result arrives later through that callback.
    /// </summary>
    public void StationGetSlotsCount(Action<StationSlotsCountResponse> callback)
    {
        StationGetSlotsCountRequest request = new StationGetSlotsCountRequest(callback);

        request.SendRequest();
    }

    public void StationGetPrice(List<string> robotsList, Action<GetPriceResponse> callback)
    {
        StationGetPriceRequest request = new StationGetPriceRequest(robotsList, callback);

        request.SendRequest();
    }

    public void StationChargeRobots(List<string> robotsList, ECurrencyType currencyType, Action<SimpleResponse> callback)
    {
        StationChargeRobotsRequest request = new StationChargeRobotsRequest(robotsList, currencyType, callback);

        request.SendRequest();
    }
    #endregion

    #region factory
    public void FactoryGetUpgrades(Action<FactoryGetUpgradesResponse> callback)
    {
        FactoryGetUpgradesRequest request = new FactoryGetUpgradesRequest(callback);

        request.SendRequest();
    }

    /// <summary>
    /// The EUpgradeTarget type is passed along with the upgrade ids to price them.
    /// </summary>
    public void FactoryGetPrice(List<string> upgradesList, EUpgradeTarget type, Action<GetPriceResponse> callback)
    {
        FactoryGetPriceRequest request = new FactoryGetPriceRequest(upgradesList, type, callback);

        request.SendRequest();
    }

    public void FactoryUpgradeRobot(string robotId, List<string> upgradesList, Action<SimpleResponse> callback)
    {
        FactoryUpgradeRobotRequest request = new FactoryUpgradeRobotRequest(robotId, upgradesList, callback);

        request.SendRequest();
    }

    public void FactoryEndUpgradeRobot(string robotId, Action<SimpleResponse> callback)
    {
        FactoryEndUpgradeRobotRequest request = new FactoryEndUpgradeRobotRequest(robotId, callback);

        request.SendRequest();
    }

    public void FactoryUpgradeItem(string itemId, string modId, List<string> upgradesList, Action<SimpleResponse> callback)
    {
        FactoryUpgradeItemRequest request = new FactoryUpgradeItemRequest(itemId, modId, upgradesList, callback);

        request.SendRequest();
    }

    public void FactoryEndUpgradeItem(string modId, Action<SimpleResponse> callback)
    {
        FactoryEndUpgradeItemRequest request = new FactoryEndUpgradeItemRequest(modId, callback);

        request.SendRequest();
    }

    public void FactoryUpgradePlayer(List<string> upgradesList, Action<SimpleResponse> callback)
    {
        FactoryUpgradePlayerRequest request = new FactoryUpgradePlayerRequest(upgradesList, callback);

        request.SendRequest();
    }
    #endregion

    #region chat
    /// <summary>
    /// The chat type is sent as the enum member's name; for example EChatType.global becomes
    /// "global".
    /// </summary>
    public void GlobalMessageSend(string message, Action<Talnotor.Responses.Chat.ChatSendResponse> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "type", Talnotor.DataTemplates.Chat.EChatType.global.ToString() },
            { "message", message }
        };

        Talnotor.Requests.Chat.GlobalChatMessageRequest request = new Talnotor.Requests.Chat.GlobalChatMessageRequest(data, callback);

        request.SendRequest();
    }

    public void PrivateMessageSend(string message, string receiver, Action<Talnotor.Responses.Chat.ChatSendResponse> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "type", Talnotor.DataTemplates.Chat.EChatType.@private.ToString() },
            { "message", message },
            { "receiver", receiver }
        };

        Talnotor.Requests.Chat.PrivateChatMessageRequest request = new Talnotor.Requests.Chat.PrivateChatMessageRequest(data, callback);

        request.SendRequest();
    }

    /// <summary>
    /// Combat messages go to a list of receiver ids and carry the session id of the battle.
    /// </summary>
    public void CombatMessageSend(string message, string sessionId, List<string> receiver, Action<Talnotor.Responses.Chat.ChatSendResponse> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "type", Talnotor.DataTemplates.Chat.EChatType.combat.ToString() },
            { "message", message },
            { "receiver", receiver },
            { "sessionId", sessionId }
        };

        Talnotor.Requests.Chat.CombatChatMessageRequest request = new Talnotor.Requests.Chat.CombatChatMessageRequest(data, callback);

        request.SendRequest();
    }

    public void Ban(string userId, Action<FindPlayerResponse> callback)
    {
        BanRequest request = new BanRequest(userId, callback);

        request.SendRequest();
    }

    public void UnBan(string userId, Action<FindPlayerResponse> callback)
    {
        UnBanRequest request = new UnBanRequest(userId, callback);

        request.SendRequest();
    }

    /// <summary>
    /// Radius and date are passed to the server unchanged; date is a long value.
    /// </summary>
    public void GetGlobalChatLog(int radius, long date, Action<Talnotor.Responses.Chat.GetChatLogResponse> callback)
    {
        Talnotor.Requests.Chat.GetGlobalChatLogRequest request = new Talnotor.Requests.Chat.GetGlobalChatLogRequest(radius, date, callback);

        request.SendRequest();
    }

    public void GetPrivateChatLog(string receiver, long date, Action<Talnotor.Responses.Chat.GetChatLogResponse> callback)
    {
        Talnotor.Requests.Chat.GetPrivateChatLogRequest request = new Talnotor.Requests.Chat.GetPrivateChatLogRequest(receiver, date, callback);

        request.SendRequest();
    }

    public void GetCombatChatLog(string sessionId, Action<Talnotor.Responses.Chat.GetChatLogResponse> callback)
    {
        Talnotor.Requests.Chat.GetCombatChatLogRequest request = new Talnotor.Requests.Chat.GetCombatChatLogRequest(sessionId, callback);

        request.SendRequest();
    }
	#endregion

	#region friends
	/// <summary>
	/// Friend, ban and squad wrappers pass their ids straight to their request objects.
	/// </summary>
	public void FindPlayer(string findName, Action<FindPlayerResponse> callback)
	{
		FindPlayerRequest request = new FindPlayerRequest(findName, callback);

		request.SendRequest();
	}

	public void GetBanList(Action<FindPlayerResponse> callback)
	{
		GetBanListRequest request = new GetBanListRequest(callback);

		request.SendRequest();
	}

    /// <summary>
    /// The callback is optional for squad operations and defaults to null.
    /// </summary>
    public void CreateSquad(List<string> playersId, Action<RawResponse> callback = null)
    {
        CreateSquadRequest request = new CreateSquadRequest(playersId, callback);

        request.SendRequest();
    }

    public void AcceptSquadInvite(string squadId, Action<RawResponse> callback = null)
    {
        AcceptSquadInvitationRequest request = new AcceptSquadInvitationRequest(squadId, callback);

        request.SendRequest();
    }

	public void DeclineSquadInvite(string squadId, Action<RawResponse> callback = null)
	{
        DeclineSquadInvitationRequest request = new DeclineSquadInvitationRequest(squadId, callback);

        request.SendRequest();
	}

    public void GetSquadData(Action<RawResponse> callback)
    {
        GetSquadDataRequest request = new GetSquadDataRequest(callback);

        request.SendRequest();
    }

    public void SetSquadBasePosition(LocationData pos, Action<RawResponse> callback = null)
    {
        CoopSetBasePositionRequest request = new CoopSetBasePositionRequest(pos, callback);

        request.SendRequest();
    }

    /// <summary>
    /// Asks the server to add the given amount of one currency type.
    /// </summary>
    public void AddCurrency(ECurrencyType type, int amount, Action<SimpleResponse> callback)
    {
        AddCurrencyRequest request = new AddCurrencyRequest(type, amount, callback);

        request.SendRequest();
    }

    #region FACEBOOK

    /// <summary>
    /// Needs FacebookManager.Instance for its AccessToken. The reply goes through OnAuthResponse,
    /// so a successful connect logs the player in like DoLogin.
    /// </summary>
    public void DoFacebookLogin(Action<AuthenticationResponse> callback)
    {
        new FacebookConnectRequest()
            .SetAccessToken(FacebookManager.Instance.AccessToken)
            .SetSwitchIfPossible(true)
            .Send((rsp) => { OnAuthResponse(rsp, callback); });
    }

    #endregion
    #endregion

    #region Friends
    public void AddFriend(string userId, Action<SimpleResponse> callback)
    {
        AddFriendRequest request = new AddFriendRequest(userId, callback);

        request.SendRequest();
    }

	public void GetFriendList(Action<Talnotor.Responses.Friends.GetFriendListResponse> callback)
	{
		new Talnotor.Requests.TalnotorRequest<Talnotor.Responses.Friends.GetFriendListResponse>()
				.SetEvent("FRIEND_GET_LIST")
				.SetCallback(callback)
				.SendRequest();
	}
	#endregion

	#region Blacklist
	public void Blacklist(string userId, Action<FindPlayerResponse> callback)
    {
        BlacklistRequest request = new BlacklistRequest(userId, callback);

        request.SendRequest();
    }

    public void Whitelist(string userId, Action<FindPlayerResponse> callback)
    {
        WhitelistRequest request = new WhitelistRequest(userId, callback);

        request.SendRequest();
    }

    public void GetBlacklist(Action<FindPlayerResponse> callback)
    {
        GetBlacklistRequest request = new GetBlacklistRequest(callback);

        request.SendRequest();
    }

    /// <summary>
    /// Marked obsolete in favour of GetPlayersInfo, which takes a list of ids.
    /// </summary>
    [Obsolete("Use GetPlayersInfo instead.")]
    public void GetPlayerInfo(string userId, Action<GetPlayerInfoResponse> callback)
    {
        GetPlayerInfoRequest request = new GetPlayerInfoRequest(userId, callback);

        request.SendRequest();
    }

	public void GetPlayersInfo(List<string> usersId, Action<GetPlayersInfoResponse> callback)
	{
        GetPlayersInfoRequest request = new GetPlayersInfoRequest(usersId, callback);

        request.SendRequest();
	}
	#endregion

	#region Friends
	public void AcceptFriendship(string userId, Action<SimpleResponse> callback)
	{
        AcceptFriendRequest request = new AcceptFriendRequest(userId, callback);

        request.SendRequest();
	}

	public void DeclineFriendship(string userId, Action<SimpleResponse> callback)
	{
        DeclineFriendRequest request = new DeclineFriendRequest(userId, callback);

        request.SendRequest();
	}

	/// <summary>
	/// Static so it can be called without a reference to the manager. The callback gets false when
	/// there is no Instance, or when the reply is null or did not succeed.
	/// </summary>
	public static void BreakFriendship(List<string> playersId, System.Action<bool> callback)
	{
        if (Instance != null)
        {
            Talnotor.Requests.RemoveFriendRequest request =
            new Talnotor.Requests.RemoveFriendRequest(playersId, (x) =>
                    {
                        callback.SafeInvoke(x != null && x.Suceeded);
                    });

            request.SendRequest();
        }
        else
        {
            callback.SafeInvoke(false);
        }
	}

	/// <summary>
	/// Wraps a single player id in a one-item list and delegates to the list overload.
	/// </summary>
	public static void BreakFriendship(string playerId, Action<bool> callback)
	{
		List<string> data = new List<string>();
		data.Add(playerId);
		BreakFriendship(data, callback);
	}
    #endregion

    /// <summary>
    /// On error it logs and calls onError. On success, if response.data.caughtRobot exists,
    /// onJoinRobot receives that robot's "element" number cast to int.
    /// </summary>
    public void CreatePvEBattle(string tileId, string objId, Action onError = null, Action<int> onJoinRobot = null)
	{
        (new LogEventRequest())
            .SetEventKey("CREATE_PVE_BATTLE")
            .SetEventAttribute("tileId", tileId)
            .SetEventAttribute("objectId", objId)
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Debug.Log("Error CREATE_PVE_BATTLE " + response.Errors.JSON.ToString());
                    onError.SafeInvoke();
                }
                else
                {
                    GSData scriptData = response.ScriptData.GetGSData("response");
                    // Each level of the script data is checked for presence before the next one is
                    // read.
                    if (scriptData != null && scriptData.ContainsKey("data"))
                    {
                        GSData grsp = scriptData.GetGSData("data");
                        if (grsp != null && grsp.ContainsKey("caughtRobot"))
                        {
                            GSData robotData = grsp.GetGSData("caughtRobot");
                            onJoinRobot.SafeInvoke((int)robotData.GetNumber("element").Value);
                        }
                    }
                }
            });
    }

    /// <summary>
    /// Queues 1v1 matchmaking with skill 1 and the "PVP_1VS1_TEST" short code, and ignores the
    /// reply.
    /// </summary>
    public void CreatePvPBattle1vs1()
    {
        (new MatchmakingRequest()).SetSkill(1).SetMatchShortCode("PVP_1VS1_TEST").Send(x =>
        {

        });
    }

    /// <summary>
    /// The robots are read from GameData.Instance.SelectedRobots at the moment of the call.
    /// </summary>
    public void CreatePvPBattle(ERTBattleMode mode, Action<SimpleResponse> callback)
	{
        Talnotor.Requests.CreatePvPRequest request = new Talnotor.Requests.CreatePvPRequest(mode, GameData.Instance.SelectedRobots, callback);

        request.SendRequest();
	}

    public void CreateSparringBattle(List<string> robots, Action<SimpleResponse> callback = null)
	{
        CreateSparringRequest request = new CreateSparringRequest(robots, callback);

        request.SendRequest();
	}

    public void SetPlayerSpeciality(ERobotSpecializationType robot, EPlayerSpecializationType auxiliary, Action<SimpleResponse> callback)
    {
        SetPlayerSpecialityRequest request = new SetPlayerSpecialityRequest(robot, auxiliary, callback);

        request.SendRequest();
    }

    /// <summary>
    /// Sends req_flee over the real-time session, with key 3 set to 1 when fleeFree is true and 0
    /// otherwise.
    /// </summary>
    public void Flee(bool fleeFree = false)
    {
        Dictionary<int, object> data = new Dictionary<int, object>
        {
            { 3, fleeFree ? 1 : 0 }
        };

        SendRTData(ERTCodes.req_flee, data);
    }

	/// <summary>
	/// Each battle mode maps to its matchmaking short code for the cancel action. Any other mode
	/// sends nothing, and the reply is ignored.
	/// </summary>
	public void CancelPvPBattle(ERTBattleMode mode)
	{
		Action<MatchmakingResponse> callback = (x) =>
		{
		};
		switch (mode)
		{
			case ERTBattleMode.OneVsOne:
				new MatchmakingRequest()
				.SetAction("cancel")
				.SetMatchShortCode("PVP_1VS1")
				.Send(callback);
				break;
			case ERTBattleMode.TwoVsTwo:
				new MatchmakingRequest()
				.SetAction("cancel")
				.SetMatchShortCode("PVP_2VS2")
				.Send(callback);
				break;
			case ERTBattleMode.FourVsFour:
				new MatchmakingRequest()
				.SetAction("cancel")
				.SetMatchShortCode("PVP_4VS4")
				.Send(callback);
				break;
		}
    }

    public bool SendRTData(ERTCodes opCode, IDictionary<int, object> data)
    {
		// Returns whatever RTManager.SendPacket reports. The static RTManager is only set once
		// CheckRTManager has run in Awake.
		return RTManager.SendPacket(opCode, data);
    }

    /// <summary>
    /// Null switches back to defaultBattle. The session is closed if the previous battle was a
    /// custom one or a connection is still in progress. For example, going from custom to null
    /// closes it; going from default to null while not connecting does not; a non-null argument
    /// never closes it.
    /// </summary>
    public void InitBattle(IBattle iBattle = null)
    {
        IBattle before = battle;
        battle = iBattle == null ? defaultBattle : iBattle;

        if (iBattle == null)
        {
            if (RTManager != null && (before != defaultBattle || RTManager.Connecting))
            {
                RTManager.CloseRTSession();
            }
		}
    }

    /// <summary>
    /// Reuses an RTManager already on this object or adds one. The static null check keeps the four
    /// event relays from being wired more than once.
    /// </summary>
    void CheckRTManager()
	{
		if (RTManager == null)
		{
			RTManager = GetComponent<RTManager>();
            if (RTManager == null)
            {
                RTManager = gameObject.AddComponent<RTManager>();
            }

			RTManager.onPacket += (x) => RTPacketListner.SafeInvoke(x);
			RTManager.onPlayerConnected += (x) => RTPlayerConnectListener.SafeInvoke(x);
			RTManager.onPlayerDisconnected += (x) => RTPlayerDisconnectListener.SafeInvoke(x);
			RTManager.onStateChanged += (x) => RTSessionStateListener.SafeInvoke(x);
		}
	}

    /// <summary>
    /// The caller's callback receives the Suceeded flag of the update reply.
    /// </summary>
    public void UpdateLocation(double lat, double lon, Action<bool> callback = null)
    {
        UpdateLocationRequest request = new UpdateLocationRequest(lat, lon, r =>
                        {
                            callback.SafeInvoke(r.Suceeded);
                        });

        request.SendRequest();
    }

    /// <summary>
    /// Location counts as available when the service object exists and either GPS is running or the
    /// platform is not mobile. The stored location's x is sent as latitude and y as longitude;
    /// otherwise the callback gets false without a request.
    /// </summary>
    public void UpdateLocation(Action<bool> callback = null)
    {
        ConnectionServicesManager gpsService = ConnectionServicesManager.Instance;
        var locationServiceAvaible = gpsService != null && (gpsService.CurrentGPGServiceStatus == LocationServiceStatus.Running || !Application.isMobilePlatform);

        if (locationServiceAvaible)
        {
            Vector2 gpsLocation = ConnectionServicesManager.Instance.CurrentLocation;

            UpdateLocation(gpsLocation.x, gpsLocation.y, callback);
        }
        else
        {
            callback.SafeInvoke(false);
        }
    }

	/// <summary>
	/// Alarm about sceduled maintenance.
	/// </summary>
	bool loginMaintenanceInfo = false;

	/// <summary>
	/// Acts only on objects whose runtime type derives from TalnotorResponse&lt;T&gt; for the same
	/// T; anything else is ignored. Each such response resets the idle timer and resynchronises
	/// ServerTime.
	/// </summary>
	public void OnResponse<T>(T data) where T : class, new()
	{
		var rsp = data as TalnotorResponse<T>;
		if (rsp != null)
		{
            idleTimer = 0;

			// ServerTime counts milliseconds from 1970-01-01. For example, 86400000 becomes
			// 1970-01-02 00:00:00.
			DateTime origin = new DateTime(1970, 1, 1);
			ServerTime = origin.AddMilliseconds(rsp.ServerTime);

			ScheduledMaintenance = rsp.MaintenanceData;
			// The server message is shown once per run, because loginMaintenanceInfo is never
			// reset. CreateMaintenanceAlert is called for every response that carries maintenance
			// data.
			if (ScheduledMaintenance != null)
			{
				// check status change
				if (!loginMaintenanceInfo)
				{
					loginMaintenanceInfo = true;
					ShowServerMessage(ScheduledMaintenance.Message);
				}

				// Create maintenance screen
				ScreensManager.CreateMaintenanceAlert();
			}
		}
	}

    /// <summary>
    /// Shows a one-button popup only when both "title" and "message" are present. Their text is
    /// built by LocalizerHelpers.BuildText from each BaseData, and onClose runs when the popup
    /// closes.
    /// </summary>
    public void ShowServerMessage(GameSparks.Core.GSData message, Action onClose = null)
    {
        if (message != null)
        {
            GSData title = message.GetGSData("title");
            GSData body = message.GetGSData("message");
            if (title != null && body != null)
            {
                string key = title == null ? string.Empty : LocalizerHelpers.BuildText(title.BaseData);
                string value = body == null ? string.Empty : LocalizerHelpers.BuildText(body.BaseData);
                ScreensManager.ShowOneButtonPopup(key, value, new PopupCloseAction(x =>
                    {
                        onClose.SafeInvoke();
                    }), ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
            }
        }
    }

	/// <summary>
    /// Periodic calls:
    ///     1. Updates server time.
    ///     2. Checks idleTimeout.
	/// </summary>
    private void Update()
    {
		// Keeps the server clock moving between responses. Time.deltaTime follows Time.timeScale.
		ServerTime = ServerTime.AddSeconds(Time.deltaTime);

        UpdateIdlingState();
		UpdateMaintenanceState();
    }

    /// <summary>
    /// Checks state of scheduled maintenance.
    /// </summary>
	private void UpdateMaintenanceState()
	{
		// The alert fires MaintenanceAlertSeconds before the start. For example, a start of
		// 12:00:00 with 300 seconds alerts at 11:55:00. Each event fires once and is then cleared,
		// while DoLogout is retried every frame after the start; its own IsLogged and doingLogout
		// checks decide whether anything happens.
		if (ScheduledMaintenance != null)
		{
			DateTime alert = ScheduledMaintenance.MaintenanceStart.Subtract(new TimeSpan(0, 0, TalnotorManager.Instance.IngameSettings.MaintenanceAlertSeconds));

			if (ServerTime >= alert)
			{
                onMaintenanceAlert.SafeInvoke();
                onMaintenanceAlert = null;
			}

			if (ServerTime >= ScheduledMaintenance.MaintenanceStart)
			{
                onMaintenanceBegin.SafeInvoke();
                onMaintenanceBegin = null;
				DoLogout();
			}
		}
	}

    /// <summary>
    /// Sens a location update request after a period of client's inactivity.
    /// </summary>
    private void UpdateIdlingState()
    {
        // only for logged in player
        if (IsLogged)
        {
            // Counts up only while no response arrives, since OnResponse resets it. It fires on
            // the first frame where the total passes idleTimeout.
            idleTimer += Time.deltaTime;
            if (idleTimer > idleTimeout)
            {
                idleTimer = 0f;

                // Sends the stored location directly, without the service-status check that the
                // parameterless UpdateLocation applies.
                Vector2 gpsLocation = ConnectionServicesManager.Instance.CurrentLocation;
                UpdateLocation(gpsLocation.x, gpsLocation.y);
            }
        }
    }
    #region maintenance events
	/// <summary>
	/// Static maintenance events. Each is set to null after it fires, so handlers must subscribe
	/// again for a later maintenance.
	/// </summary>
	public static event Action onMaintenanceAlert;
	public static event Action onMaintenanceBegin;
	#endregion

	#region GS environment settings
	/// <summary>
    /// Sets up default GS environment data
    /// This is done so developer can change GS environment only on native side - inside GSSettings part of GameSparksUnity Prefab
    /// </summary>
	private void UpdateGSSettings()
	{
        // Only the production asset is applied, and only when both references are assigned.
        if (gameSparks != null)
        {
            if (prodSettings != null)
            {
                Debug.Log(string.Format("GameSparks is using {0} environment", "prod"));
                gameSparks.settings = prodSettings;
            }
        }
        else
        {
            Debug.LogError("Missed GameSparksUnity ref");
        }
	}
	#endregion

	#region RANDOM

	#region MAP RELATED
    public List<MapResource> GetResourceAround(Vector2d position, double radius)
    {
        return new List<MapResource>();
    }

    public List<MapStructure> GetStructuresAround(Vector2d position, double radius)
    {
        return new List<MapStructure>();
    }

    public List<MapNPC> GetNPCAround()
    {
        return new List<MapNPC>();
    }

    public void UpdateMapResource(MapResource updateItem)
    {
    }

    /// <summary>
    /// An empty tile id or resource id sends nothing and calls onResponse with null right away.
    /// </summary>
    public void CollectResource(string tileId, string resId, Action<CollectResourceResponse> onResponse)
    {
        if (tileId.IsEmpty() == false && resId.IsEmpty() == false)
            new Talnotor.Requests.CollectResourceRequest(tileId, resId, onResponse).SendRequest();
        else
            onResponse.Invoke(null);
    }

    /// <summary>
    /// Same rule as CollectResource: an empty tile id or item id gives an immediate null response.
    /// </summary>
    public void CollectItem(string tileId, string itemId, Action<CollectItemResponse> onResponse)
    {
        if (tileId.IsEmpty() == false && itemId.IsEmpty() == false)
            new Talnotor.Requests.CollectItemRequest(tileId, itemId, onResponse).SendRequest();
        else
            onResponse.Invoke(null);
    }
	#endregion

    /// <summary>
    /// The callback gets the JSON of the response Data, or null when there were errors or no Data.
    /// </summary>
    public void GetLocalizationData(int localVer, Action<string> callback)
    {
        Talnotor.Requests.Localization.GetLocalizationData request = new Talnotor.Requests.Localization.GetLocalizationData(localVer, (x) =>
            {
                if (x.HasErrors == false)
                {
                    callback.SafeInvoke(x.Data == null ? null : x.Data.JSON);
                }
                else
                {
                    callback.SafeInvoke(null);
                }
            });

        request.SendRequest();
    }
	#region MapZen
	public void GetMapZenToken(Action<bool, string> callback)
	{
		new TalnotorRequest<GetMapZenTokenResponse>()
		.SetEvent("ZEN_GET_TOKEN")
		.SetCallback(
		(x) =>
		{
				// The success flag is the inverse of HasErrors, and the token is passed even when
				// the request failed.
				callback.SafeInvoke(!x.HasErrors, x.Token);
		}).SendRequest();
		}
	#endregion
	#endregion

	#region Market
    public void GetMarketItems(Action<GetMarketItemsResponse> callback)
    {
        (new GetMarketItemsRequest(callback)).SendRequest();
    }

    /// <summary>
    /// The nomad flag is forwarded unchanged to the IAP listing request.
    /// </summary>
    public void GetMarketIAPs(bool nomad, Action<GetMarketItemsResponse> callback)
    {
        GetMarketIAPsRequest request = new GetMarketIAPsRequest(nomad, callback);

        request.SendRequest();
    }

    public void GetBuyMarketItem(string itemId, int count, ECurrencyType currency, Action<SimpleResponse> callback)
    {
        GetBuyMarketItem request = new GetBuyMarketItem(itemId, count, currency, callback);

        request.SendRequest();
    }

    public void GetPortalState(Action<GetPortalStateResponse> callback)
    {
        GetPortalStateRequest request = new GetPortalStateRequest(callback);

        request.SendRequest();
    }

    public void ActivatePortal(Action<SimpleResponse> callback)
    {
        ActivatePortalRequest request = new ActivatePortalRequest(callback);

        request.SendRequest();
    }

    /// <summary>
    /// The store receipt check goes through the built-in request. The callback gets true when the
    /// response has no errors.
    /// </summary>
    public void GooglePlayBuyGoodsRequest(string signature, string signedData, Action<bool> callback = null)
    {
        (new GameSparks.Api.Requests.GooglePlayBuyGoodsRequest()).SetSignature(signature).SetSignedData(signedData).Send((response) =>
        {
            Debug.Log("GooglePlayBuyGoodsRequest = " + response.HasErrors);

            if (callback != null)
                callback.Invoke(!response.HasErrors);
        });
    }

    /// <summary>
    /// Same flow as the Google Play variant, but it uses the iOS receipt.
    /// </summary>
    public void IOSBuyGoodsRequest(string receipt, System.Action<bool> callback = null)
    {
        (new GameSparks.Api.Requests.IOSBuyGoodsRequest()).SetReceipt(receipt).Send((response) =>
        {
            Debug.Log("IOSBuyGoodsRequest = " + response.HasErrors);
			
            if (callback != null)
                callback.Invoke(!response.HasErrors);
        });
    }
    #endregion

    #region Push
    /// <summary>
    /// Registers only when GameData holds a non-empty push token. It reports the OS from
    /// GetDeviceOS and logs the reply JSON as a warning.
    /// </summary>
    public void PushRegistration()
    {
        if (!String.IsNullOrEmpty(GameData.Instance.PushToken))
        {
            GameSparks.Api.Requests.PushRegistrationRequest request = new GameSparks.Api.Requests.PushRegistrationRequest()
                .SetDeviceOS(GetDeviceOS())
                .SetPushId(GameData.Instance.PushToken);

            request.Send((GameSparks.Api.Responses.PushRegistrationResponse obj) =>
            {
                Debug.LogWarning(obj.JSONString);
            });
        }
    }

    public void PushToggle(bool value, System.Action<SimpleResponse> callback = null)
    {
        PushToggleRequest request = new PushToggleRequest(value, callback);

        request.SendRequest();
    }

    private string GetDeviceOS()
    {
        // Always reports "FCM", whatever platform the game runs on.
        return "FCM";
    }
    #endregion

    #region quests
    public void GetActiveQuests(Action<Talnotor.Responses.Quests.GetActiveQuestsResponse> callback)
    {
        new Talnotor.Requests.Quests.GetActiveQuestsRequest(callback).SendRequest();
    }
    #endregion

    #region registration

    /// <summary>
    /// Values for the "step" field of PlayerAddMailRequest. The flow runs validate with the mail
    /// address, then verify with the mail code, then link with display name and password.
    /// </summary>
    protected const string RegStep1 = "validate";
    protected const string RegStep2 = "verify";
    protected const string RegStep3 = "link";

    /// <summary>
    /// Pattern for localisation keys. For example, error code no_Errors becomes
    /// "server.errorcodes.no_errors" after ToLower.
    /// </summary>
    protected const string LocStringBase = "server.errorcodes.{0}";

    public void Reg1_ValidateMail(string mail, Action<bool, string> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "step", RegStep1 },
            { "mail", mail },
        };

        new PlayerAddMailRequest(data, x =>
            {
                LocalizeRegistrationResponse(x, callback);
            }).SendRequest();
    }

    public void Reg2_VerifyMail(string mail, string code, Action<bool, string> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "step", RegStep2 },
            { "mail", mail },
            { "code", code },
        };

        new PlayerAddMailRequest(data, x =>
            {
                LocalizeRegistrationResponse(x, callback);
            }).SendRequest();
    }

    public void Reg3_LinkMail(string mail, string name, string pwd, Action<bool, string> callback)
    {
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "step", RegStep3 },
            { "mail", mail },
            { "displayName", name },
            { "password", pwd }
        };

        new PlayerAddMailRequest(data, x =>
            {
                LocalizeRegistrationResponse(x, callback);
            }).SendRequest();
    }

    /// <summary>
    /// The callback gets the reply's Suceeded flag, which says whether the display name can be
    /// used.
    /// </summary>
    public void CheckDisplayNameAccessibility(string displayName, Action<bool> callback)
    {
        new CheckDisplayNameAccessibilityRequest(displayName, x =>
            {
                callback.SafeInvoke(x.Suceeded);
            }).SendRequest();
    }

    /// <summary>
    /// Only the current password is required. The other fields default to null, and the reply is
    /// localised like the registration steps.
    /// </summary>
    public void ChangePlayerCreds(string pwd,
                                               string userName = null,
                                               string displayName = null,
                                               string newPassword = null,
                                               BasePlayerProfile.ProfileIcon avatar = null,
                                               Action<bool, string> callback = null)
    {
        new ChangePlayerCredsRequest(pwd, userName, displayName, newPassword, avatar, x =>
        {
            LocalizeRegistrationResponse(x, callback);
        }).SendRequest();
    }

    /// <summary>
    /// Sends an AuthenticationRequest with empty credentials and a "recover" action in the script
    /// data. The callback runs only in the HasErrors branch, where errors.response.data is parsed
    /// as EServerErrCodes and no_Errors counts as success.
    /// </summary>
    public void PwdRecovery_SendMail(string mail, Action<bool, string> callback)
    {
        var actionData = new Dictionary<string, object>
        {
            { "type", "recover" },
            { "mail", mail }
        };

        var data = new Dictionary<string, object>
        {
            { "action", actionData },
        };

        (new AuthenticationRequest())
            .SetUserName(string.Empty)
            .SetPassword(string.Empty)
            .SetScriptData(new GSRequestData(data))
            .Send(x =>
            {
                if (x.HasErrors)
                {
                    try
                    {
                        string code = x.Errors.GetGSData("response").GetString("data", EServerErrCodes.undefined.ToString());
                        // Enum.Parse throws on text that matches no member, which drops into the
                        // catch below.
                        EServerErrCodes errCode = (EServerErrCodes)Enum.Parse(typeof(EServerErrCodes), code);
                        callback.SafeInvoke(errCode == EServerErrCodes.no_Errors, LocalizationManager.GetLocalizedString(string.Format(LocStringBase, errCode.ToString().ToLower())));
                        return;
                    }
                    catch (Exception)
                    {
                        // The fallback key uses the member name without ToLower, giving
                        // "server.errorcodes.undefined".
                        callback.SafeInvoke(false, LocalizationManager.GetLocalizedString(string.Format(LocStringBase, EServerErrCodes.undefined.ToString())));
                        return;
                    }

                }
            });
    }

    /// <summary>
    /// Same flow as PwdRecovery_SendMail, but with a "newpwd" action that carries the mail code and
    /// the new password.
    /// </summary>
    public void PwdRecovery_SetNewPwd(string mail, string code, string newPwd, Action<bool, string> callback)
    {
        var actionData = new Dictionary<string, object>
        {
            { "type", "newpwd" },
            { "mail", mail },
            { "code", code },
            { "pwd", newPwd },
        };

        var data = new Dictionary<string, object>
        {
            { "action", actionData },
        };

        (new AuthenticationRequest())
            .SetUserName(string.Empty)
            .SetPassword(string.Empty)
            .SetScriptData(new GSRequestData(data))
            .Send(x =>
            {
                if (x.HasErrors)
                {
                    try
                    {
                        string errCodeStr = x.Errors.GetGSData("response").GetString("data", EServerErrCodes.undefined.ToString());
                        EServerErrCodes errCode = (EServerErrCodes)Enum.Parse(typeof(EServerErrCodes), errCodeStr);
                        callback.SafeInvoke(errCode == EServerErrCodes.no_Errors, LocalizationManager.GetLocalizedString(string.Format(LocStringBase, errCode.ToString().ToLower())));
                        return;
                    }
                    catch (Exception)
                    {
                        callback.SafeInvoke(false, LocalizationManager.GetLocalizedString(string.Format(LocStringBase, EServerErrCodes.undefined.ToString())));
                        return;
                    }

                }
            });
    }

    /// <summary>
    /// Success means no errors, and the text is looked up from the lowercased ErrorCode. A null
    /// response gives false and a null text.
    /// </summary>
    protected void LocalizeRegistrationResponse(TypedResponse rsp, Action<bool, string> callback)
    {
        if (rsp != null)
        {
            callback.SafeInvoke(!rsp.HasErrors, LocalizationManager.GetLocalizedString(string.Format(LocStringBase, rsp.ErrorCode.ToString().ToLower())));
        }
        else
        {
            callback.SafeInvoke(false, null);
        }
    }
    #endregion

    #region robots
    public void GetRobotsList(Action<GetAllRobotsResponse> callback)
    {
        GetAllRobotsRequest request = new GetAllRobotsRequest(callback);

        request.SendRequest();
    }

    /// <summary>
    /// Both move methods use the same request and differ only in the target ESiteType.
    /// </summary>
    public void MoveRobotToLibrary(List<string> idList, Action<MoveRobotToResponse> callback)
    {
        MoveRobotToRequest request = new MoveRobotToRequest(idList, ESiteType.Library, callback);

        request.SendRequest();
    }

    public void MoveRobotToPlayer(List<string> idList, Action<MoveRobotToResponse> callback)
    {
        MoveRobotToRequest request = new MoveRobotToRequest(idList, ESiteType.Player, callback);

        request.SendRequest();
    }

    public void SellRobot(string robotId, Action<SimpleResponse> callback)
    {
        SellRobotRequest request = new SellRobotRequest(robotId, callback);

        request.SendRequest();
    }

    /// <summary>
    /// The robot id and item id must be non-empty or onResponse gets null at once. updateId is
    /// passed on unchecked.
    /// </summary>
    public void InstallItem(string robotId, string itemId, string updateId, Action<InstallItemInRobotResponse> onResponse)
    {
        if (robotId.IsEmpty() == false && itemId.IsEmpty() == false)
        {
            new Talnotor.Requests.InstallItemInRobotRequest(robotId, itemId, updateId, onResponse).SendRequest();
        }
        else
        {
            onResponse.Invoke(null);
        }
    }

    /// <summary>
    /// Remove item
    /// </summary>
    /// <param name="robotId">Robot identifier.</param>
    /// <param name="itemType">Item type</param>
    /// <param name="onResponse">On response.</param>
    public void RemoveItem(string robotId, EItemType itemType, Action<RemoveItemFromRobotResponse> onResponse)
    {
        // Only the robot id is checked; an empty one gives an immediate null response.
        if (robotId.IsEmpty() == false)
        {
            new Talnotor.Requests.RemoveItemFromRobotRequest(robotId, itemType, onResponse).SendRequest();
        }
        else
        {
            onResponse.Invoke(null);
        }
    }

    public void GetNeedPartsForRobot(EElementType robotElement, ERobotType robotType, Action<GetNeedPartsForRobotResponse> onResponse)
    {
        new GetNeedPartsForRobotRequest(robotElement, robotType, onResponse)
            .SendRequest();
    }


    public void CreateRobot(EElementType robotElement, ERobotType robotType, Action<CreateRobotResponse> onResponse)
    {
        new CreateRobotRequest(robotElement, robotType, onResponse)
            .SendRequest();
    }

    /// <summary>
    /// An empty tile id or object id skips the request and returns null through onResponse.
    /// </summary>
    public void GetEnemyRobots(string tileId, string objectId, Action<EnemyRobotsResponse> onResponse)
    {
        if (tileId.IsEmpty() == false && objectId.IsEmpty() == false)
            new EnemyRobotsRequest(tileId, objectId, onResponse).SendRequest();
        else
            onResponse.Invoke(null);
    }

    public void ChangeRobotName(string robotId, string newName, Action<SimpleResponse> callback)
    {
        ChangeRobotNameRequest request = new ChangeRobotNameRequest(robotId, newName, callback);

        request.SendRequest();
    }

    public void UpgradeRobotSkill(Talnotor.DataTemplates.Skills.SkillTreeNode skill, Action<SimpleResponse> callback = null)
    {
        // The robot id comes from skill.ParentTree.Owner.Id, so the skill node must belong to a
        // tree that has an owner.
        new Talnotor.Requests.Robots.UpgradeSkillRequest(skill.ParentTree.Owner.Id, skill.SkillId, callback).SendRequest();
    }

    public void GetRobotSkills(Talnotor.DataTemplates.Robot robot, bool getFullSkills, Action<RawResponse> callback = null)
    {
        new Talnotor.Requests.Robots.GetRobotSkillsRequest(robot.Id, getFullSkills, callback).SendRequest();
    }

    #endregion

    #region service

	/// <summary>
	/// Updated by each version check response through ProceedVerResponse.
	/// </summary>
	public static bool ValidVersion { get; protected set; }

    /// <summary>
    /// Without an Instance it reports false with no message. Otherwise onResponse runs once
    /// ProceedVerResponse is done, which for a rejected version means after its popup is closed.
    /// </summary>
    public static void CheckVersion(Action<bool, GSData> onResponse)
    {
        if (Instance != null)
        {
            new Talnotor.Requests.Service.CheckVersionRequest(Application.version, x =>
                {
                    ProceedVerResponse(x.ValidVersion, x.Message, () =>
                        {
                            onResponse.Invoke(x.ValidVersion, x.Message);
                        });
                }).SendRequest();
        }
        else
        {
            onResponse.SafeInvoke(false, null);
        }
    }

    /// <summary>
    /// When a message comes with a valid version, it is shown and the flow continues at once. With
    /// an invalid version the flow continues only from the popup's close action, so NotifyLogin
    /// quits after the player dismisses the message.
    /// </summary>
    private static void ProceedVerResponse(bool valid, GSData msg, Action onComplete)
    {
        ValidVersion = valid;

        if (msg != null)
        {
            if (ValidVersion)
            {
                Instance.ShowServerMessage(msg);
                onComplete.SafeInvoke();
            }
            else
            {
                Instance.ShowServerMessage(msg, onComplete);
            }
        }
        else
        {
            onComplete.SafeInvoke();
        }
    }
    #endregion

    /// <summary>
    /// Errors are logged with the raw JSON, but the callback still receives x.Icons.
    /// </summary>
    public void GetServerIcons(Action<List<Talnotor.DataTemplates.ProfileIcon.ProfileIconData>> callback)
    {
        new TalnotorRequest<Talnotor.Responses.ProfileIcon.GetServerIconsResponse>()
            .SetEvent("PLAYER_GET_ICONS")
            .SetCallback(x =>
                {
                    if (x.HasErrors)
                    {
                        Debug.LogError(x.RawResponse.JSONString);
                    }
                    
                    callback.SafeInvoke(x.Icons);
                })
            .SendRequest();
    }

    /// <summary>
    /// Tutorial step that sends the chosen element for the player's first robot. The callback is
    /// optional.
    /// </summary>
    public void CatchFirstRobot(EElementType element, Action<SimpleResponse> callback = null)
    {
        new Talnotor.Requests.Tutorial.CatchFirstRobotRequest(element, callback).SendRequest();
    }
}
