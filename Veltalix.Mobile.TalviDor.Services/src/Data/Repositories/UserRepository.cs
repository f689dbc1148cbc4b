/*
 * Wraps the user-account HTTP services and converts their responses into ResponseContainer
 * results. It covers sign-up, activation mail, password reset, account deletion, email lookup,
 * identity verification and profile retrieval. The current user identifier lives in a static field
 * shared by every instance and is set and cleared through static methods. ValidateIdentity and the
 * profile lookup both read that identifier, so it has to be set before they are called. The
 * profile follows a cache-then-HTTP pattern through CacheRepository, keyed by that identifier.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Models.IdentityProof;
using Veltalix.Mobile.TalviDor.Services.Data.Http;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Global;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters;

namespace Veltalix.Mobile.TalviDor.Services.Data.Repositories
{
    public class UserRepository
    {
        /// <summary>
        /// Static, so a value set through SetUserIdentifier is visible to all UserRepository
        /// instances until ResetUserIdentifier sets it back to null.
        /// </summary>
        private static string userIdentifier;
        private readonly HttpUserService httpUserService;
        private readonly PartnersHttpService httpPartnersService;
        private readonly IdentityHttpService identityHttpService;
        private UserDto profile;
        private readonly CacheRepository cacheRepository;

        public UserRepository(HttpUserService httpUserService, PartnersHttpService httpPartnersService, IdentityHttpService identityHttpService, CacheRepository cacheRepository)
        {
            this.httpUserService = httpUserService;
            this.httpPartnersService = httpPartnersService;
            this.cacheRepository = cacheRepository;
            this.identityHttpService = identityHttpService;
        }

        public string UserIdentifier
        {
            get => userIdentifier;
            private set => userIdentifier = value;
        }

        public static void SetUserIdentifier(string userIdentifier)
        {
            UserRepository.userIdentifier = userIdentifier;
        }

        public static void ResetUserIdentifier()
        {
            userIdentifier = null;
        }

        /// <summary>
        /// On success the service's boolean is passed through. On error, Data is forced to false
        /// and the service errors are copied, and the next two methods map results the same way.
        /// ConfigureAwait(false) lets the continuation run off the caller's synchronization
        /// context.
        /// </summary>
        public async Task<ResponseContainer<bool>> CreateNewUser(CreateUserAccountArguments userRequest)
        {
            var dataResponse = new ResponseContainer<bool>();
            var httpResponse = await httpUserService.CreateNewUser(userRequest).ConfigureAwait(false);

            if (!httpResponse.HasError)
            {
                dataResponse.Data = httpResponse.Data;
            }
            else
            {
                dataResponse.Data = false;
                dataResponse.Errors.AddRange(httpResponse.Errors);
            }

            return dataResponse;
        }

        public async Task<ResponseContainer<bool>> ResendActivationAccountMail(string email)
        {
            var dataResponse = new ResponseContainer<bool>();
            var httpResponse = await httpUserService.ResendActivationAccountMail(email).ConfigureAwait(false);

            if (!httpResponse.HasError)
            {
                dataResponse.Data = httpResponse.Data;
            }
            else
            {
                dataResponse.Data = false;
                dataResponse.Errors.AddRange(httpResponse.Errors);
            }

            return dataResponse;
        }

        public async Task<ResponseContainer<bool>> ResetPasswordUsingEmailCoreAsync(string email)
        {
            var dataResponse = new ResponseContainer<bool>();
            var httpResponse = await httpUserService.ResetPasswordUsingEmailCoreAsync(email).ConfigureAwait(false);

            if (!httpResponse.HasError)
            {
                dataResponse.Data = httpResponse.Data;
            }
            else
            {
                dataResponse.Data = false;
                dataResponse.Errors.AddRange(httpResponse.Errors);
            }

            return dataResponse;
        }

        /// <summary>
        /// Adapts the password proof into the removal payload before calling the partners service.
        /// A null payload raises a ServiceException instead of being returned as an error, so
        /// callers must catch it. Data is nullable, but the error path sets it to false rather than
        /// null.
        /// </summary>
        public async Task<ResponseContainer<bool?>> DeleteUserAsync(string userName, PasswordIdentityProof identityProof)
        {
            var dataResponse = new ResponseContainer<bool?>();

            var removeAccountDto = new RemoveAccountAdapter().Adapt(identityProof);

            if (removeAccountDto == null)
            {
                throw new ServiceException(ServiceErrorKind.Unknown,
                    new ArgumentNullException(nameof(removeAccountDto), "Invalid account data"));
            }

            var responseDeleteUser = await httpPartnersService.DeleteUserAsync(userName, removeAccountDto).ConfigureAwait(false);

            if (!responseDeleteUser.HasError)
            {
                dataResponse.Data = responseDeleteUser.Data;
            }
            else
            {
                dataResponse.Data = false;
                dataResponse.Errors.AddRange(responseDeleteUser.Errors);
            }

            return dataResponse;
        }

        /// <summary>
        /// Unlike the boolean calls, an error leaves Data at its default, so only Errors signals
        /// the failure.
        /// </summary>
        public async Task<ResponseContainer<string>> GetEmailUsingCsnAndNissCoreAsync(string csn, string niss)
        {
            var dataResponse = new ResponseContainer<string>();
            var responseGetEmail = await httpUserService.GetEmailUsingCsnAndNissCoreAsync(csn, niss)
                .ConfigureAwait(false);

            if (!responseGetEmail.HasError)
            {
                dataResponse.Data = responseGetEmail.Data;
            }
            else
            {
                dataResponse.Errors.AddRange(responseGetEmail.Errors);
            }

            return dataResponse;
        }

        /// <summary>
        /// Make a request to validate identity on Core
        /// </summary>
        /// <param name="verificationMethod">The method of verfication (email or sms)</param>
        /// <param name="verificationContext">The context from which the validation is made (reset password...)</param>
        public Task<ResponseContainer<bool>> RequestIdentityVerification(VerificationMethod verificationMethod, IdentityVerificationContext verificationContext, string user)
        {
            // The user is passed in explicitly here, whereas ValidateIdentity relies on the stored
            // static identifier.
            return identityHttpService.RequestIdentityVerification(verificationMethod, verificationContext, user);
        }

        /// <summary>
        /// Validates the code for the user in UserIdentifier; if that was never set or has been
        /// reset, null is what the service receives.
        /// </summary>
        public Task<ResponseContainer<bool>> ValidateIdentity(IdentityVerificationContext verificationContext, string code)
        {
            return identityHttpService.ValidateIdentity(verificationContext, UserIdentifier, code);
        }

        /// <summary>
        /// The cache key is UserIdentifier, so each user has a separate profile entry; a hit
        /// returns without any network call.
        /// </summary>
        public async Task<ResponseContainer<UserProfile>> GetProfileAsync()
        {
            var response = new ResponseContainer<UserProfile>();

            if (cacheRepository.TryGetObjectFromCache(UserIdentifier, out UserProfile userProfileInCache, out string cachedObjectDocumentId, "GetProfileAsync"))
            {
                response.Data = userProfileInCache;
                return response;
            }

            return await GetProfileFromHttp(cachedObjectDocumentId);
        }

        /// <summary>
        /// Loads the profile for UserIdentifier, converts the DTO with UserProfileAdapter and
        /// caches it under the document id from the failed lookup. A response with no error but
        /// null data takes the error branch, and nothing is cached.
        /// </summary>
        private async Task<ResponseContainer<UserProfile>> GetProfileFromHttp(string cachedObjectDocumentId)
        {
            var dataResponse = new ResponseContainer<UserProfile>();
            var responseProfileUser = await httpUserService.GetUserProfile(UserIdentifier);

            if (!responseProfileUser.HasError && responseProfileUser.Data != null)
            {
                // The profile expiry is taken from RemoteConfigCacheDurationMins, so changing that
                // setting also changes how long profiles stay cached.
                var expirationDateTime = Convert.ToInt32(Instances.InAppConfig.RemoteConfigCacheDurationMins).CreateExpirationDateTime();

                dataResponse.Data = new UserProfileAdapter().Adapt(responseProfileUser.Data);

                cacheRepository.SaveObject(dataResponse.Data, cachedObjectDocumentId, expirationDateTime);
            }
            else
            {
                dataResponse.Errors.AddRange(responseProfileUser.Errors);
            }

            return dataResponse;
        }
    }
}
