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
    public class OnBoardingAppLocationDisabledViewModel : OnBoardingViewModelBase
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
        public override string DescriptionHtmlLabel => Strings.NoLocationPermissionForTheAppMessage;

        /// <summary>
        /// A new list is built on every read, so changes a caller makes to the returned list are
        /// not kept, and two reads never share an instance.
        /// </summary>
        public override List<OnBoardingElementModel> Controls
        {
            get
            {
                // One outlined button, of element type Notification.
                return new List<OnBoardingElementModel>
                {
                    new OnBoardingElementModel((ControlType.Button, Strings.Geoloc_App_Request, OnBoardingElementType.Notification))
                };
            }
        }

        /// <summary>
        /// Both dependencies go to the base unchanged. This step adds no state of its own.
        /// </summary>
        public OnBoardingAppLocationDisabledViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager){}
    }
}
