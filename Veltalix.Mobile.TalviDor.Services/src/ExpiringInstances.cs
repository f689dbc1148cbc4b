using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Exceptions.Config;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;

namespace Veltalix.Mobile.TalviDor.Services
{
    /// <summary>
    /// Process-wide cache of the remote config; it is refreshed once its cache key has expired in
    /// CacheRepository.
    /// </summary>
    public class ExpiringInstances
    {
        private static RemoteConfig instance;
        private static bool isRefreshing;

        public static RemoteConfig RemoteConfigInstance
        {
            get
            {
                // An expired entry starts one background refresh at a time but still returns the
                // old instance, so callers may see stale data while a fetch is running. The fetch's
                // own analytics events read this getter too, and start no other refresh.
                if (instance != null && !isRefreshing && CacheRepository.KeyExists(instance.CacheKey) == false)
                {
                    isRefreshing = true;
                    TaskUtilities.FireAndForgetSafeAsync(InitOrRefreshRemoteConfig(),
                        SimpleIoc.Default.GetInstance<IErrorHandler>());
                }

                return instance;
            }
        }

        private static ReferentialRepository _referentialRepository;

        public static async Task InitOrRefreshRemoteConfig()
        {
            try
            {
                // The old instance stays readable during the fetch, and after it if the fetch throws.
                GetReferentialRepository();
                var response = await _referentialRepository.GetRemoteConfig();
                if (response.HasError)
                {
                    var details = "";

                    if(response.Errors != null)
                        details = string.Join(" | ", response.Errors);

                    throw new RemoteConfigException("Remote config has error " + details);
                }

                if(response.Data == null)
                    throw new RemoteConfigException("Remote config data is null");

                // The repository is released only on success; after an error it stays cached for the
                // next attempt.
                ReleaseReferentialRepository();
                instance = response.Data;
            }
            finally
            {
                // The next read of an expired entry may start a refresh again, also after a failed one.
                isRefreshing = false;
            }
        }

        private static void GetReferentialRepository()
        {
            if (_referentialRepository == null)
                _referentialRepository = (ReferentialRepository)SimpleIoc.Default
                    .GetInstance(typeof(ReferentialRepository));
        }

        private static void ReleaseReferentialRepository()
        {
            _referentialRepository = null;
        }
    }
}
