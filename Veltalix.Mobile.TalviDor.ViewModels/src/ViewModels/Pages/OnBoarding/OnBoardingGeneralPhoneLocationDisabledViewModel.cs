using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    /// <summary>
    /// Shared base for the step shown when the phone's location service is off. Images, title and
    /// message are fixed here. Controls is not overridden, so each platform subclass supplies its
    /// own list of steps.
    /// </summary>
    public abstract class OnBoardingGeneralPhoneLocationDisabledViewModel : OnBoardingViewModelBase
    {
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
        public override string BundleImage => "on_boarding_background_step1";

        /// <summary>
        /// Gets the title label.
        /// </summary>
        /// <value>
        /// The title label.
        /// </value>
        public override string TitleLabel => Strings.FI_Step_one_Title;

        /// <summary>
        /// Gets the description HTML label.
        /// </summary>
        /// <value>
        /// The description HTML label.
        /// </value>
        public override string DescriptionHtmlLabel => Strings.GpsDisabledOnTheDeviceMessage;

        /// <summary>
        /// The constructor passes both dependencies straight to the base and adds nothing.
        /// </summary>
        public OnBoardingGeneralPhoneLocationDisabledViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager){ }
    }
}
