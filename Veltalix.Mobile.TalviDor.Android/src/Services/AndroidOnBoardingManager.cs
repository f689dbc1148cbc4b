/*
 * Builds the ordered list of Android onboarding screens from flags supplied by the caller. The
 * preferences, universe and storage dependencies are only passed on to GeneralOnBoardingManager.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Xamarin.Essentials.Interfaces;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public class AndroidOnBoardingManager : GeneralOnBoardingManager, IOnBoardingManager
	{
		public AndroidOnBoardingManager(IPreferences preferences, IUniverseManager universeManager, ISecureStorage secureStorage) : base(preferences, universeManager, secureStorage)
		{
		}

		public async Task<List<ScreenName>> GetOnBoardingScreens(bool locationEnabledDeviceLevel, bool appLocationEnabled, bool inAppProvisioningAvailable, bool hasToShowGeneral, bool hasToShowInApp)
		{
			var result = new List<ScreenName>();
			// The location screens come first, each added only when its setting is off, followed
			// by the two home steps. For example, device location off, app location on, both show
			// flags true and provisioning available gives phone-location-disabled, home step 2,
			// home step 3, then in-app provisioning.
			if (hasToShowGeneral)
			{
				if (!locationEnabledDeviceLevel)
					result.Add(ScreenName.OnBoardingAndroidPhoneLocationDisabled);

				if (!appLocationEnabled)
					result.Add(ScreenName.OnBoardingAppLocationDisabled);

				result.Add(ScreenName.OnBoardingHomeStep2TR);
				result.Add(ScreenName.OnBoardingHomeStep3TR);
			}

			// On bools, the non-short-circuit & gives the same result as &&, so both flags must be
			// true.
			if (inAppProvisioningAvailable & hasToShowInApp)
				result.Add(ScreenName.OnBoardingInappprovDroid);

			return result;
		}
	}
}
