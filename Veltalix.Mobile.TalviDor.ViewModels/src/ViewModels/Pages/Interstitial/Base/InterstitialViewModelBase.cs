/*
 * Defines the shared shape of an interstitial screen's view model. Every concrete screen must
 * supply the four abstract text and image properties. The virtual properties carry defaults, and a
 * screen overrides them only when it needs them. The constructor checks two of its services for
 * null, keeps them in protected fields, and passes the rest to ViewModelBase.
 */
using System;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Interstitial.Base
{
    public abstract class InterstitialViewModelBase : ViewModelBase
    {
        protected readonly IDeviceInformations _deviceInformations;
        protected readonly IUniverseManager _universeManager;

        public abstract string TitleLabel { get; }
        public abstract string BundleImage { get; }
        public abstract string DescriptionHtmlLabel { get; }
        public abstract string CloseButtonLabel { get; }
        
        /// <summary>
        /// Virtual get-only auto-properties with no initializer read as null or false until a
        /// subclass overrides them, so a screen without an interaction button leaves this null.
        /// </summary>
        public virtual string InteractionButtonLabel { get; }
        
        public virtual string InteractionLabel { get; }
        
        public virtual bool InteractionLabelCenter { get; }
        
        /// <summary>
        /// Defaults to 140. Only this property and IsCloseButtonVisible, which defaults to true,
        /// start from a non-default value.
        /// </summary>
        public virtual int BundleImageHeightRequested { get; } = 140;
        
        public virtual bool IsRegularDescriptionLabel { get; }
        
        public virtual bool IsCloseButtonVisible { get; } = true;
        
        public virtual bool CanClosedTouchBackground { get; }
        
        public virtual AsyncCommand GoToStoreCommand { get; }

        protected InterstitialViewModelBase(
            IDeviceInformations deviceInformations,
            ILogoutService logoutService,
            IUniverseManager universeManager,
            ReferentialRepository referentialRepository,
            CacheRepository cacheRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService)
                : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // A null device information or universe manager throws ArgumentNullException here. The
            // base constructor has already received universeManager before this check runs.
            this._deviceInformations = deviceInformations ?? throw new ArgumentNullException(nameof(deviceInformations));
            this._universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
        }
    }
}
