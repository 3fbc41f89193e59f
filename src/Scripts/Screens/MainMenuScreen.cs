/*
 * Main menu: it shows the register and logout buttons or the account button depending on guest
 * state, and opens the chosen screens with a click sound. When shown, it sends a profile whose
 * specialization is still Unknown to the avatar choice if Facebook is not logged in, or else to
 * the specialization choice.
 */
using System.Collections;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using UnityEngine;

public class MainMenuScreen : IngameScreen
{
    [SerializeField]
    private GameObject registerBtnRoot;
    [SerializeField]
    private GameObject accoountBtnRoot;
    [SerializeField]
    private GameObject logoutBtnRoot;    

    public override void AfterShow()
    {
        // The buttons are set up before any redirect, so the menu is correct when the user returns
        // to it.
        PrepareMenu();

        // check unitialized profile
        if (GameData.MyProfile != null && GameData.MyProfile.RobotSpecialization == ERobotSpecializationType.Unknown)
        {
            // Without a Facebook login the user picks an avatar; with one, the specialization
            // screen is opened instead.
            if (FacebookManager.Instance.IsLoggedIn == false)
            {
                ScreensManager.ShowScreen(EScreenType.ChooseAvatarScreen, true);
            }
            else
            {
                ScreensManager.ShowScreen(EScreenType.ChooseSpecializationScreen, true);
            }
        }
    }

    public void OnPlayBtnClick()
    {
        GoBackAll();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnProfilePanelBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ProfileScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnTutorialBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.ComingSoonScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnOptionsBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.OptionsScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnRegisterBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.RegistrationScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnAccountBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.AccountScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnLogoutBtnClick()
    {
        GameSparksManager.Instance.DoLogout();
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnTrainingBtnClick()
    {
        // The online duel type and sparring mode are stored on the shared GameData instance before
        // the team choice screen opens.
        GameData.Instance.selectedDuelType = GameData.EDuelType.Online;
        GameData.Instance.selectedDuelMode = ERTBattleMode.Sparring;
		ScreensManager.ShowScreen(EScreenType.ChoosingTeamScreen, true);

        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    /// <summary>
    /// Coroutine that waits the given seconds and then runs onDone; with a null callback it ends at
    /// once without waiting.
    /// </summary>
    private IEnumerator WaitAndExecute(float seconds, System.Action onDone)
    {
        if (onDone != null)
        {
            yield return new WaitForSeconds(seconds);
            onDone();
        }
    }

    private void PrepareMenu()
    {
        // Guests see register and logout; signed-in users see only the account button.
        registerBtnRoot.SetActive(GameData.Instance.IsGuest);
        logoutBtnRoot.SetActive(GameData.Instance.IsGuest);
        accoountBtnRoot.SetActive(!GameData.Instance.IsGuest);
    }
}
