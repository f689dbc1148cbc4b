/*
 * Base for services that call remote APIs. It holds the API client factory, connectivity and error
 * handler for subclasses, and it reads the signed-in user's name and identifier from secure
 * storage. Construction fails at once with ArgumentNullException if any dependency is null.
 */
namespace Veltalix.Mobile.TalviDor.Services.Base
{
    using Veltalix.Mobile.ApiClient;
    using Veltalix.Mobile.Framework.Error;
    using Veltalix.Mobile.TalviDor.Models.Enums;
    using System;
    using System.Threading.Tasks;
    using Xamarin.Essentials.Interfaces;

    /// <summary>
    /// Implements basic connected service operations
    /// </summary>
    public abstract class ConnectedServiceBase
    {
        private readonly ISecureStorage _secureStorage;

        protected IApiClientFactory<ApiClientType> ApiClientFactory { get; }
        protected IErrorHandler ErrorHandler { get; }
        protected IConnectivity Connectivity { get; }

        protected ConnectedServiceBase(
            IApiClientFactory<ApiClientType> apiClientFactory,
            IConnectivity connectivity,
            IErrorHandler errorHandler,
            ISecureStorage secureStorage)
        {
            this.ApiClientFactory = apiClientFactory ?? throw new ArgumentNullException(nameof(apiClientFactory));
            this.Connectivity = connectivity ?? throw new ArgumentNullException(nameof(connectivity));
            this.ErrorHandler = errorHandler ?? throw new ArgumentNullException(nameof(errorHandler));
            this._secureStorage = secureStorage ?? throw new ArgumentNullException(nameof(secureStorage));
        }

        /// <summary>
        /// Reads "Username" from secure storage and throws ArgumentException when the value is
        /// null, empty or whitespace. Callers therefore get either a usable name or an exception.
        /// </summary>
        protected async Task<string> GetUserNameAsync()
        {
            string userName = await _secureStorage.GetAsync("Username")
                .ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(userName))
                throw new ArgumentException($"Invalid user_ref on {userName}");

            return userName;
        }
        /// <summary>
        /// Unlike GetUserNameAsync, this returns the stored value unchecked, so it is null when
        /// nothing was saved. Both methods use ConfigureAwait(false), so their continuations may
        /// run off the calling thread.
        /// </summary>
        protected async Task<string> GetUserIdentifierAsync()
        {
            return await _secureStorage.GetAsync("UserIdentifier").ConfigureAwait(false);
        }
    }
}
