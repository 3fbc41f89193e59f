/*
 * Account screen handlers: logout and password change each open a popup and act only when it
 * returns true, either logging out through GameSparksManager or showing a localized success
 * message.
 */
using UnityEngine;
using Talnotor.DataTemplates;

public class AccountScreen : IngameScreen
{
    [SerializeField]
    private GameObject changePasswordBtn;

    public void OnLogOutBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        ScreensManager.ShowTwoButtonsPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.account.logout.message"), OnConfirmLogOut,
            ScreensManager.EPopupLayer.UI, "screen.all.button.ok", "screen.all.button.cancel");
    }

    public void OnChangePasswordBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        ScreensManager.ShowChangePasswordPopup(OnConfirmChangePassword);
    }

    private void OnConfirmChangePassword(bool value)
    {
        if (value)
            ScreensManager.ShowOneButtonPopup(LocalizationManager.GetLocalizedString("screen.settings.changepwd.title"), LocalizationManager.GetLocalizedString("screen.settings.changepwd.message"));
    }

    private void OnConfirmLogOut(bool value)
    {
        if (value)
            GameSparksManager.Instance.DoLogout();
    }

    /// <summary>
    /// Runs on every show, so the button tracks the current Facebook login state and stays hidden
    /// while logged in through Facebook.
    /// </summary>
    public override void AfterShow()
    {
        changePasswordBtn.SetActive(!FacebookManager.Instance.IsLoggedIn);
    }
}
