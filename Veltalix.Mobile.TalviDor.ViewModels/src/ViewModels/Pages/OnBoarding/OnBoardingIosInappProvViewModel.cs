using System.Collections.Generic;

using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    /// <seealso cref="Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base.OnBoardingViewModelBase" />
    public class OnBoardingIosInappprovViewModel : OnBoardingViewModelBase
    {
        /// <summary>
        /// Dependencies pass to the base unchanged.
        /// </summary>
        public OnBoardingIosInappprovViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager){}

        /// <summary>
        /// Gets the background image.
        /// </summary>
        /// <value>
        /// The background image.
        /// </value>
        public override string BackgroundImage => "on_boarding_background";

        /// <summary>
        /// Gets the bundle image.
        /// </summary>
        /// <value>
        /// The bundle image.
        /// </value>
        public override string BundleImage => "onboarding_inappprov";

        /// <summary>
        /// Gets the title label.
        /// </summary>
        /// <value>
        /// The title label.
        /// </value>
        public override string TitleLabel => string.Empty;

        /// <summary>
        /// Gets the description HTML label.
        /// </summary>
        /// <value>
        /// The description HTML label.
        /// </value>
        public override string DescriptionHtmlLabel => string.Empty;

        /// <summary>
        /// Title and description are empty, so this single Text control carries the whole message
        /// of the step. Its element type is None, so it triggers no action.
        /// </summary>
        public override List<OnBoardingElementModel> Controls
        {
            get
            {
                // A fresh list is returned on each read, so callers cannot change the step's
                // controls through it.
                return new List<OnBoardingElementModel>
                {
                    new OnBoardingElementModel((ControlType.StaticText, Strings.OnBoarding_Inapprov_msg_ios, OnBoardingElementType.Default)),
                };
            }
        }
    }
}
