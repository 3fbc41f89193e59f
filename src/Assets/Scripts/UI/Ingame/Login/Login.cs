/*
 * Runs the login screen, which has a credential panel (email and password) and a fast-login panel
 * (a display name for guest accounts). Email login, fast login, quick registration and Facebook
 * login all send their responses to OnAuthResponse. That handler does one of three things: it
 * shows an error popup and returns to the credential panel, it sends a guest who has not chosen a
 * name to the fast-login panel, or it finishes through OnSuccessLogin, which loads WorldScene and
 * removes this screen. Fast registration runs in order: a name availability check, then a
 * credential change that sets the display name, then a guest login with that name. The
 * isGuestLogin and needUpdateCreds flags carry intent from click handlers into the shared response
 * handler, and SetLocked greys out controls while a request is pending.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Defines the <see cref="Login" />
/// </summary>
public class Login : IngameScreen
{
	#region UI links

	/// <summary>
	/// Shown or hidden as the opposite of rootFastLogin by ShowLoginPanel, ShowFastLoginPanel and
	/// HideAllPanels.
	/// </summary>
	[SerializeField] private GameObject rootLogin = null;

	[SerializeField] private GameObject rootFastLogin = null;

	/// <summary>
	/// Its text is not sent as typed; GetPwdString hashes it first.
	/// </summary>
	[SerializeField] private RGInputField pwdField = null;

	[SerializeField] private RGInputField usrField = null;

	/// <summary>
	/// Display name typed on the fast-login panel. Validation, the availability check, the
	/// credential change and DoFastLogin all read it.
	/// </summary>
	[SerializeField] private RGInputField usernameFastLoginField = null;

	[SerializeField] private Button loginButton = null;

	[SerializeField] private Button registerButton = null;

	[SerializeField] private Button anonymousRegisterButton = null;

	[SerializeField] private Button fastLoginButton = null;

	[SerializeField] private Button fbButton = null;

	[SerializeField] private Button forgotPwdButton = null;

	/// <summary>
	/// Button images and texts below are tinted together by SetLocked, using activeBtn or
	/// inactiveBtn.
	/// </summary>
	[SerializeField] private Image loginBtnImage = null;

	[SerializeField] private Image registerBtnImage = null;

	[SerializeField] private Image anonymousBtnImage = null;

	[SerializeField] private Image fbBtnImage = null;

	[SerializeField] private Image fastLoginBtnImage = null;

	[SerializeField] private Text loginBtnText = null;

	[SerializeField] private Text registerBtnText = null;

	[SerializeField] private Text anonymousBtnText = null;

	[SerializeField] private Text fbBtnText = null;

	[SerializeField] private Text fastLoginBtnText = null;

	[SerializeField] private Color activeBtn = default;

	[SerializeField] private Color inactiveBtn = default;

	#endregion

	#region Fields

	/// <summary>
	/// Defines the IsGuestLogin
	/// </summary>
	private bool isGuestLogin = false;

	/// <summary>
	/// Defines the IsAnonymousLoggedIn
	/// </summary>
	private bool isAnonymousLoggedIn = false;

	/// <summary>
	/// Defines the NeedUpdateCreds
	/// </summary>
	private bool needUpdateCreds = false;

	#endregion

	#region Methods

	/// <summary>
	/// The GetPwdString
	/// </summary>
	/// <returns>The <see cref="string"/></returns>
	protected string GetPwdString()
	{
		// MD5 hash of the typed password, or an empty string when the field reference is not
		// assigned (Unity object truth test). The same hash is sent to the server and saved in
		// PlayerPrefs.
		return pwdField ? Encryption.GetMD5Hash(pwdField.Text) : string.Empty;
	}

	/// <summary>
	/// The GetUsrString
	/// </summary>
	/// <returns>The <see cref="string"/></returns>
	protected string GetUsrString()
	{
		return usrField ? usrField.Text : string.Empty;
	}

	/// <summary>
	/// The DoLogin
	/// </summary>
	/// <param name="usrString">The usrString<see cref="string"/></param>
	/// <param name="pwdString">The pwdString<see cref="string"/></param>
	private void DoLogin(string usrString, string pwdString)
	{
		// With either string empty, no request is sent and the credential panel is reset, which
		// clears both fields.
		if (usrString.Length > 0 && pwdString.Length > 0)
		{
			// Controls stay locked until OnAuthResponse or a later Facebook callback unlocks them.
			SetLocked(true);
			WaitingScreenManager.ShowGlobal();
			GameSparksManager.Instance.DoLogin(usrString, pwdString, OnAuthResponse);
		}
		else
		{
			ShowLoginPanel();
		}
	}

	/// <summary>
	/// The DoFastLogin
	/// </summary>
	/// <param name="usrString">The usrString<see cref="string"/></param>
	private void DoFastLogin(string usrString)
	{
		// Set before the length check so that the shared OnAuthResponse treats the coming response
		// as a guest login.
		isGuestLogin = true;

		if (usrString.Length > 0)
		{
			SetLocked(true);
			WaitingScreenManager.ShowGlobal();
			GameSparksManager.Instance.DoAnonymousLogin(usrString, OnAuthResponse);
		}
		else
		{
			ShowFastLoginPanel();
		}
	}

	/// <summary>
	/// The OnAuthResponse
	/// </summary>
	/// <param name="response">The response<see cref="AuthenticationResponse"/></param>
	private void OnAuthResponse(AuthenticationResponse response)
	{
		Debug.Log("Login::OnAuthResponse()");

		// Failed authentication: reset guest intent, hide the overlay and explain the error.
		if (response.HasErrors)
		{
			// Unlocks the controls when the no-internet popup is closed.
			PopupCloseAction action = (_ => {
				SetLocked(false);
			});

			// The result of this check does not change the flow; the generic error popup below is
			// shown either way.
			if (!ScreensManager.CheckAndShowNoInternetConnectionPopup(action, true))
			{
			}

			// Cleared so a later email login is not mistaken for a guest login.
			isGuestLogin = false;

			WaitingScreenManager.HideGlobal();

			// A DETAILS value of "UNRECOGNISED" selects the no-such-user message; any other error
			// gets the server-error message. Closing the popup returns to a cleared credential
			// panel.
			string err = response.Errors.GetString("DETAILS");
			string content = "UNRECOGNISED".Equals(err)
				? LocalizationManager.GetLocalizedString("screen.login.nouserwithcreds.popup.message")
				: LocalizationManager.GetLocalizedString("screen.login.servererror.popup.message");
			ScreensManager.ShowOneButtonPopup(string.Empty, content,
				new PopupCloseAction((bool result) => ShowLoginPanel()),
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}
		else
		{
			// NewPlayer is nullable; a missing value counts as a returning player.
			bool isFirstLogin = response.NewPlayer ?? false;

			// On the Facebook path, completion happens in OnGetAvatarLinkCallback or
			// OnFacebookUpdatedAvatarCallback, not here.
			if (FacebookManager.Instance.IsLoggedIn)
			{
				GameData.Instance.IsGuest = false;
				GameData.Instance.IsFirstTime = isFirstLogin;

				// Try to get the Facebook avatar and store in GameSparks
				FacebookManager.Instance.GetAvatarLink(OnGetAvatarLinkCallback);
			}
			else
			{
				if (isGuestLogin)
				{
					isGuestLogin = false;
					GameData.Instance.IsGuest = true;

					// A guest who is new, or who never finished fast registration, must pick a
					// display name first. This branch stops before OnSuccessLogin. It does not
					// call SetLocked(false); ShowFastLoginPanel re-enables only fastLoginButton.
					if (isFirstLogin || !GameData.Instance.IsFastRegistrationFinished)
					{
						ShowFastLoginPanel();

						WaitingScreenManager.HideGlobal();

						return;
					}
				}

				// Only OnLoginBtnClick sets this flag, so only email logins save the current
				// username and the hashed password.
				if (needUpdateCreds)
				{
					PlayerPrefs.SetString("StoredLogin", GetUsrString());
					PlayerPrefs.SetString("StoredPwd", GetPwdString());
				}

				SetLocked(false);

				WaitingScreenManager.HideGlobal();

				OnSuccessLogin();
			}
		}
	}

	/// <summary>
	/// The OnGetAvatarLinkCallback
	/// </summary>
	/// <param name="result">The result<see cref="bool"/></param>
	/// <param name="url">The url<see cref="string"/></param>
	private void OnGetAvatarLinkCallback(bool result, string url)
	{
		if (result)
		{
			// Wraps the Facebook picture URL as a custom profile icon.
			BasePlayerProfile.ProfileIcon icon = new BasePlayerProfile.ProfileIcon(Talnotor.DataTemplates.ProfileIcon.EIconType.custom, url);

			// The avatar is the only value passed with content; the other credential arguments are
			// empty or null.
			GameSparksManager.Instance.ChangePlayerCreds(
				pwd: string.Empty,
				userName: null,
				displayName: null,
				newPassword: null,
				avatar: icon,
				callback: OnFacebookUpdatedAvatarCallback
			);
		}
		else
		{
			// Failing to fetch the avatar does not block the login.
			Debug.LogWarning("Failed to get Facebook avatar link during authentication");

			SetLocked(false);

			WaitingScreenManager.HideGlobal();

			OnSuccessLogin();
		}
	}

	/// <summary>
	/// The OnFacebookUpdatedAvatarCallback
	/// </summary>
	/// <param name="result">The result<see cref="bool"/></param>
	/// <param name="errorMessage">The errorMessage<see cref="string"/></param>
	private void OnFacebookUpdatedAvatarCallback(bool result, string errorMessage)
	{
		// A failed avatar save shows the server message, but the login still completes below.
		if (!result)
		{
			ScreensManager.ShowOneButtonPopup(string.Empty,
				errorMessage,
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}

		SetLocked(false);

		WaitingScreenManager.HideGlobal();

		OnSuccessLogin();
	}

	/// <summary>
	/// The Start
	/// </summary>
	private void Start()
	{
		// Clear all listeners so we can define them here.
		loginButton.onClick.RemoveAllListeners();
		// RemoveAllListeners drops only listeners added at runtime, so calling Start again cannot
		// stack duplicate handlers. Listeners set in the Inspector are not removed.
		loginButton.onClick.AddListener(OnLoginBtnClick);

		registerButton.onClick.RemoveAllListeners();
		registerButton.onClick.AddListener(() =>
		{
			SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
			ScreensManager.ShowScreen(EScreenType.RegistrationScreen);
		});

		fbButton.onClick.RemoveAllListeners();
		fbButton.onClick.AddListener(() =>
		{
			SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

			// The error argument is not inspected; the GameSparks Facebook authentication starts
			// whenever this callback runs.
			FacebookManager.Instance.Login((AuthRegError error) =>
			{
				WaitingScreenManager.ShowGlobal();
				GameSparksManager.Instance.DoFacebookLogin(OnAuthResponse);
			});
		});
	}

	/// <summary>
	/// The OnSuccessLogin
	/// </summary>
	private void OnSuccessLogin()
	{
		// Offered only on a first Facebook login. The popup does not block; the player's choice
		// runs later in its callback, which registers for push when the answer is yes and always
		// sends the toggle value.
		if (FacebookManager.Instance.IsLoggedIn && GameData.Instance.IsFirstTime)
		{
			ScreensManager.ShowTwoButtonsPopup(LocalizationManager.GetLocalizedString("screen.all.pushnotifications.ask.popup.title"),
				LocalizationManager.GetLocalizedString("screen.all.pushnotifications.ask.popup.message"),
				new PopupCloseAction((bool value) => {
					if (value)
					{
						GameSparksManager.Instance.PushRegistration();
					}

					GameSparksManager.Instance.PushToggle(value);
				}),
				ScreensManager.EPopupLayer.UI,
				LocalizationManager.GetLocalizedString("screen.all.button.yes"),
				LocalizationManager.GetLocalizedString("screen.all.button.no"));
		}

		Debug.Log("Login::OnSuccessLogin()");

		// The waiting overlay is shown again to cover the scene load.
		WaitingScreenManager.ShowGlobal();

		ScreensManager.Instance.needShowMainMenu = true;
		// Single mode unloads the current scenes, so this screen's own scene objects go away. It
		// is then removed from ScreensManager and the screen stack is emptied.
		SceneManager.LoadScene("WorldScene", LoadSceneMode.Single);

		ScreensManager.RemoveScreen(EScreenType.LoginScreen);

		ScreensManager.EmptyStack();
	}

	/// <summary>
	/// The HideAllPanels
	/// </summary>
	private void HideAllPanels()
	{
		rootLogin.SetActive(false);
		rootFastLogin.SetActive(false);
	}

	/// <summary>
	/// The ShowLoginPanel
	/// </summary>
	private void ShowLoginPanel()
	{
		// Every return to this panel clears both fields, including after an error popup.
		rootLogin.SetActive(true);
		usrField.ClearField();
		pwdField.ClearField();

		rootFastLogin.SetActive(false);
	}

	/// <summary>
	/// The ShowFastLoginPanel
	/// </summary>
	private void ShowFastLoginPanel()
	{
		// Re-enabled because SetLocked(true) may have left it disabled when the guest flow lands
		// here.
		fastLoginButton.interactable = true;

		rootLogin.SetActive(false);
		usernameFastLoginField.ClearField();
		rootFastLogin.SetActive(true);
	}

	/// <summary>
	/// The SetLocked
	/// </summary>
	/// <param name="isLocked">The isLocked<see cref="bool"/></param>
	public virtual void SetLocked(bool isLocked)
	{
		bool isInteractable = !isLocked;

		usrField.Interactable = isInteractable;
		pwdField.Interactable = isInteractable;
		loginButton.interactable = isInteractable;
		registerButton.interactable = isInteractable;
		anonymousRegisterButton.interactable = isInteractable;
		fbButton.interactable = isInteractable;
		fastLoginButton.interactable = isInteractable;
		forgotPwdButton.interactable = isInteractable;

		// Locked controls share inactiveBtn and unlocked ones share activeBtn, for both images and
		// texts.
		var currentStateColor = !isInteractable ? inactiveBtn : activeBtn;
		loginBtnImage.color = currentStateColor;
		registerBtnImage.color = currentStateColor;
		anonymousBtnImage.color = currentStateColor;
		fastLoginBtnImage.color = currentStateColor;
		fbBtnImage.color = currentStateColor;
		loginBtnText.color = currentStateColor;
		registerBtnText.color = currentStateColor;
		anonymousBtnText.color = currentStateColor;
		fbBtnText.color = currentStateColor;
		fastLoginBtnText.color = currentStateColor;
	}

	/// <summary>
	/// The Show
	/// </summary>
	public override void Show()
	{
		// Showing the screen always starts on the cleared credential panel.
		base.Show();

		ShowLoginPanel();
	}

	/// <summary>
	/// The OnQuickRegistrationBtnClick
	/// </summary>
	public void OnQuickRegistrationBtnClick()
	{
		// Only the overlay is shown here; the controls are not locked.
		WaitingScreenManager.ShowGlobal();

		isGuestLogin = true;

		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		// Server time parts are joined with no padding or separators. For example, hour 9, minute
		// 5, second 7, millisecond 42, day 3 and month 1 give "9574231", followed by the year.
		string time = $"{GameSparksManager.ServerTime.Hour}{GameSparksManager.ServerTime.Minute}{GameSparksManager.ServerTime.Second}" +
			$"{GameSparksManager.ServerTime.Millisecond}{GameSparksManager.ServerTime.Day}{GameSparksManager.ServerTime.Month}" +
			$"{GameSparksManager.ServerTime.Year}";
		string id = $"player_{time}";

		// isGuestLogin is already true, so a new player from this login is sent to the fast-login
		// panel.
		GameSparksManager.Instance.DoAnonymousLogin(id, OnAuthResponse);
	}

	/// <summary>
	/// The OnOkFastLoginBtnClick
	/// </summary>
	public void OnOkFastLoginBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		// Checks run in order (empty, shorter than Constants.UI_MIN_LENGTH_DISPLAY_NAME, not a
		// valid display name), and only the first failure is reported.
		if (usernameFastLoginField.IsEmpty)
		{
			usernameFastLoginField.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("client.errorcodes.emptyname"),
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}
		else if (usernameFastLoginField.Text.Length < Constants.UI_MIN_LENGTH_DISPLAY_NAME)
		{
			usernameFastLoginField.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("client.errorcodes.nameTooShort"),
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}
		else if (!usernameFastLoginField.IsValidDisplayName())
		{
			usernameFastLoginField.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("client.errorcodes.notadisplayname"),
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}
		else
		{
			// The answer arrives in OnCheckDisplayNameCallback, which unlocks the controls on a
			// taken name.
			GameSparksManager.Instance.CheckDisplayNameAccessibility(usernameFastLoginField.Text, OnCheckDisplayNameCallback);
			SetLocked(true);
		}
	}

	/// <summary>
	/// The OnBackFastLoginBtnClick
	/// </summary>
	public void OnBackFastLoginBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		ShowLoginPanel();
	}

	/// <summary>
	/// The OnForgotPasswordBtnClick
	/// </summary>
	public void OnForgotPasswordBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		ScreensManager.ShowForgotPasswordPopup(OnForgotPasswordCallback);
	}

	/// <summary>
	/// The OnLoginBtnClick
	/// </summary>
	public void OnLoginBtnClick()
	{
		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

		// Checks run in order (email format, empty password, password rule), and only the first
		// failure shows a popup.
		if (!usrField.IsValidEmail())
		{
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("server.errorcodes.notanmail"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
		else if (pwdField.IsEmpty)
		{
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("server.errorcodes.empty_pwd"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
		else if (!pwdField.IsValidPassword())
		{
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("client.errorcodes.notapwd"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
		else
		{
			// Makes a successful response save the credentials to PlayerPrefs.
			needUpdateCreds = true;

			// reset the info to make sure this is a defualt login
			isGuestLogin = false;
			// Clears guest and logout state left by an earlier guest or fast-registration attempt.
			GameData.Instance.IsGuest = false;
			GameData.Instance.IsShouldLogout = false;

			DoLogin(GetUsrString(), GetPwdString());
		}
	}

	/// <summary>
	/// The OnCheckDisplayNameCallback
	/// </summary>
	/// <param name="value">The value<see cref="bool"/></param>
	private void OnCheckDisplayNameCallback(bool value)
	{
		// The name is free, so it is set as the display name of the account already signed in;
		// ChangePlayerCredsCallback continues the flow.
		if (value)
		{
			Debug.Log("Name is available for fast registration");

			usernameFastLoginField.ShowCorrectIco();

			GameSparksManager.Instance.ChangePlayerCreds(
				pwd: string.Empty,
				userName: null,
				displayName: usernameFastLoginField.Text,
				newPassword: null,
				avatar: null,
				callback: ChangePlayerCredsCallback
			);
		}
		else
		{
			Debug.Log("Name already in use for fast registration");

			// Re-enabled so the player can submit another name after closing the popup.
			fastLoginButton.interactable = true;

			usernameFastLoginField.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("client.errorcodes.nameInUse"),
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");

			SetLocked(false);
		}
	}

	/// <summary>
	/// The AnonymousPreLoginCallback
	/// </summary>
	/// <param name="response">The response<see cref="AuthenticationResponse"/></param>
	private void AnonymousPreLoginCallback(AuthenticationResponse response)
	{
		// On success, it goes on to the same name availability check used by
		// OnOkFastLoginBtnClick.
		if (!response.HasErrors)
		{
			Debug.Log("<b>Anonymous login for fast registration successfull</b>");

			GameSparksManager.Instance.CheckDisplayNameAccessibility(usernameFastLoginField.Text, OnCheckDisplayNameCallback);
		}
		else
		{
			Debug.Log("Errors appeared during anonymous login");
			Debug.Log(response.Errors);

			SetLocked(false);
		}

		// Runs whether or not the login succeeded, marking fast registration as unfinished with a
		// logout pending.
		GameData.Instance.IsFastRegistrationFinished = false;
		GameData.Instance.IsShouldLogout = true;
	}

	/// <summary>
	/// The ChangePlayerCredsCallback
	/// </summary>
	/// <param name="value">The value<see cref="bool"/></param>
	/// <param name="errorMessage">The errorMessage<see cref="string"/></param>
	private void ChangePlayerCredsCallback(bool value, string errorMessage)
	{
		// The name was saved. Marking registration finished lets the next guest OnAuthResponse
		// skip the fast-login panel and reach OnSuccessLogin, unless the server reports NewPlayer.
		if (value)
		{
			Debug.Log("Name changed to specified in fast registration");

			isGuestLogin = true;

			GameData.Instance.IsFastRegistrationFinished = true;
			GameData.Instance.IsShouldLogout = false;
			GameData.Instance.IsGuest = true;

			// Logs in as a guest, using the chosen display name as the identifier.
			DoFastLogin(usernameFastLoginField.Text);
		}
		else
		{
			Debug.Log("Error during changing name request in fast registration");
			ScreensManager.ShowOneButtonPopup(string.Empty,
				errorMessage,
				null,
				ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}

		// Runs in both branches, after DoFastLogin has started its request in the success case.
		SetLocked(false);
	}

	/// <summary>
	/// The OnForgotPasswordCallback
	/// </summary>
	/// <param name="result">The result<see cref="bool"/></param>
	private void OnForgotPasswordCallback(bool result)
	{
		// Only success shows a message; a failed request shows nothing here.
		if (result)
		{
			ScreensManager.ShowOneButtonPopup(string.Empty,
				LocalizationManager.GetLocalizedString("screen.settings.changepwd.message"),
				null,
				ScreensManager.EPopupLayer.UI,
				"screen.all.button.ok");
		}
	}

	#endregion
}
