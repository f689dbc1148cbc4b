/*
 * Holds the name of a fragment for an interstitial container page, taken from the navigation
 * parameter. Unlike the other interstitial view models, it derives from ViewModelBase directly and
 * takes no device information.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial
{
    public class InterstitialFragmentContainerViewModel : ViewModelBase
    {
        public InterstitialFragmentContainerViewModel(
               ILogoutService logoutService
            , IUniverseManager universeManager
            , CacheRepository cacheRepository
            , ReferentialRepository referentialRepository
            , IErrorHandler errorHandler
            , IAnalyticsService analyticsService
        ) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
        }

        /// <summary>
        /// Stays null until SetNavigationData receives a non-empty name.
        /// </summary>
        public String FragmentName { get; set; }

        /// <summary>
        /// The parameter is cast to String, so any other type throws InvalidCastException. When the
        /// null-or-empty check passes, the method returns early and FragmentName keeps its previous
        /// value.
        /// </summary>
        public override void SetNavigationData(object parameter)
        {
            // extract
            String fragmentName = (String)parameter;

            // check parameter is null or empty
            if (fragmentName.IsNullOrEmpty()) { return; }

            // set parameter
            FragmentName = fragmentName;
        }
    }
}
