/*
 * Runs a two-step choice: first a robot specialization on one panel, then a hero specialization on
 * a second, and both are sent in one SetPlayerSpeciality request. The pick handlers only record
 * each choice, while the Next and OK buttons check that a choice was made before moving on. On
 * success this screen is removed, the screen stack is emptied and the profile screen opens; on
 * failure an error popup shows and the player can retry.
 */
using Talnotor.DataTemplates;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSpecializationScreen : IngameScreen
{
    [SerializeField]
    private GameObject robotSpecialization;

    [SerializeField]
    private GameObject heroSpecialization;

    [SerializeField]
    private Text robotSpecDescription;

    [SerializeField]
    private Button okBtn;

    private ERobotSpecializationType selectedRobotSpecialization;

    private EPlayerSpecializationType selectedHeroSpecialization;

    /// <summary>
    /// Every showing starts over on the robot panel, with no choices recorded and an empty
    /// description.
    /// </summary>
    public override void AfterShow()
    {
        this.ShowRobotSpecializationPanel();
        this.SetDescription(string.Empty);
        this.okBtn.interactable = true;
        this.selectedHeroSpecialization = EPlayerSpecializationType.Unknown;
        this.selectedRobotSpecialization = ERobotSpecializationType.Unknown;
    }

    public void OnNextBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
        // Unknown means nothing has been picked yet, so the hero panel stays hidden.
        if (this.selectedRobotSpecialization == ERobotSpecializationType.Unknown)
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.choosespecialization.robotspecialization.popup.warning.message"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
        else
        {
            this.ShowHeroSpecializationPanel();
        }
    }

    public void OnOkBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click, 1f, 1f, false);
        if (this.selectedHeroSpecialization == EPlayerSpecializationType.Unknown)
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.choosespecialization.auxiliaryspeciality.popup.warning.message"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
        else
        {
            GameSparksManager.Instance.SetPlayerSpeciality(this.selectedRobotSpecialization, this.selectedHeroSpecialization, new Action<Talnotor.Responses.SimpleResponse>(this.OnSetSpecialityCallback));
            // Stays disabled until OnSetSpecialityCallback runs, so repeated taps cannot send the
            // request twice.
            this.okBtn.interactable = false;
        }
    }

    /// <summary>
    /// The signature matches the string and ERobotSpecializationType arguments raised by
    /// RobotSpecializationItem, which passes the localized description.
    /// </summary>
    public void OnRobotSpecializationSelected(string description, ERobotSpecializationType selectedSpecialization)
    {
        this.SetDescription(description);
        this.selectedRobotSpecialization = selectedSpecialization;
        Debug.Log("Robot specialization selected: " + selectedSpecialization);
    }

    public void OnHeroSpecializationSelected(EPlayerSpecializationType selectedSpecialization)
    {
        this.selectedHeroSpecialization = selectedSpecialization;
        Debug.Log("Hero specialization selected: " + selectedSpecialization);
    }

    private void ShowHeroSpecializationPanel()
    {
        this.HideRobotSpecializationPanel();
        this.heroSpecialization.SetActive(true);
    }

    private void ShowRobotSpecializationPanel()
    {
        this.HideHeroSpecializationPanel();
        this.robotSpecialization.SetActive(true);
    }

    private void HideRobotSpecializationPanel()
    {
        this.robotSpecialization.SetActive(false);
    }

    private void HideHeroSpecializationPanel()
    {
        this.heroSpecialization.SetActive(false);
    }

    private void SetDescription(string text)
    {
        this.robotSpecDescription.text = text;
    }

    private void OnSetSpecialityCallback(Talnotor.Responses.SimpleResponse response)
    {
        if (response.Suceeded)
        {
            this.Hide();
            ScreensManager.RemoveScreen(EScreenType.ChooseSpecializationScreen, true);
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("screen.choosespecialization.message.successfullyset"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
            // The screen stack is emptied before ProfileScreen opens, and the first-time flag is
            // cleared only after a successful save.
            ScreensManager.EmptyStack();
            ScreensManager.ShowScreen(EScreenType.ProfileScreen, true);
            GameData.Instance.IsFirstTime = false;
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(string.Empty, LocalizationManager.GetLocalizedString("client.errorcodes.error.general"), null, ScreensManager.EPopupLayer.UI, "screen.all.button.ok");
        }
        // Re-enabled after both success and failure, so the player can try again.
        this.okBtn.interactable = true;
    }
}
