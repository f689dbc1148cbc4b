/*
 * Checks the onboarding, the Google Pay offer, the rating screen and the feedback ticket through
 * PhoneSession, against both screens and server records. The status of card 510000421791 on the
 * servers decides whether the Google Pay offer appears. Lowering launchdaysbeforerating lets the
 * rating screen come up right after the first sign-in.
 */
using System.IO;
using System.Linq;
using Veltalix.Backend;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>The onboarding after a first sign-in, the Google Pay prompt, rating the app and sending feedback.</summary>
    public class OnBoardingAndRatingTests
    {
        private const string GooglePayCard = "510000421791";

        [Fact]
        public void OnBoardingPagesLeadHomeAndAreNotShownAgainForThatUser()
        {
            // No card to offer for Google Pay: at the next sign-in there is no page left to show.
            using var phone = new PhoneSession(state => Card(state).Status = "active");
            phone.Start();

            // The first sign-in shows the onboarding pages, and FinishOnBoarding steps through
            // them to Home.
            var screen = phone.SignIn();
            Assert.Contains("onboarding_page_description=\"Consultez à tout moment le solde", screen);
            Assert.Contains("onboarding_page_description=\"Trouvez facilement les commerces", screen);
            Assert.Contains("== HomeActivity ==", phone.FinishOnBoarding());

            phone.Do("tap htc_header_menu_burger");
            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap Se déconnecter"));
            // After signing out, the same user signs in straight to Home.
            Assert.Contains("== HomeActivity ==", phone.SignIn());
        }

        [Fact]
        public void HomeOffersACardNewlyEligibleForGooglePayAndAcceptingAsksForItsDigitalization()
        {
            using var phone = new PhoneSession(state => Card(state).Status = "active");
            phone.Start();
            phone.SignInToHome();
            // Changing the card from active to issued on the servers, then restarting, must bring
            // back the onboarding with the Google Pay offer.
            Card(phone.Servers).Status = "issued";

            var screen = phone.Start();
            Assert.Contains("== GenericOnBoardingActivity ==", screen);
            Assert.Contains("onboarding_cell_text=\"Ajoutez votre carte à Google Pay", screen);
            phone.Do("tap onboarding_cell_button");

            // Accepting must leave exactly one GooglePay digitalization on that card.
            Assert.Single(Card(phone.Servers).DigitalizationDetails, detail => detail.WalletServiceProvider == "GooglePay");
        }

        [Fact]
        public void HappyRatingAsksTheStoreForAReviewOnceTheLaunchesAreCounted()
        {
            using var phone = new PhoneSession(state => state.RemoteConfig["launchdaysbeforerating"] = "1");

            Assert.Contains("mainRatingQuestion: \"Que pensez-vous de l'application ?\"", OpenRating(phone));
            phone.Do("tap happyRatingZone");
            Assert.Contains("== HomeActivity ==", phone.Do("tap ratingValidationBtn"));

            // The phone records the store review request in a file in its Data, and the next start
            // must not show the rating again.
            Assert.Contains("review requested", File.ReadAllText(Path.Combine(phone.Data, "store-review.txt")));
            Assert.DoesNotContain("== RatingFragmentContainerActivity ==", phone.Start());
        }

        [Fact]
        public void OtherMoodsSendTheCommentAsATicketThenThankAndGoHome()
        {
            using var phone = new PhoneSession(state => state.RemoteConfig["launchdaysbeforerating"] = "1");
            OpenRating(phone);
            phone.Do("tap bofRatingZone");
            phone.Do("tap ratingValidationBtn");
            // Picks the reason at index 1 of the spinner, which the ticket subject later names.
            phone.Do("item ratingReasonSpinner 1");

            // Typing appends, so the comment grows from "Trop lent", with Send still disabled, to
            // "Trop lent, toujours", which is submitted.
            Assert.Contains("ratingSubmitBtn: \"Envoyer\" (disabled)", phone.Do("type ratingCommentText Trop lent"));
            phone.Do("type ratingCommentText , toujours");
            Assert.Contains("mainRatingThank: \"Merci pour votre avis !\"", phone.Do("tap ratingSubmitBtn"));
            Assert.DoesNotContain("the app crashed", phone.Do("back"));
            // Going back from the thanks screen must not crash, and after a wait the app is on
            // Home.
            Assert.Contains("== HomeActivity ==", phone.Do("wait 2000"));

            // Exactly one ticket must exist: its subject names the chosen reason and its body is
            // the whole typed comment.
            var ticket = Assert.Single(phone.Servers.Tickets);
            Assert.Equal("Comment app: Problème technique", (string)ticket["subject"]);
            Assert.Equal("Trop lent, toujours", (string)ticket["comment"]["body"]);
        }

        /// <summary>
        /// Single fails unless the servers hold exactly one card with this number.
        /// </summary>
        private static CardRecord Card(BackendState state) => state.Cards.Single(card => card.Csn == GooglePayCard);

        /// <summary>Signs in and finishes the onboarding: Home loads and, when the rating rules are met, the rating screen shows.</summary>
        private static string OpenRating(PhoneSession phone)
        {
            phone.Start();
            return phone.SignInToHome();
        }
    }
}
