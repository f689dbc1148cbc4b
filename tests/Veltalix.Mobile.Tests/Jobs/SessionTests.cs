/*
 * End-to-end tests that drive a PhoneSession through text commands (Start, Do, SignIn) and assert
 * on the screen dump each command returns. Some tests also check the grant table that
 * phone.Servers exposes. Every session is scoped by using, so it is disposed when its test ends.
 * The in-process test also calls StartHere and then reads services straight from SimpleIoc.Default
 * and SecureStorage.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Xamarin.Essentials;
using Veltalix.Backend;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    /// <summary>Signing in and out, staying signed in, the language and the screens the start may show instead.</summary>
    public class SessionTests
    {
        [Fact]
        public void SignInLeadsToTheOnboardingAndTheNextStartStaysSignedIn()
        {
            using var phone = new PhoneSession();
            phone.Start();

            // Tapping connect with these inputs must end back on PreConnectionActivity instead of
            // signing in.
            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap connectButton", "marie.dubois@example.com", "wrong", ""));
            Assert.Contains("== GenericOnBoardingActivity ==", phone.SignIn());
            // A second Start with no new sign-in must still reach onboarding, which proves the
            // session survived the restart.
            Assert.Contains("== GenericOnBoardingActivity ==", phone.Start());
        }

        [Fact]
        public void AnExpiredTokenIsRenewedAtTheNextStartAndARefusedRenewalAsksToSignInAgain()
        {
            // A 2 s token lifetime followed by the 3 s sleep makes sure the token has expired
            // before the next Start.
            using var phone = new PhoneSession(state => state.TokenLifetime = TimeSpan.FromSeconds(2));
            phone.Start();
            phone.SignIn();
            Thread.Sleep(3000);

            Assert.Contains("== GenericOnBoardingActivity ==", phone.Start());
            // Renewing at start must leave the used refresh grant marked revoked.
            Assert.Contains(phone.Servers.Tokens.Values, grant => grant.Kind == TokenKinds.Refresh && grant.Revoked);
            // Once every grant for the account is revoked, the next renewal is refused, so Start
            // shows the expired-session dialog instead of onboarding.
            phone.Servers.RevokeAllOf("marie.dubois@example.com");
            Thread.Sleep(3000);
            Assert.Contains("titleTextView: \"Votre session a expiré\"", phone.Start());
            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap Se reconnecter"));
            Assert.Contains("== GenericOnBoardingActivity ==", phone.SignIn());
        }

        [Fact]
        public void AFailedCodeExchangeShowsTheLoginErrorScreen()
        {
            // A zero lifetime means each authorization code has expired by the time it is
            // exchanged, so the exchange fails.
            using var phone = new PhoneSession(state => state.AuthorizationCodeLifetime = TimeSpan.Zero);
            phone.Start();

            Assert.Contains("titleTextView: \"Service indisponible\"", phone.SignIn());
        }

        [Fact]
        public void SignOutRevokesTheTokenAndTheNextStartAsksForSignIn()
        {
            using var phone = new PhoneSession();
            phone.Start();
            phone.SignInToHome();
            phone.Do("tap htc_header_menu_burger");

            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap Se déconnecter"));
            // Only access grants are checked: every one of them must be revoked after sign-out,
            // and other kinds may stay live.
            Assert.All(phone.Servers.Tokens.Values, grant => Assert.True(grant.Kind != TokenKinds.Access || grant.Revoked));
            Assert.Contains("== PreConnectionActivity ==", phone.Start());
        }

        [Fact]
        public void LanguageButtonsSwitchTheTextsAndTheSignInPage()
        {
            using var phone = new PhoneSession();
            phone.Start();

            Assert.Contains("connectButton: \"Aanmelden\"", phone.Do("tap dutchButton"));
            // The single empty input leaves the sign-in page, and the returned dump must show both
            // the ui_locales=nl request and the return to the start screen.
            var cancelled = phone.Do("tap connectButton", "");
            Assert.Contains("ui_locales=nl", cancelled);
            Assert.Contains("== PreConnectionActivity ==", cancelled);
        }

        [Fact]
        public void ANewerVersionAsksForTheUpdateAndOpensTheStore()
        {
            // Sets the remote forced-update value to 99.0, which this test expects to be higher
            // than the installed version.
            using var phone = new PhoneSession(state => state.RemoteConfig["isforceupdate"] = "99.0");

            Assert.Contains("titleTextView: \"Mise à jour requise\"", phone.Start());
            Assert.Contains("/store/android", phone.Do("tap closeBtn"));
        }

        [Fact]
        public void ARootedPhoneIsWarnedOnce()
        {
            using var phone = new PhoneSession();

            Assert.Contains("titleTextView: \"Appareil non sécurisé\"", phone.Start("--rooted"));
            Assert.Contains("== PreConnectionActivity ==", phone.Do("tap closeBtn"));
            // The second rooted start goes straight to PreConnectionActivity, so the warning
            // appears only once.
            Assert.Contains("== PreConnectionActivity ==", phone.Start("--rooted"));
        }

        [Fact]
        public void UnreachableServersShowTheErrorScreen()
        {
            using var phone = new PhoneSession();

            // Nothing answers on loopback port 9, so the start's first server call fails.
            Assert.Contains("titleTextView: \"Une erreur est survenue\"", phone.Start("--backend", "http://127.0.0.1:9"));
        }
    }

    /// <summary>The token that several requests find expired at once, through the app running in this process.</summary>
    [Collection(nameof(InProcess))]
    public class TokenRenewalTests
    {
        [Fact]
        public async Task CallersThatFindTheTokenExpiredTogetherAllGetTheOneRenewedToken()
        {
            using var phone = new PhoneSession(state => state.TokenLifetime = TimeSpan.FromSeconds(2), PhoneSession.HereServers);
            phone.Start();
            phone.SignIn();
            phone.StartHere();
            Thread.Sleep(3000);
            var authentication = SimpleIoc.Default.GetInstance<IAuthenticationService>();

            // Three GetToken calls run at the same moment on an expired token; the 20 s bound
            // turns a deadlock into a failure instead of a hang.
            var tokens = await Task.WhenAll(Enumerable.Range(0, 3).Select(_ => Task.Run(authentication.GetToken))).WaitAsync(TimeSpan.FromSeconds(20));

            Assert.Single(tokens.Distinct());
            Assert.Equal(await SecureStorage.GetAsync("LoginToken"), tokens[0]);
            // Exactly one live refresh grant left shows that the three callers caused only one
            // renewal.
            Assert.Single(phone.Servers.Tokens.Values, grant => grant.Kind == TokenKinds.Refresh && !grant.Revoked);
        }
    }
}
