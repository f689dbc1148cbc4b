using Veltalix.Mobile.ApiClient;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration;
using Veltalix.Mobile.TalviDor.Models.DTO;

namespace Veltalix.Mobile.TalviDor.Services.User.Base
{
    /// <summary>
    /// Login service base
    /// </summary>
    /// <seealso cref="Veltalix.Mobile.TalviDor.Services.Interfaces.User.ILoginService" />
    public abstract class LoginServiceBase : ILoginService
    {
        /// <summary>
        /// <see cref="ITokenManager"/>
        /// </summary>
        protected readonly ITokenManager _tokenManager;

        public abstract void StartLoginWebView(string uri, Action<string> onFinishAction);
        public abstract Task SetUserIdAsync(string userID);

        /// <summary>
        /// Sets the callback URL scheme.
        /// </summary>
        /// <value>
        /// The callback URL scheme.
        /// </value>
        public static string CallBackScheme { get; set; }

        /// <summary>
        /// Gets the verification code.
        /// </summary>
        /// <value>
        /// The verification code.
        /// </value>
        public string VerificationCode { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has custom tabs.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has custom tabs; otherwise, <c>false</c>.
        /// </value>
        public bool HasCustomTabs { get; set; }

        /// <summary>
        /// Subclasses supply the platform login web view and the user id storage.
        /// </summary>
        protected LoginServiceBase(ITokenManager tokenManager)
        {
            _tokenManager = tokenManager ?? throw new ArgumentNullException(nameof(tokenManager));
        }

        /// <summary>
        /// Gets the login URI.
        /// </summary>
        /// <param name="deviceInfo">Information on device</param>
        /// <param name="language">The current UI culture name.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        public async Task<string> GetLoginUriAsync(Device deviceInfo, string language, CancellationToken ct)
        {
            var verificationCode = CryptographyExtensions.GenerateCodeVerifier();
            var deviceInfoJson = deviceInfo.SerializeJson();
            (string loginUri, var codeVerifier) = LoginServiceBase.ConstructLoginUri(Instances.InAppConfig, verificationCode, deviceInfoJson, language);
            // The verifier is kept on the instance between building the login URI and exchanging
            // the code; only the challenge goes out in the URI.
            VerificationCode = codeVerifier;
            return loginUri;
        }

        /// <summary>
        /// Retrieves the token.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        public Task RetrieveTokenAsync(string code, CancellationToken ct)
        {
            // The verifier is read and cleared before the exchange, so each login URI serves one
            // code exchange; a second call sends null and fails with ArgumentNullException in
            // TokenManager.
            var verificationCode = VerificationCode;
            VerificationCode = null;
            return _tokenManager.RetrieveAsync(code, verificationCode, ct);
        }

        /// <summary>
        /// Constructs the login URI.
        /// </summary>
        /// <param name="configuration">The configuration</param>
        /// <param name="verificationCode">The verification code</param>
        /// <param name="deviceInfo">Information on device</param>
        /// <param name="language">The current UI culture name.</param>
        /// <returns></returns>
        private static (string loginUri, string verificationCode) ConstructLoginUri(InAppConfiguration configuration, string verificationCode, string deviceInfo, string language)
        {
            var loginUriBase = configuration.LoginUriBase;
            // Only spaces are encoded; other reserved characters in the scope would pass into the
            // query unescaped.
            var loginScope = configuration.LoginScope.Replace(" ", "%20");
            var state = Guid.NewGuid(); //  Unique value for each authentication request. Used to prevent CSRF attacks with dynamically created and processed login requests.
            var nonce = Guid.NewGuid(); //  String value used to associate a Client session with an ID Token, and to mitigate replay attacks.
            var loginPrompt = "login"; // String value listing whether the Authorization Server prompts the End User for reauthentication and consent. 
            var display = "wap"; // String value that specifies how the Authorization Server displays the authentication and consent user interface pages to the End User.
            // Built from LinkScheme and OAuthCallbackScheme, whereas the token request sends
            // CallBackScheme as redirect_uri; both must end up as the same string.
            var redirectUri = Instances.InAppConfig.LinkScheme + "://" + Instances.InAppConfig.OAuthCallbackScheme;
            var codeChallenge = CryptographyExtensions.CreateCodeChallenge(verificationCode);
            // Keeps the two-letter language, for example "fr-BE" becomes "fr"; a string shorter
            // than two characters throws ArgumentOutOfRangeException.
            var localLanguage = language.Substring(0, 2);

            // code_challenge_method=S256 tells the server the challenge is a SHA-256 derivative of
            // the verifier kept in VerificationCode.
            var formatLoginUri = $"{loginUriBase}/connect/authorize" +
                string.Format("?response_type=code&client_id={0}&scope={1}&prompt={2}&display={3}&redirect_uri={4}" +
                    "&state={5}&nonce={6}&acr_values=tenant%3A{7}&ui_locales={8}&code_challenge={9}&code_challenge_method=S256",
                configuration.LoginClientId, loginScope, loginPrompt, display, redirectUri, state, nonce,
                configuration.LoginTenant, localLanguage, codeChallenge);

            return (formatLoginUri, verificationCode);
        }
    }
}
