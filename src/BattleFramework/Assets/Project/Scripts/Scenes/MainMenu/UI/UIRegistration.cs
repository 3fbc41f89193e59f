/*
 * Drives email registration as three panels in sequence: email entry, a confirmation code, then
 * name and password. The single Registration button dispatches on currentStage. isActive together
 * with SwitchBtnState blocks repeat presses until a server callback or a validation failure
 * re-enables the button. Email validation first logs in anonymously under a generated name and
 * asks the server to validate the mail only once the login event fires. A successful final step,
 * or a Facebook login, ends in OnSuccesReg, which loads the world scene.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using static Talnotor.DataTemplates.BasePlayerProfile;
using Talnotor.Helpers;
using Talnotor.Exceptions;
using Talnotor.Scripts.Services.Auth;

public class UIRegistration : IngameScreen
{
	[SerializeField]
	private GameObject emailProvidePanel;
	[SerializeField]
	private GameObject codeConfirmationPanel;
	[SerializeField]
	private GameObject credentialsSetPanel;

	[SerializeField]
	private RGInputField EMail;

	[SerializeField]
	private RGInputField emailFilledCodeConfirmation;
	[SerializeField]
	private RGInputField emailFilledCredentialsSet;
	[SerializeField]
	private RGInputField codeConfirmation;
	[SerializeField]
	private RGInputField UserName;
	[SerializeField]
	private RGInputField Password;

	[SerializeField]
	private RGInputField PasswordConfirm;
	
	[SerializeField]
	private Button RegistrationBtn;

	[SerializeField]
	private Color activeBtnColor;
	[SerializeField]
	private Color inactiveBtnColor;

	[SerializeField]
	private Image RegistrationBtnImage;
	[SerializeField]
	private Text RegistrationBtnText;

	[SerializeField]
	private Button fbButton;

	private Sprite avatarSprite;

	/// <summary>
	/// True while a request for the current stage is pending; Registration returns early while it
	/// is set.
	/// </summary>
	private bool isActive = false;
	private string encryptPassword;

	/// <summary>
	/// Selects which step Registration runs; only the three Show...Panel methods set it.
	/// </summary>
	private RegistartionStage currentStage;

	private void Start()
	{
		// Clearing listeners first keeps any listener assigned in the inspector from also running
		// on this button.
		fbButton.onClick.RemoveAllListeners();
		fbButton.onClick.AddListener(() =>
		{
			SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

			// The callback passed to Login starts the GameSparks Facebook authentication and keeps
			// the waiting screen up until a response arrives.
			FacebookManager.Instance.Login(
				error => {
					WaitingScreenManager.ShowGlobal();
					GameSparksManager.Instance.DoFacebookLogin(OnFacebookAuthResponse);
				}
			);
		});
	}

	public override void GoBack()
	{
		base.GoBack();
	}
	
	private void OnFacebookAuthResponse(AuthenticationResponse response)
	{
		Debug.Log("Login::OnAuthResponse()");

		if (response.HasErrors)
		{
			if (!ScreensManager.CheckAndShowNoInternetConnectionPopup())
			{
				ScreensManager.ShowOneButtonPopup(string.Empty, "screen.login.servererror.popup.message", null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
			}

			WaitingScreenManager.HideGlobal();
		}
		else
		{
			// NewPlayer is nullable; a missing value counts as not first time.
			GameData.Instance.IsFirstTime = response.NewPlayer.HasValue && response.NewPlayer.Value;
			GameSparksManager.UserId = response.UserId;
			GameData.Instance.IsGuest = false;

			FacebookManager.Instance.GetAvatarLink(OnGetAvatarLinkCallback);

		}
	}

	/// <summary>
	/// With a link, the profile icon is set to a custom icon at that URL before finishing; without
	/// one, registration finishes without changing the icon.
	/// </summary>
	private void OnGetAvatarLinkCallback(bool result, string url)
	{
		if (result)
		{
			Talnotor.DataTemplates.BasePlayerProfile.ProfileIcon icon = new Talnotor.DataTemplates.BasePlayerProfile.ProfileIcon(Talnotor.DataTemplates.ProfileIcon.EIconType.custom, url);
			GameSparksManager.Instance.ChangePlayerCreds(string.Empty, null, null, null, icon, OnFacebookUpdatedAvatarCallback);
		}
		else
		{
			Debug.LogWarning("Failed to get Facebook avatar link during registration");
			OnSuccesReg();
		}
	}

	/// <summary>
	/// Finishing goes ahead whether or not the avatar update succeeded; a failure only shows its
	/// message.
	/// </summary>
	private void OnFacebookUpdatedAvatarCallback(bool result, string errorMessage)
	{
		if (!result)
			ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");

		WaitingScreenManager.HideGlobal();

		OnSuccesReg();
	}

	/// <summary>
	/// Scales by blitting the source into a temporary render texture of the target size with point
	/// filtering, then reads it back into a new Texture2D. ReadPixels copies from
	/// RenderTexture.active, which is why it is set before the read and cleared after.
	/// </summary>
	private Texture2D ResizeTexture(Texture2D source, int newWidth, int newHeight)
	{
		source.filterMode = FilterMode.Point;

		RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);

		rt.filterMode = FilterMode.Point;

		RenderTexture.active = rt;

		Graphics.Blit(source, rt);

		Texture2D nTex = new Texture2D(newWidth, newHeight);

		nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
		nTex.Apply();

		RenderTexture.active = null;

		return nTex;
	}

	/// <summary>
	/// Shows the waiting screen, loads WorldScene with needShowMainMenu set, removes this screen
	/// and hides all screens. First-time players are then asked about push notifications: push is
	/// registered only on yes, and the answer is passed to PushToggle either way.
	/// </summary>
	private void OnSuccesReg()
	{
		Debug.Log("Login::OnSuccessRegistration()");
		WaitingScreenManager.ShowGlobal();

		GameData.Instance.IsGuest = false;

		ScreensManager.Instance.needShowMainMenu = true;
		SceneManager.LoadScene("WorldScene");

		ScreensManager.RemoveScreen(EScreenType.RegistrationScreen);
		ScreensManager.HideAllScreens();

		if (GameData.Instance.IsFirstTime)
		{
			ScreensManager.ShowTwoButtonsPopup(LocalizationManager.GetLocalizedString("screen.all.pushnotifications.ask.popup.title"),
					LocalizationManager.GetLocalizedString("screen.all.pushnotifications.ask.popup.message"), delegate (bool value)
					{
						if (value)
						{
							GameSparksManager.Instance.PushRegistration();
						}
						GameSparksManager.Instance.PushToggle(value);
					}, ScreensManager.EPopupLayer.UI, LocalizationManager.GetLocalizedString("screen.all.button.yes"),
					LocalizationManager.GetLocalizedString("screen.all.button.no"));
		}
	}

	/// <summary>
	/// Runs on every showing via AfterShow: returns to stage one, re-enables the button and empties
	/// the email field.
	/// </summary>
	private void ShowEmailProvidePanel()
	{
		currentStage = RegistartionStage.EmailValidation;

		isActive = false;
		SwitchBtnState(true);

		emailProvidePanel.SetActive(true);

		EMail.ClearField();
	}

	private void ShowCodeConfirmationPanel()
	{
		currentStage = RegistartionStage.CodeConfirmation;

		// The stage-one email is copied into a display field, and that copy is what the
		// code-confirmation request sends.
		emailFilledCodeConfirmation.Text = EMail.Text;
		emailFilledCodeConfirmation.ShowCorrectIco();

		codeConfirmation.ClearField();

		codeConfirmationPanel.SetActive(true);
	}

	private void ShowCredentialsSetPanel()
	{
		currentStage = RegistartionStage.CredentialsSet;

		emailFilledCredentialsSet.Text = EMail.Text;
		emailFilledCredentialsSet.ShowCorrectIco();

		UserName.ClearField();
		Password.ClearField();
		PasswordConfirm.ClearField();

		credentialsSetPanel.SetActive(true);
	}

	private void HideEmailProvidePanel()
	{
		emailProvidePanel.SetActive(false);
	}

	private void HideCodeConfirmationPanel()
	{
		codeConfirmationPanel.SetActive(false);
	}

	private void HideCredentialsSetPanel()
	{
		credentialsSetPanel.SetActive(false);
	}

	public override void Hide()
	{
		base.Hide();

		HideEmailProvidePanel();
		HideCodeConfirmationPanel();
		HideCredentialsSetPanel();
	}

	public override void AfterShow()
	{
		ShowEmailProvidePanel();
	}

	/// <summary>
	/// Empty or malformed addresses stop here with a popup and release the button; otherwise the
	/// check continues asynchronously through the anonymous login and OnLoginCallback.
	/// </summary>
	private void ValidateEmail()
	{
		if (EMail.IsEmpty)
		{
			EMail.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("server.errorcodes.emptymail"),
											  null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");

			SwitchBtnState(true);
			isActive = false;
			return;
		}

		if (!EMail.IsValidEmail())
		{
			EMail.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("server.errorcodes.notanmail"),
											  null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");

			SwitchBtnState(true);
			isActive = false;
			return;
		}

		// The temporary name joins hour, minute, second, millisecond, day, month and year digits
		// with no separators or padding.
		string tempAuthName = "player_" + string.Format("{0}{1}{2}{3}{4}{5}{6}",
			GameSparksManager.ServerTime.Hour,
			GameSparksManager.ServerTime.Minute,
			GameSparksManager.ServerTime.Second,
			GameSparksManager.ServerTime.Millisecond,
			GameSparksManager.ServerTime.Day,
			GameSparksManager.ServerTime.Month,
			GameSparksManager.ServerTime.Year
		);

		// Subscribing before the login call lets OnLoginCallback send the email validation once
		// login completes.
		GameSparksManager.OnLogin += OnLoginCallback;
		GameSparksManager.Instance.DoAnonymousLogin(tempAuthName, AnonymousLoginCallback);
	}
	
	private void ConfirmCode()
	{
		if (codeConfirmation.IsEmpty)
		{
			codeConfirmation.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("client.errorcodes.emptycode")
											  , null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");

			SwitchBtnState(true);
			isActive = false;
			return;
		}

		GameSparksManager.Instance.Reg2_VerifyMail(emailFilledCodeConfirmation.Text, codeConfirmation.Text, CodeConfirmationCallback);
	}

	/// <summary>
	/// The checks form an else-if chain, so only the first failing field is reported; for example,
	/// an empty name with mismatched passwords shows only the empty-name error.
	/// </summary>
	private void FinishRegistration()
	{
		bool isValid = true;
		StringBuilder sb = new StringBuilder();

		if (EMail.IsEmpty)
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("server.errorcodes.emptymail"));
			EMail.ShowWrongIco();
			isValid = false;
		}
		else if (UserName.IsEmpty)
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("server.errorcodes.emptyname"));
			UserName.ShowWrongIco();
			isValid = false;
		}
		else if (!UserName.IsValidDisplayName())
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.notadisplayname"));
			UserName.ShowWrongIco();
			isValid = false;
		}
		else if (Password.IsEmpty)
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("server.errorcodes.empty_pwd"));
			Password.ShowWrongIco();
			isValid = false;
		}
		else if (Password.Text.Length < Constants.UI_MIN_PASSWORD_LENGTH)
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.pwdTooShort"));
			Password.ShowWrongIco();
			isValid = false;
		}
		else if (!Password.IsValidPassword())
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.notapwd"));
			Password.ShowWrongIco();
			isValid = false;
		}
		else if (Password.Text != PasswordConfirm.Text)
		{
			sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.pwdNotMatch"));
			PasswordConfirm.ShowWrongIco();
			isValid = false;
		}

		if (!isValid)
		{
			ScreensManager.ShowOneButtonPopup(string.Empty, sb.ToString(), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
			isActive = false;
			SwitchBtnState(true);
			return;
		}

		// The password is sent hashed by Encryption.GetMD5Hash rather than as typed.
		string encryptPassword = Encryption.GetMD5Hash(Password.Text);

		GameSparksManager.Instance.Reg3_LinkMail(emailFilledCredentialsSet.Text, UserName.Text, encryptPassword, RegistrationFinishedCallback);
	}

	/// <summary>
	/// Bound to the button. The stage handlers either re-enable it themselves on a local validation
	/// failure or leave that to their server callbacks.
	/// </summary>
	public void Registration()
	{
		if (this.isActive)
			return;

		SwitchBtnState(false);

		isActive = true;

		switch (currentStage)
		{
			case RegistartionStage.EmailValidation:
				ValidateEmail();
				break;
			case RegistartionStage.CodeConfirmation:
				ConfirmCode();
				break;
			case RegistartionStage.CredentialsSet:
				FinishRegistration();
				break;
		}

		SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
	}

	#region Callbacks

	/// <summary>
	/// On success the popup's OK advances to the code panel. Two server errors, compared against
	/// localized strings, redirect instead: an already verified mail skips to credentials, and a
	/// locked resend goes to the code panel. Any other error only shows its message and stays on
	/// the email panel.
	/// </summary>
	private void EmailValidationCallback(bool result, string errorMessage)
	{
		string popupMessage = string.Empty;
		PopupCloseAction popupButtonCallback = null;

		SwitchBtnState(true);
		isActive = false;

		if (result)
		{
			popupMessage = LocalizationManager.GetLocalizedString("screen.registration.emailvalidation.popup.content");
			popupButtonCallback = delegate (bool value)
			{
				HideEmailProvidePanel();
				ShowCodeConfirmationPanel();
			};
		}
		else
		{
			string verifiedError = LocalizationManager.GetLocalizedString("server.errorcodes.mailverfd");
			string lockedError = LocalizationManager.GetLocalizedString("server.errorcodes.rsndlockd");

			if (errorMessage.Equals(verifiedError))
			{
				popupButtonCallback = delegate (bool value)
				{
					HideEmailProvidePanel();
					ShowCredentialsSetPanel();
				};
			}
			else if (errorMessage.Equals(lockedError))
			{
				popupButtonCallback = delegate (bool value)
				{
					HideEmailProvidePanel();
					ShowCodeConfirmationPanel();
				};
			}

			popupMessage = errorMessage;
		}

		ScreensManager.ShowOneButtonPopup(string.Empty, popupMessage, popupButtonCallback, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
	}

	/// <summary>
	/// Success moves straight to the credentials panel; failure marks the code field and shows the
	/// server message.
	/// </summary>
	private void CodeConfirmationCallback(bool result, string errorMessage)
	{
		SwitchBtnState(true);
		isActive = false;

		if (result)
		{
			HideCodeConfirmationPanel();
			ShowCredentialsSetPanel();
		}
		else
		{
			codeConfirmation.ShowWrongIco();
			ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}
	}
	
	/// <summary>
	/// On success stores the email and the hashed password in PlayerPrefs, marks the player as
	/// first time, then finishes the same way as the Facebook path.
	/// </summary>
	private void RegistrationFinishedCallback(bool result, string errorMessage)
	{
		isActive = false;
		SwitchBtnState(true);

		if (result)
		{
			PlayerPrefs.SetString("StoredLogin", EMail.Text);
			PlayerPrefs.SetString("StoredPwd", Encryption.GetMD5Hash(Password.Text));

			GameData.Instance.IsFirstTime = true;
			GameData.Instance.IsShouldLogout = false;

			OnSuccesReg();
		}
		else
		{
			if (!ScreensManager.CheckAndShowNoInternetConnectionPopup())
				ScreensManager.ShowOneButtonPopup("Warning.", errorMessage, null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
		}

		Debug.Log("RegistrationResult = [" + errorMessage + "]");
	}

	private void AnonymousLoginCallback(AuthenticationResponse response)
	{
		if (response.HasErrors)
		{
			Debug.Log("Errors appeared during anonymous login");
			Debug.Log(response.Errors);

			SwitchBtnState(true);
			isActive = false;
		}
		else
		{
			Debug.Log("<b>Successfull anonymous login</b>");
		}

		GameData.Instance.IsShouldLogout = true;
	}

	/// <summary>
	/// Runs when the anonymous login raises OnLogin; unsubscribing first keeps a later login event
	/// from sending the validation again.
	/// </summary>
	public void OnLoginCallback()
	{
		GameSparksManager.OnLogin -= OnLoginCallback;

		GameSparksManager.Instance.Reg1_ValidateMail(EMail.Text, EmailValidationCallback);
	}

	#endregion

	/// <summary>
	/// Sets the button's interactivity and tints both its image and its label with the same active
	/// or inactive color.
	/// </summary>
	private void SwitchBtnState(bool value)
	{
		RegistrationBtn.interactable = value;
		RegistrationBtnImage.color = value ? activeBtnColor : inactiveBtnColor;
		RegistrationBtnText.color = value ? activeBtnColor : inactiveBtnColor;
	}
}
