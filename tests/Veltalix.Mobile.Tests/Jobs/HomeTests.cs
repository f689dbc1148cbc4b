/*
 * Drives the app through PhoneSession and checks Home and the product universes against the screen
 * text each step returns. Most tests sign in as the default user, while some sign in as a second
 * user, who has other cards, a reminder and other universes. Settings are applied by a prepare
 * callback on the servers' state, by a language button tapped before sign-in, or by editing the
 * phone's preferences file between Stop and Start.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Veltalix.Backend;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>Home and the product universes: balances, around me, online shops, blog, the card to activate and the shops' and fitness links.</summary>
    public class HomeTests
    {
        [Fact]
        public void HomeShowsOneCardPerProductWithItsBalanceInTheCodesOrderAfterAReturnAndARestart()
        {
            using var phone = new PhoneSession();
            phone.Start();
            var home = phone.SignInToHome();

            // Three product cards appear in the order tre, tce, ece, as their drawables show, each
            // with its balance in euros with a decimal comma.
            Assert.Contains("home_cards_rv: list of 3", home);
            Assert.Contains("[0] background_home_card=@drawable/card_tre; logo_home_card=@drawable/logo_tre; cardBalanceTextView=\"Solde\"; cardBalanceAmountTextView=\"142,50 €\"", home);
            Assert.Contains("[1] background_home_card=@drawable/card_tce; logo_home_card=@drawable/logo_tce; cardBalanceTextView=\"Solde\"; cardBalanceAmountTextView=\"50,00 €\"", home);
            Assert.Contains("[2] background_home_card=@drawable/card_ece; logo_home_card=@drawable/logo_ece; cardBalanceTextView=\"Solde\"; cardBalanceAmountTextView=\"87,50 €\"", home);

            phone.Do("item home_cards_rv 0");
            Assert.Contains("home_cards_rv: list of 3", phone.Do("back"));
            // Start relaunches the app on the same Data, so its first screen is Home again, with
            // the ece card still third, and no new sign-in is needed.
            Assert.Contains("[2] background_home_card=@drawable/card_ece", phone.Start());
        }

        [Fact]
        public void AroundMeShowsTheNearestOutletsOfTheUsersProductsWithDistanceAndCategory()
        {
            using var phone = new PhoneSession();
            phone.Start();
            var home = phone.SignInToHome();

            // Fifteen outlets are listed, the first 149 m away, and one named outlet must not
            // appear at all.
            Assert.Contains("carousel_recyclerView: list of 15", home);
            Assert.Contains("[0] icon_restaurant_image_view=@drawable/cat_be_tre_sea_001; restaurant_name_customTextView=\"Le Comptoir des Herbes\"; distance_customTextView=\"149 m\"", home);
            Assert.DoesNotContain("Voyages Toison d'Or", home);
        }

        [Fact]
        public void OnlineShopsOfTheUsersProductsShowInItsLanguageAndOpenTheirSite()
        {
            using var phone = new PhoneSession();
            phone.Start();
            // Choosing Dutch before signing in makes the shop list and the shop link use nl.
            phone.Do("tap dutchButton");
            var home = phone.SignInToHome();

            Assert.Contains("partner_name_customTextView=\"Online Biomand\"", home);
            Assert.DoesNotContain("Verblijven België", home);
            Assert.Contains("/shops/1/nl", phone.Do("tap Online Biomand"));
        }

        [Fact]
        public void BlogShowsThePostsOfTheProductsFeedAndOpensThem()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();

            // The Home blog post opens with lang=fr, the default language. Back on Home, the first
            // product's universe shows its own feed with a different post link.
            Assert.Contains("/blog/post/first-2?lang=fr", phone.Do("tap Payer avec votre téléphone"));
            phone.Do("back");
            Assert.Contains("title_blog_customtextView=\"5 idées de lunch à moins de 10 €\"", phone.Do("item home_cards_rv 0"));
            Assert.Contains("/blog/post/tre-1?lang=fr", phone.Do("tap seeMoreCustomButton"));
        }

        [Fact]
        public void AProductCardOpensItsUniverseWithBalanceExpiryCategoriesAndTheTilesTheConfigurationAllows()
        {
            // The prepare callback runs on the servers' state before the phone starts, so the app
            // reads this remote setting and the eco shop button must be absent.
            using var phone = new PhoneSession(state => state.RemoteConfig["isveltalixecoshopvisible"] = "false");
            phone.Start();
            phone.SignInToHome();

            var universe = phone.Do("item home_cards_rv 2");
            Assert.Contains("activity_univers_balanceLabel: \"87,50 €\"", universe);
            Assert.Contains("activity_universe_validityLabel: \"Dont 87,50 € valables jusqu'au", universe);
            Assert.Contains("[3] categoryFilterIcon=@drawable/cat_be_ece_sea_004; categoryFilterTitle=\"Seconde main\"", universe);
            Assert.DoesNotContain("eshopSpenderCardMainBtn", universe);
        }

        [Fact]
        public void ACardToActivateShowsItsUserTheReminderOnEachReturnHomeThatLeadsToCardManagement()
        {
            using var phone = new PhoneSession();
            phone.Start();
            var home = phone.SignInToHome("jan.peeters@example.com", "TalviDor2024");

            Assert.Contains("notification_title: \"Activez votre carte\"", home);
            // Switching to Dutch from the menu and going back shows the reminder in Dutch.
            // Switching back to French and returning from a universe shows it in French again.
            phone.Steps("tap htc_header_menu_burger", "tap DutchLanguageBtn");
            Assert.Contains("notification_title: \"Activeer uw kaart\"", phone.Do("back"));
            phone.Steps("tap htc_header_menu_burger", "tap FrenchLanguageBtn", "back");
            phone.Do("item home_cards_rv 0");
            Assert.Contains("notification_title: \"Activez votre carte\"", phone.Do("back"));
            Assert.Contains("== CardsListManagerActivity ==", phone.Do("tap notification_root_layout"));
            // Jan signs out and Marie signs in on the same phone, the app still running.
            phone.Steps("back", "tap htc_header_menu_burger", "tap Se déconnecter");
            // The default user signs in on the same running app and must reach Home without the
            // reminder, so the reminder does not carry over between users.
            home = phone.SignInToHome();
            Assert.Contains("== HomeActivity ==", home);
            Assert.DoesNotContain("notification_title", home);
        }

        [Fact]
        public void TheCveUniverseShowsTheCveFeed()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome("jan.peeters@example.com", "TalviDor2024");

            // For the second user, the first product card opens a universe with a different feed.
            Assert.Contains("title_blog_customtextView=\"Préparer vos vacances\"", phone.Do("item home_cards_rv 0"));
        }

        [Fact]
        public void EShopNotReadyForAutoConnectSignsInAgainThenOpensWithAToken()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            // The app is stopped before its preferences file is edited and started again
            // afterwards, so on restart it reads the file without the AutoConfigReady key.
            phone.Stop();
            var preferences = Path.Combine(phone.Data, "shared_prefs", "be.veltalix.talvidor.xamarinessentials.json");
            var stored = JsonNode.Parse(File.ReadAllText(preferences)).AsObject();
            stored.Remove("AutoConfigReady");
            File.WriteAllText(preferences, stored.ToJsonString());
            phone.Start();

            // The two lines after the tap answer the sign-in that the browser asks for.
            var shop = phone.Do("tap eshopSpenderCardMainBtn", "marie.dubois@example.com", "Veltalix2024");

            // Single requires exactly one auto-connect token on the servers, and the shop address
            // must carry that token with lang=fr.
            var token = phone.Servers.Tokens.Values.Single(grant => grant.Kind == TokenKinds.AutoConnect);
            Assert.Contains("state=eshopFeature", shop);
            Assert.Contains("/eshop?token=" + token.Token + "&lang=fr", shop);
        }

        [Fact]
        public void EcoShopOpensInTheUsersLanguage()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.Do("tap dutchButton");
            phone.SignInToHome();
            phone.Do("item home_cards_rv 2");

            // No remote override is set here, so the eco shop button is shown and opens with
            // lang=nl.
            Assert.Contains("/ecoshop?lang=nl", phone.Do("tap eshopSpenderCardMainBtn"));
        }

        [Fact]
        public void ReferenceFitnessOpensInTheUsersLanguage()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome("jan.peeters@example.com", "TalviDor2024");
            phone.Do("item home_cards_rv 1");

            // The second user's second product card holds the fitness button, whose link carries
            // fr.
            Assert.Contains("/fitness/fr", phone.Do("tap refFitButton"));
        }
    }
}
