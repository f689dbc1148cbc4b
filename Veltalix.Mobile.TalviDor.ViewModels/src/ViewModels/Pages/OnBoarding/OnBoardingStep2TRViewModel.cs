using System.Collections.Generic;

using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    /// <seealso cref="Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding.Base.OnBoardingViewModelBase" />
    public class OnBoardingStep2TRViewModel : OnBoardingViewModelBase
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
        public override string BundleImage => "on_boarding_background_step2";

        /// <summary>
        /// Gets the title label.
        /// </summary>
        /// <value>
        /// The title label.
        /// </value>
        public override string TitleLabel => Strings.FI_Step_Two_Title;

        /// <summary>
        /// Gets the description HTML label.
        /// </summary>
        /// <value>
        /// The description HTML label.
        /// </value>
        public override string DescriptionHtmlLabel => Strings.FI_Step_Two_Desc;

        /// <summary>
        /// This step has no controls. Each read returns a fresh empty list, never null, so callers
        /// can enumerate it without a check.
        /// </summary>
        public override List<OnBoardingElementModel> Controls => new List<OnBoardingElementModel>();

        /// <summary>
        /// Both dependencies go to the base unchanged.
        /// </summary>
        public OnBoardingStep2TRViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager){}
    }
}
