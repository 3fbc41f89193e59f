/*
 * Runs password recovery as a two-step state machine held in currentState. In the email step, OK
 * checks the address and asks the server to send a mail; on success the new-password panel opens.
 * OK then checks the new password, its confirmation and the mailed code, and sends the email, code
 * and password hash. Each server request locks the buttons and the relevant fields until its
 * callback, which either closes with true or shows the error and unlocks. AfterShow always
 * restarts at the email step, and Cancel closes with false.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// パスワード忘れた時処理ポップアップ
public class ForgotPasswordPopup : IngamePopup
{
    [SerializeField]
    private RGInputField emailInputField;
    [SerializeField]
    private RGInputField codeConfirmation;
    [SerializeField]
    private RGInputField newPassword;
    [SerializeField]
    private RGInputField passwordConfirmation;
    [SerializeField]
    private GameObject newPasswordPanel;
    [SerializeField]
    private Button okBtn;
    [SerializeField]
    private Button cancelBtn;
    [SerializeField]
    private Image okBtnImage;
    [SerializeField]
    private Image cancelBtnImage;
    [SerializeField]
    private Text okBtnText;
    [SerializeField]
    private Text cancelBtnText;
    [SerializeField]
    private Color activeBtnColor;
    [SerializeField]
    private Color inactiveBtnColor;

    /// <summary>
    /// Decides what OK does and which fields SetLocked touches; it is set only by
    /// ShowEmailValidatePanel and ShowNewPasswordPanel.
    /// </summary>
    private ForgotPasswordStates currentState;

    /// <summary>
    /// Title and content text are ignored; this popup shows only its own fields.
    /// </summary>
    public override void SetTitle(string titleStr){}

    public override void SetContentText(string contentStr){}

    public override void AfterShow()
    {
        ShowEmailValidatePanel();
    }

    // OKボタンが押された時の処理
    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        // Any other state value does nothing, though the click sound still plays.
        switch (currentState)
        {
            case ForgotPasswordStates.EmailValidation:
                ValidateEmail();
                break;
            case ForgotPasswordStates.PasswordRecoveryConfirmation:
                ConfirmPasswordRecovery();
                break;
        }
    }

    // Cnacelボタンが押された時の処理
    public void OnCancelBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(false);
        }
    }

    // Email入力パネル表示
    private void ShowEmailValidatePanel()
    {
        // The state is set before SetLocked, because SetLocked picks which fields to unlock from
        // the current state.
        currentState = ForgotPasswordStates.EmailValidation;
        HideNewPasswordPanel();
        emailInputField.ClearField();
        SetLocked(false);
    }

    // パスワード入力パネル表示
    private void ShowNewPasswordPanel()
    {
        // The email field is not cleared here, because the confirm request still sends
        // emailInputField.Text.
        currentState = ForgotPasswordStates.PasswordRecoveryConfirmation;
        newPasswordPanel.SetActive(true);
        passwordConfirmation.ClearField();
        newPassword.ClearField();
        codeConfirmation.ClearField();
        SetLocked(false);
    }

    // パスワード入力パネル非表示
    private void HideNewPasswordPanel()
    {
        newPasswordPanel.SetActive(false);
    }

    // 各InputFieldとボタンをロック
    private void SetLocked(bool state)
    {
        var active = !state;
        var color = (active == false) ? inactiveBtnColor : activeBtnColor;
        // In the second step the email field stays disabled whatever the lock state.
        // codeConfirmation is not changed by this method in either step.
        switch (currentState)
        {
            case ForgotPasswordStates.EmailValidation:
                emailInputField.Interactable = active;
                break;
            case ForgotPasswordStates.PasswordRecoveryConfirmation:
                emailInputField.Interactable = false;
                newPassword.Interactable = active;
                passwordConfirmation.Interactable = active;
                break;
        }
        // The buttons and their colours follow the lock in both states.
        okBtn.interactable = active;
        cancelBtn.interactable = active;
        okBtnImage.color = color;
        okBtnText.color = color;
        cancelBtnImage.color = color;
        cancelBtnText.color = color;
    }

    // Emailアドレスの正誤確認
    private void ValidateEmail()
    {
        // Validation errors show a popup but do not lock anything, so the user can correct the
        // address and press OK again.
        if (emailInputField.IsEmpty)
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, 
                LocalizationManager.GetLocalizedString("server.errorcodes.emptymail"), 
                null, 
                layer: ScreensManager.EPopupLayer.UI);
            return;
        }

        if (!emailInputField.IsValidEmail())
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, 
                LocalizationManager.GetLocalizedString("server.errorcodes.notanmail"), 
                null, 
                layer: ScreensManager.EPopupLayer.UI);
            return;
        }

        SetLocked(true);
        // The callback decides whether to advance, and the buttons stay locked until it runs.
        GameSparksManager.Instance.PwdRecovery_SendMail(emailInputField.Text, OnPasswordRecoveryCallback);
    }

    // 新しいパスワードの正誤確認
    private void ConfirmPasswordRecovery()
    {
        bool result = true;
        var sb = new StringBuilder();
        // Checks stop at the first failure, in this order: empty, shorter than
        // Constants.UI_MIN_PASSWORD_LENGTH, invalid, confirmation mismatch, empty code. An empty
        // code is therefore reported only once the password checks pass.
        if (newPassword.IsEmpty)
        {
            newPassword.ShowWrongIco();
            sb.AppendLine(LocalizationManager.GetLocalizedString("server.errorcodes.empty_pwd"));
            result = false;
        }
        else if (newPassword.Text.Length < Constants.UI_MIN_PASSWORD_LENGTH)
        {
            newPassword.ShowWrongIco();
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.pwdTooShort"));
            result = false;
        }
        else if (!newPassword.IsValidPassword())
        {
            newPassword.ShowWrongIco();
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.notapwd"));
            result = false;
        }
        else if (!newPassword.Text.Equals(passwordConfirmation.Text))
        {
            passwordConfirmation.ShowWrongIco();
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.pwdNotMatch"));
            result = false;
        }
        else if (codeConfirmation.IsEmpty)
        {
            codeConfirmation.ShowWrongIco();
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.emptycode"));
            result = false;
        }

        if (!result)
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, sb.ToString(), 
                null, 
                layer: ScreensManager.EPopupLayer.UI);
            return;
        }

        SetLocked(true);
        // The new password is passed through the field's MD5Hash property rather than its Text,
        // together with the email from the first step and the typed code.
        GameSparksManager.Instance.PwdRecovery_SetNewPwd(emailInputField.Text, codeConfirmation.Text, newPassword.MD5Hash, OnRecoveryConfirmationCallback);
    }

    // メール送信のコールバック
    private void OnPasswordRecoveryCallback(bool result, string errorMessage)
    {
        if (result)
        {
            // ShowNewPasswordPanel switches the state and then unlocks, so no SetLocked(false) is
            // needed here.
            ShowNewPasswordPanel();
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, 
                null, 
                layer: ScreensManager.EPopupLayer.UI);
            // Stays in the email step so the address can be edited and sent again.
            SetLocked(false);
        }
    }

    // パスワード確認のコールバック
    private void OnRecoveryConfirmationCallback(bool result, string errorMessage)
    {
        if (result)
        {
            Hide();
            if (onClosePopupAction != null)
            {
                onClosePopupAction(true);
            }
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, 
                null, 
                layer: ScreensManager.EPopupLayer.UI);
            // Stays in the code step, and the typed code and passwords are kept for another
            // attempt.
            SetLocked(false);
        }
    }
}
