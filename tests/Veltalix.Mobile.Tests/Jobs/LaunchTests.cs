/*
 * Checks what a launch shows, and how a remote configuration whose cache time is up behaves.
 * LaunchTests only reads the first screen of a phone process. RemoteConfigurationTests boots the
 * app in this process on HereServers, to reach its static ExpiringInstances and the
 * CacheRepository in its container, so it runs alone in InProcess.
 */
using System;
using System.Threading;
using GalaSoft.MvvmLight.Ioc;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchShowsThePreConnectionButtonsOnceTheRemoteConfigurationIsRead()
        {
            using var phone = new PhoneSession();

            // Start returns once the phone has settled on its first screen, after the remote
            // configuration has been read.
            var screen = phone.Start();

            Assert.Contains("== PreConnectionActivity ==", screen);
            Assert.Contains("connectButton: \"Se connecter\"", screen);
            Assert.Contains("createButton: \"Créer un compte\"", screen);
            Assert.Contains("frenchButton: \"FR\"", screen);
            Assert.Contains("dutchButton: \"NL\"", screen);
            // The phone's screen output is checked for the word "crashed".
            Assert.DoesNotContain("crashed", screen);
        }
    }

    /// <summary>The remote configuration once its time in the cache is up, read through the app running in this process.</summary>
    [Collection(nameof(InProcess))]
    public class RemoteConfigurationTests
    {
        [Fact]
        public void AnExpiredRemoteConfigurationStaysReadableWhileItIsFetchedAgain()
        {
            using var phone = new PhoneSession(servers: PhoneSession.HereServers);
            phone.Start();
            phone.StartHere();
            var config = ExpiringInstances.RemoteConfigInstance;
            // Deleting the cache entry makes the configuration count as expired.
            SimpleIoc.Default.GetInstance<CacheRepository>().Delete(config.CacheKey);

            // The same instance is still returned, so readers are not left without a
            // configuration.
            Assert.Same(config, ExpiringInstances.RemoteConfigInstance);
            // The key reappears in the cache once the configuration has been fetched again; the
            // test allows ten seconds.
            Assert.True(SpinWait.SpinUntil(() => CacheRepository.KeyExists(config.CacheKey), TimeSpan.FromSeconds(10)));
        }
    }
}
