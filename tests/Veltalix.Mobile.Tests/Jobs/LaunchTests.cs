using Xunit;

namespace Veltalix.Mobile.Tests.Jobs
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchShowsThePreConnectionButtonsOnceTheRemoteConfigurationIsRead()
        {
            using var phone = new PhoneSession();

            // Start returns the first screen once the remote configuration is read.
            var screen = phone.Start();

            Assert.Contains("== PreConnectionActivity ==", screen);
            Assert.Contains("connectButton: \"Se connecter\"", screen);
            Assert.Contains("createButton: \"Créer un compte\"", screen);
            Assert.Contains("frenchButton: \"FR\"", screen);
            Assert.Contains("dutchButton: \"NL\"", screen);
            // A crash would show in the dump instead of the buttons.
            Assert.DoesNotContain("crashed", screen);
        }
    }
}
