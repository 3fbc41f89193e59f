/*
 * Drives the sign-in, registration, account and popup flows end to end through the text commands
 * of Run, one fresh game start per test. Run.Begin, and the helpers built on it, resets the game
 * and points the server at Data/. Server.Answer then replaces a single reply, so it must be called
 * before the command that sends that request. Assertions read the rendered screen text, the
 * requests in Server.Received and the stored PlayerPrefs. Helpers chain in a fixed order: Login
 * and WorldByEmail start the game and sign in by e-mail, Register starts a new registration, and
 * Sent reads back the last request with a key.
 */
using System.Linq;
using GameSparksHost;
using Talnotor.Play;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Talnotor.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// The value the tests expect in place of the typed password secret1, both in the
        /// Authentication request and in the StoredPwd pref.
        /// </summary>
        const string Secret1Md5 = "e5e86212b9af265ceaa0d65f329d0f32";

        /// <summary>
        /// Starts without a stored session, so the five-second wait is what brings up the login
        /// screen. Returns the screen text right after the click, before any later wait.
        /// </summary>
        static string Login(string user, string pwd)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("type usrField/inputField " + user);
            Run.Do("type pwdField/inputField " + pwd);
            return Run.Do("click loginButton");
        }

        /// <summary>
        /// Last throws if no request with the key was received, so a flow that never sends it fails
        /// here rather than at an assertion.
        /// </summary>
        static Received Sent(string key)
        {
            return Server.Received.Last(r => r.Key == key);
        }

        [Fact]
        public void StoredSessionResumesIntoTheWorldWithTheMainMenu()
        {
            // World starts with the stored session player-1 and waits eight seconds, which is
            // enough for the version check and the resume into the main menu.
            string world = Run.World();
            Assert.Contains("VERSION_CHECK", Server.Received.Select(r => r.Key));
            Assert.Contains("[playButton] Play", world);
            Assert.Contains("[accountButton] Account", world);
            Assert.DoesNotContain("loginButton", world);
        }

        [Fact]
        public void UnsupportedVersionShowsTheServersMessageAndQuits()
        {
            System.Action setup = Game.BeforeStart;
            // The reply is set inside BeforeStart because the version check goes out during
            // Game.Begin, before Run.Begin returns.
            Game.BeforeStart = () =>
            {
                setup();
                Server.Answer("VERSION_CHECK", "{\"scriptData\":{\"response\":{\"data\":{\"supported\":false,\"error\":{\"title\":{\"text\":\"Update\"},\"message\":{\"text\":\"Get the new version\"}}}}}}");
            };
            string popup = Run.Begin("player-1");
            // Restored right after start so later runs do not inherit the unsupported answer.
            Game.BeforeStart = setup;
            Assert.Contains("Get the new version", popup);
            // Quitting waits for the popup's button; showing the message alone does not request
            // it.
            Assert.False(Engine.QuitRequested);
            Run.Do("click button");
            Assert.True(Engine.QuitRequested);
            // The process ends here; a supported check lets the login listeners go, as a new start would.
            Server.Answer("VERSION_CHECK", "{\"scriptData\":{\"response\":{\"data\":{\"supported\":true}}}}");
            // Calling Authenticated directly, with the supported answer in place, lets the pending
            // login flow run on to its end.
            GameSparksManager.Instance.Authenticated();
            Run.Do("wait 1");
        }

        [Fact]
        public void EmailLoginOpensTheWorldAndStoresTheLogin()
        {
            Login("player@example.com", "secret1");
            // The three-second wait lets the authentication reply arrive and the world load.
            string world = Run.Do("wait 3");
            Assert.Equal(Secret1Md5, Sent("Authentication").Data.GetString("password"));
            Assert.Equal(Secret1Md5, PlayerPrefs.GetString("StoredPwd"));
            Assert.Contains("[playButton] Play", world);
        }

        /// <summary>
        /// Each row makes one mistake. The first three rows are caught in the form: a mail with no
        /// at sign, an empty password, and a password with a space. Only wrong1 reaches the server.
        /// </summary>
        [Theory]
        [InlineData("player", "secret1", "This is not a valid e-mail.")]
        [InlineData("player@example.com", "", "Please enter a password.")]
        [InlineData("player@example.com", "not valid", "This password is not valid.")]
        [InlineData("player@example.com", "wrong1", "Wrong e-mail or password.")]
        public void EmailLoginMistakesShowTheirPopup(string user, string pwd, string message)
        {
            string popup = Login(user, pwd);
            Assert.Contains(message, popup);
            // Every mistake popup has a single dismiss button, named button.
            Assert.Contains("[button]", popup);
        }

        [Fact]
        public void ServerErrorWithoutDetailsShowsTheServerErrorPopup()
        {
            Run.Begin();
            // Set after start but before the click, so only the login request gets the detail-less
            // error.
            Server.Answer("Authentication", "{\"error\":{\"error\":\"timeout\"}}");
            Run.Do("wait 5");
            Run.Do("type usrField/inputField player@example.com");
            Run.Do("type pwdField/inputField secret1");
            Assert.Contains("Server error. Please try again later.", Run.Do("click loginButton"));
            // Dismissing the error returns to the same login screen.
            Assert.Contains("[loginButton] Log in", Run.Do("click button"));
        }

        [Fact]
        public void GuestChoosesAFastNameAndEntersTheWorld()
        {
            Run.Begin();
            Run.Do("wait 5");
            Assert.Contains("[fastLoginButton] OK", Run.Do("click anonymousRegisterButton"));
            Run.Do("type usernameFastLoginField/inputField Rookie");
            Run.Do("click fastLoginButton");
            string world = Run.Do("wait 3");
            // The chosen name goes out twice: nested under data in PLAYER_CHANGE_CREDS, and at the
            // top level of DeviceAuthentication.
            Assert.Equal("Rookie", Sent("PLAYER_CHANGE_CREDS").Data.GetGSData("data").GetString("displayName"));
            Assert.Equal("Rookie", Sent("DeviceAuthentication").Data.GetString("displayName"));
            // A guest world offers Register and Log out, where an e-mail account shows Account.
            Assert.Contains("[registerButton] Register", world);
            Assert.Contains("[logoutButton] Log out", world);
        }

        /// <summary>
        /// The rows cover an empty name, a single letter, a leading digit, and the name Taken.
        /// </summary>
        [Theory]
        [InlineData("", "Please enter a name.")]
        [InlineData("R", "This name is too short.")]
        [InlineData("1abc", "This name is not valid.")]
        [InlineData("Taken", "This name is already taken.")]
        public void FastNameMistakesShowTheirPopup(string name, string message)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click anonymousRegisterButton");
            Run.Do("type usernameFastLoginField/inputField " + name);
            Run.Do("click fastLoginButton");
            Assert.Contains(message, Run.Do("wait 1"));
            // Holds for every row, the taken name included, so none of these refusals comes from a
            // PLAYER_CHANGE_CREDS reply.
            Assert.DoesNotContain("PLAYER_CHANGE_CREDS", Server.Received.Select(r => r.Key));
        }

        [Fact]
        public void FacebookLoginIsRefusedAndTheLoginScreenStays()
        {
            Run.Begin();
            Run.Do("wait 5");
            string screen = Run.Do("click fbButton");
            Assert.Contains("[loginButton] Log in", screen);
            Assert.DoesNotContain("Please wait...", screen);
            // Checked against Kind, the request type, rather than Key; no Facebook request of any
            // kind goes out.
            Assert.DoesNotContain("FacebookConnect", Server.Received.Select(r => r.Kind));
        }

        [Fact]
        public void ForgottenPasswordIsRecoveredInTwoSteps()
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click forgotPwdButton");
            Run.Do("type emailInputField/inputField player@example.com");
            // The first okBtn only sends the mail. The code field appearing marks the second step.
            Assert.Contains("codeConfirmation", Run.Do("click okBtn"));
            Run.Do("type codeConfirmation/inputField 1234");
            Run.Do("type newPassword/inputField secret2");
            Run.Do("type passwordConfirmation/inputField secret2");
            string done = Run.Do("click okBtn");
            // The second step is sent as an Authentication request whose scriptData.action.type is
            // newpwd.
            Assert.Equal("newpwd", Sent("Authentication").Data.GetGSData("scriptData").GetGSData("action").GetString("type"));
            Assert.Contains("Your password has been changed.", done);
            Assert.DoesNotContain("emailInputField", done);
        }

        /// <summary>
        /// A null pwd stops the row after the first step. Otherwise the second step runs with the
        /// code field left empty, so the short password and the missing code are both reported
        /// before any code is checked.
        /// </summary>
        [Theory]
        [InlineData("", null, "Please enter your e-mail.")]
        [InlineData("nobody@example.com", null, "Something went wrong. Please try again.")]
        [InlineData("player@example.com", "ab", "The password is too short.")]
        [InlineData("player@example.com", "secret2", "Please enter the code.")]
        public void PasswordRecoveryMistakesShowTheirPopup(string mail, string pwd, string message)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click forgotPwdButton");
            Run.Do("type emailInputField/inputField " + mail);
            string popup = Run.Do("click okBtn");
            if (pwd != null)
            {
                Run.Do("type newPassword/inputField " + pwd);
                Run.Do("type passwordConfirmation/inputField " + pwd);
                popup = Run.Do("click okBtn");
            }
            Assert.Contains(message, popup);
        }

        [Fact]
        public void PasswordRecoveryMailReplyWithAnUnknownCodeShowsAnError()
        {
            Run.Begin();
            Run.Do("wait 5");
            // Set before the first okBtn, so the mail step itself gets a code the game has no
            // message for.
            Server.Answer("Authentication", "{\"error\":{\"response\":{\"data\":\"mail_blocked\"}}}");
            Run.Do("click forgotPwdButton");
            Run.Do("type emailInputField/inputField player@example.com");
            Run.Do("click okBtn");
            string popup = Run.Do("wait 1");
            Assert.Contains("Something went wrong. Please try again.", popup);
            // After the error, the mail field is no longer shown disabled with the address in it.
            Assert.DoesNotContain("emailInputField/inputField: \"player@example.com\" (disabled)", popup);
        }

        [Fact]
        public void NewPasswordReplyWithAnUnknownCodeShowsAnError()
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click forgotPwdButton");
            Run.Do("type emailInputField/inputField player@example.com");
            Run.Do("click okBtn");
            // Set only after the first step succeeded, so just the new-password request gets the
            // unknown code.
            Server.Answer("Authentication", "{\"error\":{\"response\":{\"data\":\"code_expired\"}}}");
            Run.Do("type codeConfirmation/inputField 1234");
            Run.Do("type newPassword/inputField secret2");
            Run.Do("type passwordConfirmation/inputField secret2");
            Run.Do("click okBtn");
            Assert.Contains("Something went wrong. Please try again.", Run.Do("wait 1"));
        }

        /// <summary>
        /// The first RegistrationBtn sends the mail for validation, and the popup it raises is
        /// dismissed before the code is typed. Returns the screen after the code is submitted,
        /// where the name and password form should follow.
        /// </summary>
        static string Register(string mail, string code)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click registerButton");
            Run.Do("type EMail/inputField " + mail);
            Run.Do("click RegistrationBtn");
            Run.Do("click button");
            Run.Do("type codeConfirmation/inputField " + code);
            return Run.Do("click RegistrationBtn");
        }

        [Fact]
        public void EmailRegistrationValidatesVerifiesLinksAndOpensTheWorld()
        {
            Register("new@example.com", "1234");
            Run.Do("type UserName/inputField Ace");
            Run.Do("type Password/inputField secret1");
            Run.Do("type PasswordConfirm/inputField secret1");
            Run.Do("click RegistrationBtn");
            string world = Run.Do("wait 3");
            // PLAYER_ADD_MAIL is sent once per step, in this order: the mail, then the code, then
            // the account details.
            Assert.Equal(new[] { "validate", "verify", "link" }, Server.Received.Where(r => r.Key == "PLAYER_ADD_MAIL").Select(r => r.Data.GetGSData("data").GetString("step")));
            // Sent picks the last PLAYER_ADD_MAIL, the link step, which carries the password value
            // rather than the typed text.
            Assert.Equal(Secret1Md5, Sent("PLAYER_ADD_MAIL").Data.GetGSData("data").GetString("password"));
            Assert.Contains("[accountButton] Account", world);
        }

        [Fact]
        public void RegistrationMistakesShowTheirPopup()
        {
            Assert.Contains("Something went wrong. Please try again.", Register("new@example.com", "9999"));
            Assert.Contains("[button]", Register("known@example.com", "1234"));
            // Continues in the run started by the second Register call. Mismatched passwords are
            // reported on the next click.
            Run.Do("type UserName/inputField Ace");
            Run.Do("type Password/inputField secret1");
            Run.Do("type PasswordConfirm/inputField secret2");
            Assert.Contains("The passwords do not match.", Run.Do("click RegistrationBtn"));
        }

        static string WorldByEmail()
        {
            Login("player@example.com", "secret1");
            Run.Do("wait 3");
            // Returns the account screen, where changePasswordButton and logoutButton are clicked.
            return Run.Do("click accountButton");
        }

        [Fact]
        public void ChangePasswordSendsTheNewPasswordAndStoresIt()
        {
            WorldByEmail();
            Run.Do("click changePasswordButton");
            Run.Do("type OldPasswordField/inputField secret1");
            Run.Do("type NewPasswordField/inputField secret2");
            Run.Do("type ConfirmPasswordField/inputField secret2");
            string done = Run.Do("click okBtn");
            // curPwd carries the old password's value and password the new one's. The second
            // assertion shows StoredPwd now holds the new value.
            Assert.Equal(Secret1Md5, Sent("PLAYER_CHANGE_CREDS").Data.GetGSData("data").GetString("curPwd"));
            Assert.Equal(PlayerPrefs.GetString("StoredPwd"), Sent("PLAYER_CHANGE_CREDS").Data.GetGSData("data").GetString("password"));
            Assert.Contains("Change password", done);
        }

        [Theory]
        [InlineData("nope1", "secret2", "secret2", "The old password is wrong.")]
        [InlineData("secret1", "secret2", "secret3", "The passwords do not match.")]
        [InlineData("secret1", "secret1", "secret1", "The new password is the same as the old one.")]
        [InlineData("secret1", "secret2", "secret2", "Please enter a password.")]
        public void ChangePasswordMistakesShowTheirPopup(string old, string pwd, string confirm, string message)
        {
            WorldByEmail();
            // Every row gets a reply carrying empty_pwd. The first three rows never use it,
            // because their mistakes are caught before sending. The last row is valid input, so
            // its popup comes from that reply.
            Server.Answer("PLAYER_CHANGE_CREDS", "{\"scriptData\":{\"response\":{\"data\":\"empty_pwd\"}}}");
            Run.Do("click changePasswordButton");
            Run.Do("type OldPasswordField/inputField " + old);
            Run.Do("type NewPasswordField/inputField " + pwd);
            Run.Do("type ConfirmPasswordField/inputField " + confirm);
            Assert.Contains(message, Run.Do("click okBtn"));
            // A failed change, whether caught locally or refused by the server, leaves the stored
            // password as it was.
            Assert.Equal(Secret1Md5, PlayerPrefs.GetString("StoredPwd"));
        }

        [Fact]
        public void LogOutAsksThenReturnsToTheLoginScreen()
        {
            WorldByEmail();
            Assert.Contains("Do you want to log out?", Run.Do("click logoutButton"));
            // firstBtn confirms. The logout request goes out and the login screen comes back.
            string login = Run.Do("click firstBtn");
            Assert.Contains("PLAYER_LOGOUT", Server.Received.Select(r => r.Key));
            Assert.Contains("[loginButton] Log in", login);
        }

        [Fact]
        public void BackReturnsToTheScreenUnderTheTopOne()
        {
            Run.World();
            Run.Do("click accountButton");
            // Opening the menu over the account screen and then the account screen again stacks
            // menu, account, menu, account; one Back has to land on the second menu.
            Run.Do("open MainMenuScreen");
            Run.Do("click accountButton");
            string menu = Run.Do("click backButton");
            Assert.Contains("[playButton] Play", menu);
            Assert.DoesNotContain("changePasswordButton", menu);
        }

        [Fact]
        public void PopupsAnswerTheirButtonAndToastsFadeOut()
        {
            Run.World();
            // Starts at Unknown so the assertion below proves the callback ran with the clicked
            // button.
            IngamePopup.BtnClicked clicked = IngamePopup.BtnClicked.Unknown;
            ScreensManager.ShowThreeButtonsPopup("", "Pick one", null, b => clicked = b);
            Assert.Contains("Pick one", Run.Do("screen"));
            Assert.DoesNotContain("Pick one", Run.Do("click thirdBtn"));
            Assert.Equal(IngamePopup.BtnClicked.ThirdBtn, clicked);
            ScreensManager.ShowToast("Resource collected");
            // The toast is still shown after four seconds and gone two seconds later.
            Assert.Contains("Resource collected", Run.Do("wait 4"));
            Assert.DoesNotContain("Resource collected", Run.Do("wait 2"));
        }

        [Fact]
        public void LostNetworkShowsTheNoInternetPopupAndFailsRequestsUntilItIsBack()
        {
            Run.Begin();
            Run.Do("wait 5");
            // Turning the network off raises the popup at once, on the login screen.
            Assert.Contains("No internet connection. Please check your network and try again.", Run.Do("net off"));
            Run.Do("type usrField/inputField player@example.com");
            Run.Do("type pwdField/inputField secret1");
            Assert.Contains("Server error. Please try again later.", Run.Do("click loginButton"));
            // Login fails locally: no Authentication request reaches the server, yet the generic
            // server error is shown.
            Assert.DoesNotContain(Server.Received, r => r.Kind == "Authentication");
            Assert.DoesNotContain("No internet connection. Please check your network and try again.", Run.Do("net on"));
        }

        [Fact]
        public void ScheduledMaintenanceShowsItsMessageAndAlert()
        {
            Run.World();
            // Maintenance starts 1700000300000 − 1700000000000 = 300000 ms, five minutes, after
            // the server time. The prefix 00:04:5 accepts 00:04:50 to 00:04:59, so a few seconds
            // may pass before the screen is drawn.
            Server.Answer("PLAYER_CHECK_BALANCE", "{\"scriptData\":{\"response\":{\"data\":{},\"serverTime\":1700000000000,\"maintenance\":{\"start\":1700000300000,"
                + "\"end\":1700003900000,\"message\":{\"title\":{\"text\":\"Maintenance\"},\"message\":{\"text\":\"Servers down in\"}}}}}}");
            // Fetching the balance directly sends PLAYER_CHECK_BALANCE. The maintenance block
            // rides on its reply, and the callback is ignored.
            GameSparksManager.GetAccountBalance(_ => { });
            string screen = Run.Do("screen");
            Assert.Contains("Servers down in 00:04:5", screen);
            Assert.Contains("Maintenance", screen);
        }

        [Fact]
        public void SoundVolumesFollowTheOptions()
        {
            Run.Begin();
            GameData.Instance.Music = 0.25f;
            // Setting the option moves the music source's volume straight away; the effects source
            // stays at full volume.
            Assert.Equal(0.25f, ((AudioSource)Inspector.Get(SoundManager.Instance, "musicSource")).volume);
            Assert.Equal(1f, ((AudioSource)Inspector.Get(SoundManager.Instance, "sfxSource")).volume);
        }
    }
}
