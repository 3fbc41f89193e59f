/*
 * Changes the player's password after checks made on the client. OK locks both buttons, then
 * compares the MD5 hash of the typed old password with the hash kept in PlayerPrefs under
 * "StoredPwd". A chain of checks follows that stops at the first failure, shows its message and
 * unlocks. If every check passes, the old and new hashes go to the server; the callback unlocks
 * and either stores the new hash and closes with true, or shows the server's error. AfterShow
 * clears all three fields each time the popup opens.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// パスワード変更処理を行うポップアップ
public class ChangePasswordPopup : IngamePopup
{
    [SerializeField]
    protected RGInputField OldPasswordField;
    [SerializeField]
    protected RGInputField NewPasswordField;
    [SerializeField]
    protected RGInputField ConfirmPasswordField;
    [SerializeField]
    protected Button okBtn;
    [SerializeField]
    protected Button cancelBtn;


    [SerializeField]
    protected Image okBtnImage;
    [SerializeField]
    protected Image cancelBtnImage;

    [SerializeField]
    protected Text okBtnText;
    [SerializeField]
    protected Text cancelBtnText;
    [SerializeField]
    protected Color activeBtnColor;
    [SerializeField]
    protected Color inactiveBtnColor;

    /// <summary>
    /// Ignores the title; this popup shows only its own fields and buttons.
    /// </summary>
    public override void SetTitle(string titleStr)
    {
        
    }

    public override void SetContentText(string contentStr)
    {
        
    }

    // OKボタンが押された時
    public void OnOkBtnClick()
    {
        bool result = true;
        var sb = new System.Text.StringBuilder();

        // Locks before validation, and every failing branch below unlocks before returning, so the
        // buttons stay disabled only while the server request is pending.
        SetLocked(true);

        // PlayerPrefs returns an empty string when no hash has been stored under this key.
        var oldpwdstored = PlayerPrefs.GetString("StoredPwd");
        var oldpwd = Encryption.GetMD5Hash(OldPasswordField.Text);
        var newpwd = Encryption.GetMD5Hash(NewPasswordField.Text);

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
        // Only one message is ever collected, because the else-if chain stops at the first failed
        // check. The order is: wrong old password, empty old, empty new, too short, invalid,
        // confirmation mismatch, new equal to old.
        if (!OldPasswordField.IsEmpty && !oldpwd.Equals(oldpwdstored))
        {
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.oldpwdNotMatch"));
            OldPasswordField.ShowWrongIco();
            result = false;
        }
        else if (OldPasswordField.IsEmpty)
        {
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.empty_oldpwd"));
            OldPasswordField.ShowWrongIco();
            result = false;
        }
        else if (NewPasswordField.IsEmpty)
        {
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.empty_newpwd"));
            NewPasswordField.ShowWrongIco();
            result = false;
        }
        else if (NewPasswordField.Text.Length < Constants.UI_MIN_PASSWORD_LENGTH)
        {
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.pwdTooShort"));
            NewPasswordField.ShowWrongIco();
            result = false;
        }
        else if (!NewPasswordField.IsValidPassword())
        {
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.notapwd"));
            NewPasswordField.ShowWrongIco();
            result = false;
        }
        else if (ConfirmPasswordField.Text != NewPasswordField.Text)
        {
            sb.Append(LocalizationManager.GetLocalizedString("client.errorcodes.pwdNotMatch"));
            ConfirmPasswordField.ShowWrongIco();
            NewPasswordField.ShowWrongIco();
            result = false;
        }
        else if (oldpwdstored.Equals(newpwd))
        {
            // Compares the stored hash with the new one, so choosing the current password again is
            // rejected.
            sb.AppendLine(LocalizationManager.GetLocalizedString("client.errorcodes.newpwdasoldpwd"));
            NewPasswordField.ShowWrongIco();
            result = false;
        }

        if (!result)
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, sb.ToString(), null, layer : ScreensManager.EPopupLayer.UI);
            SetLocked(false);
            return;
        }
        // Only the hashes of the old and new passwords are passed; the other credential arguments
        // are null.
        GameSparksManager.Instance.ChangePlayerCreds(oldpwd, null, null, newpwd, null, ChangePlayerCredsCallback);
    }

    // Cancelボタンが押された時
    public void OnCancelBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
        Hide();
        if (onClosePopupAction != null)
        {
            onClosePopupAction(false);
        }
    }

    // パスワード変更のコールバック
    private void ChangePlayerCredsCallback(bool value, string errorMessage)
    {
        SetLocked(false);
        if (value)
        {
            // Keeps the locally stored hash in step with the server, so the next change compares
            // against the new password.
            PlayerPrefs.SetString("StoredPwd", Encryption.GetMD5Hash(NewPasswordField.Text));
            Hide();
            if (onClosePopupAction != null)
            {
                onClosePopupAction(true);
            }
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, errorMessage, null, layer : ScreensManager.EPopupLayer.UI);
        }
    }

    // 各InputFieldとボタンをロック
    private void SetLocked(bool value)
    {
        // true locks. active is its inverse and drives both the buttons' interactability and the
        // choice between the two colours.
        bool active = !value;
        okBtn.interactable = active;
        cancelBtn.interactable = active;
        var color = (active == false) ? inactiveBtnColor : activeBtnColor;
        okBtnImage.color = color;
        okBtnText.color = color;
        cancelBtnImage.color = color;
        cancelBtnText.color = color;
    }

    public override void AfterShow()
    {
        base.AfterShow();
        OldPasswordField.ClearField();
        NewPasswordField.ClearField();
        ConfirmPasswordField.ClearField();
    }
}
