/*
 * Extends the general onboarding contract with a call that builds a list of onboarding screen
 * names from five boolean conditions, including both show flags.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.Enums;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface IOnBoardingManager : IGeneralOnBoardingManager
    {
        Task<List<ScreenName>> GetOnBoardingScreens(bool locationEnabledDeviceLevel, bool appLocationEnabled, bool inAppProvisioningAvailable, bool hasToShowGeneral, bool hasToShowInApp);
    }
}
