/*
 * Builds the sign-in prefabs: the Login, registration, main menu and account screens, plus the
 * message, toast and password popups. Each one goes through Screen or Popup, which adds it to the
 * screens asset that Screens() creates before it calls SignInScreens. Each setup lambda moves
 * children the prefab already holds with Under and Label, and adds new ones with Child and
 * ScreenButton. It then hooks clicks to methods on the screen's own component with Wire. Sounds
 * builds the audio asset that InitScene gives to SoundManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Start and sign-in: the Login and registration screens, the main menu and account screens, the message and password popups.
    public static partial class Scenes
    {
        static partial void SignInScreens()
        {
            Screen<Login>(EScreenType.LoginScreen, l =>
            {
                // Under moves only direct children of the root, so it runs while loginBtnText and
                // the other texts are still there for Label, which also finds its text directly
                // under the root but finds the button at any depth.
                Under(l, "rootLogin", "usrField", "pwdField", "loginButton", "registerButton", "anonymousRegisterButton", "fbButton", "forgotPwdButton");
                Under(l, "rootFastLogin", "usernameFastLoginField", "fastLoginButton");
                Label(l, "loginButton", "loginBtnText", "Log in");
                Label(l, "registerButton", "registerBtnText", "Register");
                Label(l, "anonymousRegisterButton", "anonymousBtnText", "Play as guest");
                Label(l, "fbButton", "fbBtnText", "Facebook");
                Label(l, "fastLoginButton", "fastLoginBtnText", "OK");
                // This button gets a new label child rather than having an existing text moved
                // into it.
                Child<Text>(l, "forgotPwdButton", "label").text = "Forgot password?";
                Wire(l, "anonymousRegisterButton", "OnQuickRegistrationBtnClick");
                Wire(l, "forgotPwdButton", "OnForgotPasswordBtnClick");
                Wire(l, "fastLoginButton", "OnOkFastLoginBtnClick");
                // Because the parent is not null, the back button is a new child inside
                // rootFastLogin, and clicking it calls OnBackFastLoginBtnClick on the Login
                // component.
                ScreenButton(l, "rootFastLogin", "backButton", "Back", "OnBackFastLoginBtnClick");
            });
            Screen<UIRegistration>(EScreenType.RegistrationScreen, r =>
            {
                Under(r, "emailProvidePanel", "EMail");
                Under(r, "codeConfirmationPanel", "emailFilledCodeConfirmation", "codeConfirmation");
                Under(r, "credentialsSetPanel", "emailFilledCredentialsSet", "UserName", "Password", "PasswordConfirm");
                // Only the email panel stays active. Find still reaches the two hidden panels
                // later, because it also searches inactive children.
                Find(r, "codeConfirmationPanel").gameObject.SetActive(false);
                Find(r, "credentialsSetPanel").gameObject.SetActive(false);
                Label(r, "RegistrationBtn", "RegistrationBtnText", "Next");
                Wire(r, "RegistrationBtn", "Registration");
                Child<Text>(r, "fbButton", "label").text = "Facebook";
                // A null parent puts the back button straight under the screen's root.
                ScreenButton(r, null, "backButton", "Back", "GoBack");
            });
            Screen<MainMenuScreen>(EScreenType.MainMenuScreen, m =>
            {
                ScreenButton(m, null, "playButton", "Play", "OnPlayBtnClick");
                ScreenButton(m, null, "profileButton", "Profile", "OnProfilePanelBtnClick");
                ScreenButton(m, null, "trainingButton", "Training", "OnTrainingBtnClick");
                ScreenButton(m, null, "optionsButton", "Options", "OnOptionsBtnClick");
                ScreenButton(m, null, "tutorialButton", "Tutorial", "OnTutorialBtnClick");
                // These buttons are new children of existing holder objects, so each holder name
                // must match the prefab exactly as written, or Find throws.
                ScreenButton(m, "registerBtnRoot", "registerButton", "Register", "OnRegisterBtnClick");
                ScreenButton(m, "accoountBtnRoot", "accountButton", "Account", "OnAccountBtnClick");
                ScreenButton(m, "logoutBtnRoot", "logoutButton", "Log out", "OnLogoutBtnClick");
                // The arguments come in name, key pairs. These buttons have no Text of their own,
                // so each key goes to the label child that ScreenButton made, which is why this
                // call comes after the buttons exist.
                Localized(m, "playButton", "screen.mainmenu.button.play", "profileButton", "screen.mainmenu.button.profile",
                    "trainingButton", "screen.mainmenu.button.training", "optionsButton", "screen.mainmenu.button.options",
                    "tutorialButton", "screen.mainmenu.button.tutorial", "registerButton", "screen.mainmenu.button.register",
                    "accountButton", "screen.mainmenu.button.account", "logoutButton", "screen.mainmenu.button.logout");
            });
            Screen<AccountScreen>(EScreenType.AccountScreen, a =>
            {
                // The title text sits on the screen's root object itself, not on a child.
                a.gameObject.AddComponent<Text>().text = "Account";
                ScreenButton(a, "changePasswordBtn", "changePasswordButton", "Change password", "OnChangePasswordBtnClick");
                ScreenButton(a, null, "logoutButton", "Log out", "OnLogOutBtnClick");
                ScreenButton(a, null, "backButton", "Back", "GoBack");
            });
            Popup<OneButtonPopup>(EPopupType.OneButtonPopup, p =>
            {
                // The label child is created with no text.
                Child<Text>(p, "button", "label");
                // Moving the button to the end of its siblings makes Unity's UI draw it over
                // anything that comes before it.
                Find(p, "button").SetAsLastSibling();
                Wire(p, "button", "OnBtnClick");
            });
            Popup<TwoButtonsPopup>(EPopupType.TwoButtonsPopup, p =>
            {
                Child<Text>(p, "firstBtn", "label");
                Child<Text>(p, "secondBtn", "label");
                // Calling first then second leaves secondBtn as the very last child, with firstBtn
                // just before it.
                Find(p, "firstBtn").SetAsLastSibling();
                Find(p, "secondBtn").SetAsLastSibling();
                Wire(p, "firstBtn", "OnFirstBtnClick");
                Wire(p, "secondBtn", "OnSecondBtnClick");
            });
            Popup<ThreeButtonsPopup>(EPopupType.ThreeButtonsPopup, p =>
            {
                // For n = "second", this moves secondBtnImageToDisable into secondBtn, then moves
                // secondBtnTextToDisable into it with empty text, then sends secondBtn to the end.
                // The loop leaves the buttons ordered first, second, third at the bottom of their
                // parent.
                foreach (string n in new[] { "first", "second", "third" })
                {
                    Find(p, n + "BtnImageToDisable").SetParent(Find(p, n + "Btn"), false);
                    Label(p, n + "Btn", n + "BtnTextToDisable", "");
                    Find(p, n + "Btn").SetAsLastSibling();
                }
                Wire(p, "firstBtn", "OnFirstBtnClick");
                Wire(p, "secondBtn", "OnSecondBtnClick");
                Wire(p, "thirdBtn", "OnThirdBtnClick");
            });
            // The toast prefab needs no rearranging, so it gets no setup.
            Popup<ToastPopup>(EPopupType.ToastPopup);
            // Settings() returns the cached asset that InitScene already gave TalnotorManager.
            // Screens() runs later, while ScreensManager is built, so these fields are written
            // into that same shared asset.
            Inspector.Set(Settings(), "maintenanceAlertPrefab", Engine.BuildPrefab<MaintenanceAlert>("MaintenanceAlert"));
            Inspector.Set(Settings(), "maintenanceAlertSeconds", 600);
            // Ties the end of the FadeOutToastAnim state to the method name OnFadeOutAnimEnd,
            // keyed by the state name.
            Animator.StateEndEvents["FadeOutToastAnim"] = "OnFadeOutAnimEnd";
            Popup<ChangePasswordPopup>(EPopupType.ChangePasswordPopup, p =>
            {
                Label(p, "okBtn", "okBtnText", "OK");
                Label(p, "cancelBtn", "cancelBtnText", "Cancel");
                Wire(p, "okBtn", "OnOkBtnClick");
                Wire(p, "cancelBtn", "OnCancelBtnClick");
            });
            Popup<ForgotPasswordPopup>(EPopupType.ForgotPasswordPopup, p =>
            {
                // The three fields must still be direct children of the root when they move into
                // newPasswordPanel.
                Under(p, "newPasswordPanel", "codeConfirmation", "newPassword", "passwordConfirmation");
                Label(p, "okBtn", "okBtnText", "OK");
                Label(p, "cancelBtn", "cancelBtnText", "Cancel");
                Wire(p, "okBtn", "OnOkBtnClick");
                Wire(p, "cancelBtn", "OnCancelBtnClick");
            });
        }

        // The sounds asset: a blank clip for each UI and map sound.
        static AudioSettings Sounds()
        {
            var sounds = ScriptableObject.CreateInstance<AudioSettings>();
            // The clip lists are fields reached by name through Inspector, and clips are added to
            // the list that Inspector.Get returns.
            var ui = (List<AudioSettings.UiClip>)Inspector.Get(sounds, "uiClips");
            // Each enum value gets one clip named after it: 4410 samples at 44100 Hz on one
            // channel is 0.1 seconds, and no sample data is written.
            foreach (AudioSettings.EAudioUIType t in System.Enum.GetValues(typeof(AudioSettings.EAudioUIType)))
                ui.Add(new AudioSettings.UiClip { type = t, clip = AudioClip.Create(t.ToString(), 4410, 1, 44100, false) });
            var map = (List<AudioSettings.MapClip>)Inspector.Get(sounds, "mapClips");
            foreach (AudioSettings.EAudioMapType t in System.Enum.GetValues(typeof(AudioSettings.EAudioMapType)))
                map.Add(new AudioSettings.MapClip { type = t, clip = AudioClip.Create(t.ToString(), 4410, 1, 44100, false) });
            return sounds;
        }

        // A button that only the inspector held, with its label and its wired handler, under parent (or the root).
    }
}
