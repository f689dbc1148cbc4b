/*
 * Describes one Android onboarding page about in-app provisioning. It gives fixed background and
 * bundle image names, blanks the title and HTML description, and exposes one control row built
 * from the localized Android message. Device and universe services go to the base class.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    public class OnBoardingAndroidInappprovViewModel : OnBoardingViewModelBase
    {
        private readonly IPreferences _preferences;
        private SyncCommand _registerOnBoardingCommand;
        private string _preferenceValue;

        public OnBoardingAndroidInappprovViewModel(IPreferences preference,
            IDeviceInformations deviceInformations,
            IUniverseManager universeManager)
            : base(deviceInformations, universeManager)
        {
            // The base constructor has already run by the time this check throws on a null
            // preferences service.
            _preferences = preference ?? throw new ArgumentNullException(nameof(preference));
        }

        public override string BackgroundImage => "on_boarding_background";

        public override string BundleImage => "onboarding_inappprov";

        /// <summary>
        /// The title and the HTML description are left empty, so all the text comes from the single
        /// in-app provisioning row in Controls, whose button adds the card to Google Pay.
        /// </summary>
        public override string TitleLabel => string.Empty;

        public override string DescriptionHtmlLabel => string.Empty;

        /// <summary>
        /// The property is expression-bodied, so every read builds a fresh one-element list, and
        /// changes a caller makes to it are lost on the next read.
        /// </summary>
        public override List<OnBoardingElementModel> Controls => new List<OnBoardingElementModel>()
        {
            new OnBoardingElementModel((ControlType.Inappprov, Strings.OnBoarding_Inapprov_msg_droid, OnBoardingElementType.Default)),
        };
    }
}
