/*
 * Drives the app, running as a separate phone process, through PhoneSession text commands, and
 * checks both the returned screen text and the servers' card records. CardTests reaches card
 * management through the burger menu, scrolls the card carousel to a position and acts on the card
 * there. Block, suspend and activate all share the same number page and result page.
 * OneTimePasswordTests instead boots the app inside the test process after a normal sign-in, so it
 * can resolve the view model from SimpleIoc and insert a recording IApplePayController.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Global;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>Card management through the phone, from the burger menu.</summary>
    public class CardTests
    {
        /// <summary>
        /// Typed by the block, suspend and activate tests that succeed. The refused activation
        /// types another 11-digit value, and the block test reaches this one in two typings.
        /// </summary>
        private const string Niss = "85031412401";

        /// <summary>Signs in, goes through the onboarding and opens card management from the burger menu.</summary>
        private static string OpenCardManagement(PhoneSession phone)
        {
            // Start has to run before any command, since every later step writes to the phone
            // process it launches.
            phone.Start();
            phone.SignInToHome();
            phone.Do("tap htc_header_menu_burger");
            return phone.Do("tap Gestion des cartes");
        }

        [Fact]
        public void ListShowsEachCardWithTheActionsItsStatusAllows()
        {
            using var phone = new PhoneSession();

            var screen = OpenCardManagement(phone);

            // Four cards are listed. Each number is printed in groups of four digits with a
            // trailing space.
            Assert.Contains("carousel_recyclerView: list of 4", screen);
            Assert.Contains("status_customTextView=\"EN COURS DE LIVRAISON\"; csn_customTextView=\"5100 0053 8827 \"; expiration_customTextView=\"EXP", screen);
            Assert.Contains("status_customTextView=\"SUSPENDUE\"; csn_customTextView=\"5000 0028 4410 \"", screen);
            // Scrolling brings up the actions of the card at that position: position 2 offers
            // suspend and block but not activate, 1 offers activate without block, and 3 offers
            // activate without suspend.
            screen = phone.Do("scroll carousel_recyclerView 2");
            Assert.Contains("suspendCardBtn_CardManager", screen);
            Assert.Contains("blockCardBtn_CardManager", screen);
            Assert.DoesNotContain("activateCardBtn_CardManager", screen);
            screen = phone.Do("scroll carousel_recyclerView 1");
            Assert.Contains("activateCardBtn_CardManager", screen);
            Assert.DoesNotContain("blockCardBtn_CardManager", screen);
            screen = phone.Do("scroll carousel_recyclerView 3");
            Assert.Contains("activateCardBtn_CardManager", screen);
            Assert.DoesNotContain("suspendCardBtn_CardManager", screen);
        }

        [Fact]
        public void BlockAsksTheNissAndTheListThenShowsTheCardBlocked()
        {
            using var phone = new PhoneSession();
            OpenCardManagement(phone);

            phone.Steps("scroll carousel_recyclerView 2", "tap blockCardBtn_CardManager");
            // Ten digits, one short of Niss: the page flags the number as invalid and keeps
            // Continue disabled.
            var screen = phone.Do("type edt_block_card_page_number 8503141240");
            Assert.Contains("textView_descricao: \"Numéro de registre national invalide\"", screen);
            Assert.Contains("btn_block_card_page_continue: \"Continuer\" (disabled)", screen);
            // Typing appends to the field, as the two typings in the rating test also show, so the
            // field now holds 8503141240 plus 1, which is Niss.
            phone.Do("type edt_block_card_page_number 1");
            screen = phone.Do("tap btn_block_card_page_continue");

            Assert.Contains("purposeTitle_CardResult: \"Votre carte a bien été bloquée.\"", screen);
            // Leaving the result page returns to the list, where card 5000 0035 1895 at position 2
            // now reads BLOQUÉE.
            Assert.Contains("BLOQUÉE\"; csn_customTextView=\"5000 0035 1895 \"", phone.Do("tap continueBtn_CardResult"));
            // The servers keep the number without spaces, 500000351895 for 5000 0035 1895, and
            // must have set its status to blocked.
            Assert.Equal("blocked", phone.Servers.Cards.Single(c => c.Csn == "500000351895").Status);
        }

        [Fact]
        public void SuspendSendsTheNissAndTheListThenShowsTheCardSuspended()
        {
            using var phone = new PhoneSession();
            OpenCardManagement(phone);

            // Same card at position 2 as the block test, this time through the suspend button.
            phone.Steps("scroll carousel_recyclerView 2", "tap suspendCardBtn_CardManager", "type edt_block_card_page_number " + Niss);
            var screen = phone.Do("tap btn_block_card_page_continue");

            Assert.Contains("viewTitle_CardResult: \"Suspendre la carte\"", screen);
            Assert.Contains("purposeTitle_CardResult: \"Votre carte a bien été suspendue.\"", screen);
            Assert.Contains("SUSPENDUE\"; csn_customTextView=\"5000 0035 1895 \"", phone.Do("tap continueBtn_CardResult"));
        }

        [Fact]
        public void ActivateRefusedForAnotherNissTurnsTheFieldRed()
        {
            using var phone = new PhoneSession();
            OpenCardManagement(phone);

            // Position 3 holds the suspended card 5000 0028 4410. A number other than Niss is
            // typed before Continue.
            phone.Steps("scroll carousel_recyclerView 3", "tap activateCardBtn_CardManager", "type edt_block_card_page_number 78092104556");
            var screen = phone.Do("tap btn_block_card_page_continue");

            // The refusal keeps the user on the action page with the field error, and the servers'
            // record stays suspended.
            Assert.Contains("== CardActionManagerActivity ==", screen);
            Assert.Contains("textView_descricao: \"Numéro de registre national invalide\"", screen);
            Assert.Equal("suspended", phone.Servers.Cards.Single(c => c.Csn == "500000284410").Status);
        }

        [Fact]
        public void ActivateSendsTheNissAndTheListThenShowsTheCardActive()
        {
            using var phone = new PhoneSession();
            OpenCardManagement(phone);

            // With Niss the same card is activated, and the list then shows it as ACTIVE.
            phone.Steps("scroll carousel_recyclerView 3", "tap activateCardBtn_CardManager", "type edt_block_card_page_number " + Niss);
            var screen = phone.Do("tap btn_block_card_page_continue");

            Assert.Contains("purposeTitle_CardResult: \"Votre carte a bien été activée.\"", screen);
            Assert.Contains("ACTIVE\"; csn_customTextView=\"5000 0028 4410 \"", phone.Do("tap continueBtn_CardResult"));
        }

        [Fact]
        public void GooglePayButtonPushesTheCardToTheWalletAndShowsItAdded()
        {
            using var phone = new PhoneSession();
            var screen = OpenCardManagement(phone);
            Assert.Contains("custom_gpay_button_inner_btn: \"\"", screen);

            phone.Do("tap custom_gpay_button_inner_btn");
            // The outcome is checked on the screen that the wait command returns, not on the
            // screen returned by the tap.
            screen = phone.Do("wait 1000");

            Assert.Contains("custom_gpay_button_inner_btn: \"Ajoutée à Google Pay\" (disabled)", screen);
            Assert.Contains("csn_customTextView=\"5100 0042 1791 \"", screen);
            // Single fails unless the servers hold exactly one digitalization for card
            // 510000421791, and its wallet provider must be GooglePay.
            Assert.Equal("GooglePay", phone.Servers.Cards.Single(c => c.Csn == "510000421791").DigitalizationDetails.Single().WalletServiceProvider);
        }
    }

    /// <summary>The one-time password of the Apple Pay flow (iOS only, no screen) through its view model, from the
    /// app's container: Apple Pay itself, which only iOS registers, records the card it is handed.</summary>
    [Collection(nameof(InProcess))]
    public class OneTimePasswordTests
    {
        [Fact]
        public async Task OneTimePasswordIsSentByTextMessageAndCheckedByTheServers()
        {
            // The app run in this process reads its configuration once, so the servers must listen
            // on the shared fixed address rather than on a new port.
            using var phone = new PhoneSession(servers: PhoneSession.HereServers);
            // The sign-in happens on the separate phone. StartHere then stops that phone and boots
            // the app in this process on the same Data.
            phone.Start();
            phone.SignIn();
            phone.StartHere();
            var applePay = new ApplePay();
            // Registered before the view model is resolved, so the view model can be handed this
            // recording controller.
            SimpleIoc.Default.Register<IApplePayController>(() => applePay);
            // The flow starts from the card list, which has loaded the cards.
            await SimpleIoc.Default.GetInstance<CardRepository>().GetUserCards(true);
            var viewModel = SimpleIoc.Default.GetInstance<ApplePayOneTimePasswordViewModel>();
            viewModel.SetNavigationData(new CardParameter("510000421791"));

            // Loading sends the code. Exactly one message of kind identity-verification must reach
            // the servers, addressed to the user's number.
            await viewModel.LoadAsync(true, false);
            var sent = phone.Servers.SentMessages.Single(m => m.Kind == "identity-verification");
            Assert.Equal("+32470112233", sent.To);
            // Chooses a code that surely differs from the sent token: 111111 when the token is
            // 000000, otherwise 000000.
            await viewModel.UpdateCodeAsyncCommand.ExecuteAsync(sent.Token == "000000" ? "111111" : "000000");
            await viewModel.ConfirmAsyncCommand.ExecuteAsync();
            Assert.Equal(OneTimePasswordErrorKind.Wrong, viewModel.OneTimePasswordErrorKind);
            // A wrong code must report Wrong and leave the controller uncalled, so Card is still
            // null.
            Assert.Null(applePay.Card);
            await viewModel.UpdateCodeAsyncCommand.ExecuteAsync(sent.Token);
            await viewModel.ConfirmAsyncCommand.ExecuteAsync();

            Assert.Equal(OneTimePasswordErrorKind.None, viewModel.OneTimePasswordErrorKind);
            // Only the right code clears the error and hands the card to DigitalizeCardAsync,
            // which records it.
            Assert.Equal("510000421791", applePay.Card?.Csn);
        }

        /// <summary>
        /// Records the card it is asked to digitalize and completes at once with null pass
        /// information.
        /// </summary>
        private sealed class ApplePay : IApplePayController
        {
            public UserCard Card { get; private set; }

            public Task<PaymentPassInformation> DigitalizeCardAsync(UserCard card, CancellationToken cancellationToken)
            {
                Card = card;
                return Task.FromResult<PaymentPassInformation>(null);
            }
        }
    }
}
