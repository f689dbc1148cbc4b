/*
 * Supplies the iOS screen shown when location is off for the whole phone. Images, title and the
 * description come from the abstract base it derives from; this class adds only the control list:
 * four buttons, each carrying a settings model made of a key and an instruction text, listed in
 * declaration order.
 */
using System.Collections.Generic;

using Veltalix.Mobile.TalviDor.Localization;
using Veltalix.Mobile.TalviDor.Models.DTO.OnBoarding;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.OnBoarding
{
    public class OnBoardingIosPhoneLocationDisabledViewModel : OnBoardingGeneralPhoneLocationDisabledViewModel
    {
        /// <summary>
        /// Passes both services straight to the base constructor and keeps no state of its own.
        /// </summary>
        public OnBoardingIosPhoneLocationDisabledViewModel(IDeviceInformations deviceInformations, IUniverseManager universeManager) : base(deviceInformations, universeManager){ }

        public override List<OnBoardingElementModel> Controls
        {
            get
            {
                // A new list is built on each read, so changes to a returned list or its entries
                // are not seen by later reads; a caller that needs a stable set must keep its own
                // reference.
                return new List<OnBoardingElementModel>
                {
                    new OnBoardingElementModel((ControlType.Button, Strings.Geoloc_App_Request , OnBoardingElementType.Default))
                    {
                        // Every entry shares the same label, control type and element type Default.
                        // Only the Data model tells the steps apart.
                        Data = new OnBoardingSettingsModel("device_settings", "Ouvrez l'application Réglages")
                    },
                     new OnBoardingElementModel((ControlType.Button, Strings.Geoloc_App_Request , OnBoardingElementType.Default))
                    {
                        Data = new OnBoardingSettingsModel("privacy_settings", "Sélectionnez \"Confidentialité\"")
                    },
                      new OnBoardingElementModel((ControlType.Button, Strings.Geoloc_App_Request , OnBoardingElementType.Default))
                    {
                        Data = new OnBoardingSettingsModel("location_settings", "Sélectionnez \"Service de localisation\"")
                    },
                       new OnBoardingElementModel((ControlType.Button, Strings.Geoloc_App_Request , OnBoardingElementType.Default))
                    {
                        Data = new OnBoardingSettingsModel("switch_toggled","Activez l'option \"Service de localisation\"")
                    }
                };
            }
        }
    }
}
