/*
 * Drives the app's account screens through PhoneSession. Each test builds its own servers and
 * phone, types commands, and checks the text of the screens they return, sometimes also what the
 * servers recorded (sent messages, users). AccountTests runs the app as a separate phone process.
 * DeleteAccountTests signs in on that phone, then boots the app in this process on the same data
 * and HereServers, and takes its view model from SimpleIoc, so it sits in the InProcess collection
 * and runs alone. FillAccountCreation takes both creation tests through the form up to the
 * opt-ins.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Models.Enums.Account;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using Xamarin.Essentials;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>The account jobs: links from outside, recovering the username or the password, creating an
    /// account, the burger menu with its help and legal pages, deleting the account.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Typing adds to what a field already holds: the eleven digits 50000035189 plus a typed 5
        /// give 500000351895, the card the next test enters whole.
        /// </summary>
        [Fact]
        public void ForgotUsernameLinkRefusesAShortCardNumberThenShowsTheEmailOfTheCardsAccount()
        {
            // Disposing the session stops the phone and the servers and deletes the phone's data
            // folder, so no state reaches the next test.
            using var phone = new PhoneSession();
            phone.Start();

            // The link lands straight on the forgot-username form rather than on the
            // pre-connection screen.
            Assert.Contains("== AccountIssueForgotUsernameInitActivity ==", phone.Do("open talvidor-be://forgotusername"));
            // The card number is judged as it is typed, before anything is sent.
            Assert.Contains("textView_descricao: \"Numéro de carte invalide\"", phone.Do("type InitForgotUsernameCsnCustomEditText 50000035189"));
            // A NISS alone does not enable the send button while the card number stays invalid.
            Assert.Contains("InitForgotUsernameSendInfoCustomButton: \"Retrouver mon identifiant\" (disabled)", phone.Do("type InitForgotUsernameNissCustomEditText 85031412401"));
            // No screen is checked here; this only completes the card number to twelve digits.
            phone.Do("type InitForgotUsernameCsnCustomEditText 5");

            // The result screen shows the email of the account that owns the card.
            Assert.Contains("ForgotUsernameResultEmailTextView: \"marie.dubois@example.com\"", phone.Do("tap InitForgotUsernameSendInfoCustomButton"));
        }

        /// <summary>
        /// Here the card is valid but the NISS is not its holder's, so the servers find no account
        /// and the form stays up with its error text.
        /// </summary>
        [Fact]
        public void ForgotUsernameOnANissThatIsNotTheCardHoldersStaysOnTheFormWithItsMessage()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.Steps("open talvidor-be://forgotusername", "type InitForgotUsernameCsnCustomEditText 500000351895", "type InitForgotUsernameNissCustomEditText 92060727435");

            var screen = phone.Do("tap InitForgotUsernameSendInfoCustomButton");
            Assert.Contains("== AccountIssueForgotUsernameInitActivity ==", screen);
            Assert.Contains("InitForgotUsernameBadRequestErrorTextView: \"Aucun compte ne correspond", screen);
        }

        /// <summary>
        /// The modifypassword link is not one the app handles, so it only brings up the usual
        /// pre-connection screen, and the next link still works after it.
        /// </summary>
        [Fact]
        public void AnUnhandledLinkStartsAsUsualAndTheForgotPasswordLinkSendsTheResetMail()
        {
            using var phone = new PhoneSession();
            phone.Start();

            Assert.Contains("== PreConnectionActivity ==", phone.Do("open talvidor-be://modifypassword"));
            Assert.Contains("== AccountIssueForgotPasswordInitActivity ==", phone.Do("open talvidor-be://forgotpassword"));
            phone.Steps("type InitForgotPasswordEmailCustomEditText jan.peeters@example.com", "enter InitForgotPasswordEmailCustomEditText");

            Assert.Contains("ForgotPasswordResultEmailTextView: \"jan.peeters@example.com\"", phone.Do("tap InitForgotPasswordSendCustomButton"));
            Assert.Contains(phone.Servers.SentMessages, m => m.Kind == "password-reset" && m.To == "jan.peeters@example.com");
        }

        /// <summary>
        /// After FillAccountCreation, the legal pages opened from the opt-ins step must not keep
        /// the terms box ticked when the user comes back.
        /// </summary>
        [Fact]
        public void CreatingAnAccountOnAFreeCardLetsItsHolderSignIn()
        {
            using var phone = new PhoneSession();
            phone.Start();

            FillAccountCreation(phone, "500000990315", "92060727435");
            // Ticking the terms box here is undone by the trip to the policy page.
            phone.Do("tap creationAccountOptins_termsAndConditionsCheckbox");
            // The policy page opens in French, the language the phone's UI is in, whichever
            // language was ticked in the form.
            Assert.Contains("/pages/gdpr/fr", phone.Do("tap creationAccountOptins_dataProtectionPolicyButton"));
            // Coming back to the step asks for the terms again, the box and the button alike.
            var back = phone.Do("back");
            Assert.Contains("custom_circular_checkbox_radio_btn: [ ]", back);
            Assert.Contains("creationAccountOptins_optinsValidationButton: \"Valider\" (disabled)", back);
            Assert.Contains("/pages/legal/fr", phone.Do("tap creationAccountOptins_legalNoticeButton"));
            phone.Do("back");
            // Ticking the terms again enables validation, which leads to the success step.
            Assert.Contains("creationAccountSuccess_finishButton", phone.Steps("tap creationAccountOptins_termsAndConditionsCheckbox", "tap creationAccountOptins_optinsValidationButton"));
            // The civility and language stored come from the madam and Dutch boxes ticked in
            // FillAccountCreation.
            Assert.Contains(phone.Servers.Users, u => u.Email == "sofie.janssens@example.com" && u.Civility == "mrs" && u.Language == "nl");
            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap creationAccountSuccess_finishButton"));
            // Signing in with the new account's email and password leads to the onboarding shown
            // on a first sign-in.
            Assert.Contains("== GenericOnBoardingActivity ==", phone.SignIn("sofie.janssens@example.com", "Sofie2024x"));
        }

        /// <summary>
        /// The card entered here already belongs to the default user's account (see the
        /// forgot-username test), so creation fails after the opt-ins.
        /// </summary>
        [Fact]
        public void CreatingAnAccountOnALinkedCardFailsAndOffersHelp()
        {
            using var phone = new PhoneSession();
            phone.Start();

            FillAccountCreation(phone, "500000351895", "85031412401");
            Assert.Contains("createAccountFailed_helpButton", phone.Steps("tap creationAccountOptins_termsAndConditionsCheckbox", "tap creationAccountOptins_optinsValidationButton"));
            Assert.Contains("/pages/help/fr", phone.Do("tap createAccountFailed_helpButton"));
        }

        /// <summary>
        /// Menu rows are tapped by position, 0 to 4: home, cards, help, terms, and sign-out last,
        /// since it leaves the signed-in screens.
        /// </summary>
        [Fact]
        public void BurgerMenuRowsDoWhatTheySayAndShowTheVersion()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();

            // Opening the menu shows the version as name then build code in brackets.
            Assert.Contains("VersionText: \"2.4.0 - (240)\"", phone.Do("tap htc_header_menu_burger"));
            Assert.Contains("== HomeActivity ==", phone.Do("item BurgerMenuItemsRecyclerView 0"));
            phone.Do("tap htc_header_menu_burger");
            Assert.Contains("== CardsListManagerActivity ==", phone.Do("item BurgerMenuItemsRecyclerView 1"));
            // Back leaves the cards list, and the menu must be opened again before the next row.
            phone.Steps("back", "tap htc_header_menu_burger");
            Assert.Contains("/pages/help/fr", phone.Do("item BurgerMenuItemsRecyclerView 2"));
            phone.Do("back");
            Assert.Contains("== HomeTermsAcceptanceActivity ==", phone.Do("item BurgerMenuItemsRecyclerView 3"));
            // The terms screen's back button and then CloseBtn lead back to Home.
            phone.Do("tap backButton");
            Assert.Contains("== HomeActivity ==", phone.Do("tap CloseBtn"));
            phone.Do("tap htc_header_menu_burger");
            Assert.Contains("== PreConnectionActivity ==", phone.Do("item BurgerMenuItemsRecyclerView 4"));
        }

        /// <summary>
        /// The language is chosen in the burger menu before row 3 opens the terms screen whose
        /// buttons lead to the pages.
        /// </summary>
        [Fact]
        public void LegalAndPrivacyPagesOpenInTheLanguageChosenInTheMenu()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Steps("tap htc_header_menu_burger", "tap DutchLanguageBtn", "item BurgerMenuItemsRecyclerView 3");

            Assert.Contains("/pages/legal/nl", phone.Do("tap legalBtn"));
            phone.Do("back");
            Assert.Contains("/pages/gdpr/nl", phone.Do("tap dataProtectionBtn"));
        }

        /// <summary>Fills the account creation's steps with the card's number and its holder's NISS, up to the opt-ins.</summary>
        private static void FillAccountCreation(PhoneSession phone, string csn, string niss)
        {
            // The confirmation email is typed one letter short: a valid address that differs from
            // the email, checked just below.
            phone.Steps("tap createButton", $"type cardNumberEditText {csn}", $"type nissOrPoliceMatriculeEditText {niss}", "tap cardValidationButton",
                "tap creationaccount_infobeneficiaryform_madamcheckbox", "type creationaccount_infobeneficiaryform_lastnameedittext Janssens",
                "type creationaccount_infobeneficiaryform_firstnameedittext Sofie", "tap creationaccount_infobeneficiaryform_dutchcheckbox",
                "tap creationaccount_infobeneficiaryform_validationbutton",
                "type fragment_creationaccountemailandpasswordform_email_edittext sofie.janssens@example.com",
                "type fragment_creationaccountemailandpasswordform_confirmemail_edittext sofie.janssens@example.co",
                "type fragment_creationaccountemailandpasswordform_password_edittext Sofie2024x");
            // A confirmation that is a valid address but not the email keeps the form from going on.
            Assert.Contains("fragment_creationaccountemailandpasswordform_validation_button: \"Continuer\" (disabled)",
                phone.Do("type fragment_creationaccountemailandpasswordform_confirmpassword_edittext Sofie2024x"));
            // Typing "m" completes the confirmation to match the email, which enables continuing
            // to the opt-ins.
            phone.Steps("type fragment_creationaccountemailandpasswordform_confirmemail_edittext m", "tap fragment_creationaccountemailandpasswordform_validation_button");
        }
    }

    /// <summary>Deleting the account has no screen: its view models come from the app's container, the app running in this process (so
    /// alone) on the phone where the user signed in.</summary>
    [Collection(nameof(InProcess))]
    public class DeleteAccountTests
    {
        /// <summary>
        /// Confirming the deletion shows a dialog, so the command is started, the dialog answered,
        /// and only then is the command awaited.
        /// </summary>
        [Fact]
        public async Task DeletingTheAccountAsksToConfirmThenTakesThePasswordAndSignsOut()
        {
            // The app run here reads its configuration once per process, so it must find the
            // servers at the shared HereServers address.
            using var phone = new PhoneSession(servers: PhoneSession.HereServers);
            phone.Start();
            // Signing in on the phone process leaves the sign-in state in Data, where StartHere
            // then boots the app.
            phone.SignIn();
            phone.StartHere();
            var delete = SimpleIoc.Default.GetInstance<DeleteAccountViewModel>();

            // The task is not awaited yet, because it waits for the dialog's answer.
            var confirming = delete.ConfirmRequestCommand.ExecuteAsync();
            // This waits until the app goes idle, so that the confirmation dialog is on screen
            // before a button is pressed.
            Phone.WaitForIdle(TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(10));
            Assert.True(Screen.PressDialogButton(Screen.Dialogs.Last(), "OK"));
            await confirming;
            Assert.Equal(DeleteAccountPage.Password, delete.CurrentPage);
            delete.Password = "Veltalix2024";
            await delete.DeleteAccountCommand.ExecuteAsync();

            Assert.DoesNotContain(phone.Servers.Users, u => u.Username == "marie.dubois@example.com");
            // Deleting signs the user out, so the stored login token is gone.
            Assert.Null(await SecureStorage.GetAsync("LoginToken"));
        }
    }
}
