/*
 * Holds one app-wide InAppConfiguration, loaded lazily from the IConfigurationProvider registered
 * in SimpleIoc.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services
{
    public class Instances
    {
        private static InAppConfiguration inAppConf;
        private static IConfigurationProvider configurationProvider;

        public static InAppConfiguration InAppConfig
        {
            get
            {
                // Until the load finishes the getter returns null, and each read while the value
                // is null starts another background load with the resolved error handler.
                if (inAppConf == null)
                {
                    TaskUtilities.FireAndForgetSafeAsync(InitOrRefreshInAppConfig(),
                        SimpleIoc.Default.GetInstance<IErrorHandler>());
                }

                return inAppConf;
            }
        }

        public static async Task InitOrRefreshInAppConfig()
        {
            GetConfigurationProvider();
            // An already loaded value is kept, so calling this method again does not reload it.
            if (inAppConf == null)
                inAppConf = await configurationProvider.GetAsync(CancellationToken.None);
        }

        private static void GetConfigurationProvider()
        {
            // The provider is resolved once and cached in the static field.
            if (configurationProvider == null)
                configurationProvider = (IConfigurationProvider)SimpleIoc.Default
                    .GetInstance(typeof(IConfigurationProvider));
        }
    }
}
