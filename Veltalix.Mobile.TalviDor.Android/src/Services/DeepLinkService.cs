/*
 * Turns an incoming Android intent into navigation for the forgot-password and forgot-username
 * flows. HandleDeepLink accepts only URIs whose scheme matches the configured link scheme. It then
 * lowercases the host and, for either of two configured hosts, resolves that view model from the
 * SimpleIoc container and runs its navigation command. Errors raised while reading the link go to
 * the inherited ErrorHandler, and the method then returns false.
 */
using System;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Android.Interfaces;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Base;
using static Veltalix.Mobile.TalviDor.Services.Instances;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account;
using GalaSoft.MvvmLight.Ioc;
using Android.Content;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    [global::Android.Runtime.Preserve(AllMembers = true)]
    public class DeepLinkService : DeepLinkServiceBase, IDeepLinkService
    {
        public DeepLinkService(IErrorHandler errorHandler) : base(errorHandler)
        {}

        public bool HandleDeepLink(Intent intent)
        {
            // A null intent is the one error thrown back to the caller, because this check sits
            // outside the try block.
            if (intent == null)
                throw new ArgumentNullException(nameof(intent));

            try
            {
                // A missing Data or Scheme becomes a LinkException, which the catch below hands to
                // ErrorHandler before the method returns false.
                if (intent.Data?.Scheme == null)
                    throw new LinkException(intent.Data?.Path, true);

                if (!intent.Data.Scheme.Equals(InAppConfig.LinkScheme, StringComparison.OrdinalIgnoreCase))
                    return false;

                if (!string.IsNullOrWhiteSpace(intent.Data.Host))
                {
                    // The host is lowercased but compared with ==, an ordinal, case-sensitive
                    // check. A host "Reset" becomes "reset" and matches only a lowercase
                    // configured value.
                    var host = intent.Data.Host?.ToLowerInvariant();

                    if (host == InAppConfig.DeepLinkForgotPassword)
                    {
                        var accountIssueForgotPasswordInitViewModel = SimpleIoc.Default.GetInstance<AccountIssueForgotPasswordInitViewModel>();
                        accountIssueForgotPasswordInitViewModel?.GoToForgotPasswordInitCommand.Execute();
                        return true;
                    }

                    if (host == InAppConfig.DeepLinkForgotUsername)
                    {
                        var accountIssueForgotUsernameInitViewModel = SimpleIoc.Default.GetInstance<AccountIssueForgotUsernameInitViewModel>();
                        accountIssueForgotUsernameInitViewModel?.GoToForgotUsernameInitCommand.Execute();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.Handle(ex);
            }

            return false;
        }
    }
}
