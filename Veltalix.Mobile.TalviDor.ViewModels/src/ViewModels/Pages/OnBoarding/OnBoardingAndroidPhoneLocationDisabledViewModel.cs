/*
 * Android variant of the phone-location-disabled onboarding page: it replaces the base control
 * list with one static geolocation request text and hands its services to the base unchanged.
 */
using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    public class OnBoardingAndroidPhoneLocationDisabledViewModel : OnBoardingGeneralPhoneLocationDisabledViewModel
    {

        public override List<OnBoardingElementModel> Controls
        {
            get
            {
                // Builds a new one-item list on every read, so changes made to a returned list are
                // not kept.
                return new List<OnBoardingElementModel>
                {
                   new OnBoardingElementModel((ControlType.StaticText, Strings.Geoloc_Phone_Request,OnBoardingElementType.Geolocation))
                };
            }
        }

        public OnBoardingAndroidPhoneLocationDisabledViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager)
        {
        }
    }
}
