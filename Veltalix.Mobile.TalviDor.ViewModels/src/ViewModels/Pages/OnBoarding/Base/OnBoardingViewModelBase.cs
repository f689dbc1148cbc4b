/*
 * Abstract base for a single onboarding page model. Subclasses supply the background and main
 * images, the title, the HTML description and the list of element controls, while the base holds
 * the device information and universe manager they can use.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base
{
    public abstract class OnBoardingViewModelBase
    {
        protected readonly IDeviceInformations _deviceInfo;
        protected readonly IUniverseManager _universeManager;
        public abstract string BackgroundImage { get; }
        public abstract string BundleImage { get; }
        public abstract string TitleLabel { get; }
        public abstract string DescriptionHtmlLabel { get; }
        public abstract List<OnBoardingElementModel> Controls { get; }

        protected OnBoardingViewModelBase(IDeviceInformations deviceInfo, IUniverseManager universeManager)
        {
            // Both services are required; a null argument throws ArgumentNullException when the
            // page model is built.
            _deviceInfo = deviceInfo ?? throw new ArgumentNullException(nameof(deviceInfo));
            _universeManager = universeManager ?? throw new ArgumentNullException(nameof(universeManager));
        }
    }
}
