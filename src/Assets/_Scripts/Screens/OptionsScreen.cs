/*
 * Settings screen that reads sound, music, push notification and navigator settings from GameData
 * into sliders on show, and writes slider changes back. The notification and navigator sliders act
 * as on/off switches. Changing the home base asks for confirmation in a popup whose text and
 * follow-up depend on whether free moves are left. The paid path checks novas only after a balance
 * update. Language toggles switch the locale to the name of the active toggle.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using MapzenGo.Models.Plugins;

public class OptionsScreen : IngameScreen
{
    [SerializeField]
    private Slider sfx;
    [SerializeField]
    private Slider music;
    [SerializeField]
    private Slider notification;
    [SerializeField]
    private Slider navigator;
    [SerializeField]
    private List<Toggle> langs;
    [SerializeField]
    private ToggleGroup langToggleGroup;

    /// <summary>
    /// Registers one listener per language toggle, so every toggle change reaches OnLangToggled.
    /// </summary>
    private void Start()
    {
        langs.ForEach(x =>
            {
                x.onValueChanged.AddListener(OnLangToggled);
            });
    }

    public override void AfterShow()
    {
        // Assigning a different slider value fires that slider's onValueChanged, so any handler
        // bound to these sliders also runs here.
        notification.value = GameData.Instance.PushEnabled ? 1 : 0;
        navigator.value = GameData.Instance.EnabledNavigator ? 1 : 0;
        sfx.value = GameData.Instance.Sfx;
        music.value = GameData.Instance.Music;
    }

    public void OnSFXVolumeChange(float value)
    {
        Debug.Log("SFX: " + value);
        GameData.Instance.Sfx = value;
    }

    public void OnMusicVolumeChange(float value)
    {
        Debug.Log("Music: " + value);
        GameData.Instance.Music = value;
    }

    public void OnNotificationChange(float value)
    {
        Debug.Log("Notifications: " + value);

        // Ceiling rounds any fraction up: 0 gives off, while 0.3 and 1 give on.
        bool state = Mathf.CeilToInt(value) == 1;
        GameData.Instance.PushEnabled = state;

        // The toggle is sent in both states; registration follows only when turning on.
        GameSparksManager.Instance.PushToggle(state, null);
        if (state)
        {
            GameSparksManager.Instance.PushRegistration();
        }
    }
    
    public void OnNavigatorChaged(float value)
    {
        Debug.Log("Notifications: " + value);
		
		GameData.Instance.EnabledNavigator = Mathf.CeilToInt(value) == 1;
    }

    public void OnBatterySavingOptionsBtnClick()
    {
    }

    public void OnChangeHomeBaseLocationBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);

        // Null base data leads to an error popup and a warning instead of a prompt.
        var baseData = HomeBasePlugin.Instance.GetHomeBaseData(EBaseType.Personal);

        if (baseData != null)
        {
            // Any free move left takes the free path, and the message shows the number of moves.
            // Otherwise the message shows MoveCost, and confirming goes through the paid check.
            if (baseData.MovesLeft > 0)
            {
                string popupMessage = string.Format(
                    LocalizationManager.GetLocalizedString("screen.settings.homebase.popup.freeattempts.message"),
                    baseData.MovesLeft);

                ScreensManager.ShowTwoButtonsPopup(
                    LocalizationManager.GetLocalizedString("screen.settings.homebase.popup.title"),
                    popupMessage,
                    OnConfirmChangeBase,
                    ScreensManager.EPopupLayer.UI,
                    "screen.all.button.ok", "screen.all.button.cancel");
            }
            else
            {
                string popupMessage = string.Format(
                    LocalizationManager.GetLocalizedString("screen.settings.homebase.popup.nofreeattempts.message"),
                    baseData.MoveCost);

                ScreensManager.ShowTwoButtonsPopup(
                    LocalizationManager.GetLocalizedString("screen.settings.homebase.popup.title"),
                    popupMessage,
                    OnConfirmChangeBaseForNovas,
                    ScreensManager.EPopupLayer.UI,
                    "screen.all.button.ok", "screen.all.button.cancel");
            }
        }
        else
        {
            ScreensManager.ShowOneButtonPopup(
               string.Empty,
               LocalizationManager.GetLocalizedString("client.errorcodes.unblChngBase"),
               null,
               ScreensManager.EPopupLayer.UI,
               "screen.all.button.ok");

            Debug.LogWarning("HomeBaseData from MapzenGo is null");
        }
    }


    private void OnConfirmChangeBase(bool value)
    {
        // Only a true result from the popup moves the home location.
        if (value == true)
        {
            MapObjectManager.Instance.SetHomeLocation();
            
        }
    }

    private void OnConfirmChangeBaseForNovas(bool value)
    {
        if (value == true)
        {
            // The check runs inside the callback given to Balance.Update and reads the base data
            // again there. Holding exactly MoveCost novas is enough, since the test is >=.
            GameData.MyProfile.Balance.Update(() =>
            {
                var baseData = HomeBasePlugin.Instance.GetHomeBaseData(EBaseType.Personal);

                if (GameData.MyProfile.Balance.Novas >= baseData.MoveCost)
                {
                    MapObjectManager.Instance.SetHomeLocation();
                }
                else
                {
                    // Here the first button reads Shop, and a true result opens the market shop.
                    ScreensManager.ShowTwoButtonsPopup(
                        "Home Base Location",
                        "You have not enough resources to change base location. Try again later or acquire more resources in the shop.",
                        OnNotEnoughResourceForChangeBase,
                        ScreensManager.EPopupLayer.UI,
                        "Shop", "Ok");
                }
            });
        }
    }

    private void OnNotEnoughResourceForChangeBase(bool value)
    {
        if (value == true)
        {
            ScreensManager.ShowScreen(EScreenType.MarketShopScreen, true);
        }
    }

    public void OnCreditsBtnClick()
    {
        ScreensManager.ShowScreen(EScreenType.CreditsScreen, true);
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
    }

    public void OnResetProgressBtnClick()
    {
        SoundManager.Instance.PlayUiAudio(AudioSettings.EAudioUIType.Click);
        ScreensManager.ShowTwoButtonsPopup("Reset Progress", "Are you sure you want to reset your pregress?",
            OnConfirmResetProgress,
            ScreensManager.EPopupLayer.UI,
            "screen.all.button.ok", "screen.all.button.cancel");
    }

    /// <summary>
    /// The popup result is only logged.
    /// </summary>
    private void OnConfirmResetProgress(bool value)
    {
        Debug.Log("Reset progress " + value);
    }

    /// <summary>
    /// Also called for toggles turning off; those calls are ignored.
    /// </summary>
    private void OnLangToggled(bool state)
    {
        if (state)
        {
            // ToList gives a List so that ForEach can be used. Each active toggle's GameObject
            // name is taken as the locale code, and the locale changes only when that name differs
            // from the current one.
            List<Toggle> activeToggles = langToggleGroup.ActiveToggles().ToList();

            activeToggles.ForEach(x =>
            {
                if (LocalizationManager.Instance.SelectedLanguage != x.name)
                {
                    LocalizationManager.Instance.ChangeLocale(x.name);
                }
            });
        }
    }
}
