/*
 * Exercises what the services take from outside: claims read from an id token's payload, settings
 * parsed from configuration JSON, the error screen chosen for an exception, and a cache whose
 * expired entries stay readable until it is initialized again. The cache test works in a new
 * temporary directory on each run.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.Cache;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Models.Exceptions;
using Veltalix.Mobile.TalviDor.Services;
using Veltalix.Mobile.TalviDor.Services.Extensions;
using Veltalix.Mobile.TalviDor.Services.Login;
using Xunit;

namespace Veltalix.Mobile.Tests
{
    /// <summary>
    /// What the services read from the servers and keep: the id token's claims, the
    /// configuration file and the cache with its expiry.
    /// </summary>
    public class ServiceDataTests
    {
        /// <summary>
        /// Builds a base64url segment as used in a JWT: standard base64 with the trailing '='
        /// padding removed, and '+' and '/' swapped for '-' and '_'.
        /// </summary>
        private static string Base64Url(string json)
            => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        /// <summary>
        /// The payload is 32 characters plus the username, so "jan" loses one padding character and
        /// "ab" loses two; the decoder must restore the padding before reading.
        /// </summary>
        [Theory]
        [InlineData("jan")]
        [InlineData("marie.dubois@example.com")]
        [InlineData("ab")]
        public void IdTokenGivesUsernameAndExpiryWhateverItsPadding(string username)
        {
            var token = Base64Url("{\"alg\":\"HS256\"}") + "." + Base64Url($"{{\"username\":\"{username}\",\"exp\":1767225600}}") + ".sig";

            Assert.Equal(username, token.DecodeUsernameFromJwtToken());
            // The expiry comes back as the same number that was written into the payload.
            Assert.Equal(1767225600, token.DecodeExpiresAtFromJwtToken());
        }

        [Fact]
        public async Task ConfigurationIsReadUnderItsJsonNames()
        {
            // The provider reads its JSON from the supplied delegate, and the value under
            // helpBackOfficeUrlApi comes out as HelpEndpoint, so the property and JSON names
            // differ.
            var provider = new ConfigurationProvider(() => "{\"BaseAddress\":\"http://127.0.0.1:5080/beneficiary/\",\"helpBackOfficeUrlApi\":\"http://127.0.0.1:5080/helpdesk\",\"ednConnectTargetEkivita\":\"veltalix-eshop\",\"balanceCacheDurationMins\":\"5\"}");

            var configuration = await provider.GetAsync(CancellationToken.None);

            Assert.Equal("http://127.0.0.1:5080/beneficiary/", configuration.BaseAddress);
            Assert.Equal("http://127.0.0.1:5080/helpdesk", configuration.HelpEndpoint);
            Assert.Equal("veltalix-eshop", configuration.EdnConnectTargetEkivita);
            // The cache duration stays the string "5", not a number.
            Assert.Equal("5", configuration.BalanceCacheDurationMins);
        }

        [Fact]
        public void ErrorPicksItsScreenWrappedOrNot()
        {
            // For a DataLoadException the inner exception decides the screen, and any other inner
            // type falls back to ServiceError.
            Assert.Equal(ScreenName.NetworkError, new DataLoadException("load", new NetworkException("down")).GetErrorType());
            Assert.Equal(ScreenName.ErrorSessionExpired, new DataLoadException("load", new AuthorizationExpiredException()).GetErrorType());
            Assert.Equal(ScreenName.ServiceError, new DataLoadException("load", new InvalidOperationException()).GetErrorType());
            Assert.Equal(ScreenName.LoginError, new AuthenticationException().GetErrorType());
            // An unwrapped HttpRequestException gets UnknownError, not NetworkError.
            Assert.Equal(ScreenName.UnknownError, new HttpRequestException().GetErrorType());
        }

        [Fact]
        public async Task ExpiredEntryStaysReadableUntilTheNextStartClearsIt()
        {
            // Points XDG_DATA_HOME at a new directory named with a GUID, so nothing from earlier
            // runs can be found there.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "veltalix-tests-" + Guid.NewGuid().ToString("N"))).FullName);
            var cache = new CacheRepository();
            cache.Initialize("tests");
            await cache.InsertDataAsync("fresh", "kept", TimeSpan.FromMinutes(5), CancellationToken.None);
            // A negative duration makes the entry expired as soon as it is inserted.
            await cache.InsertDataAsync("stale", "old", TimeSpan.FromMinutes(-1), CancellationToken.None);

            Assert.False(cache.IsExpired("fresh"));
            Assert.True(cache.IsExpired("stale"));
            // Expiry alone does not hide an entry: the stale value is still returned as found.
            Assert.Equal((true, "old"), await cache.GetDataAsync<string>("stale", CancellationToken.None));

            // Initializing again under the same name drops the expired entry and keeps the fresh
            // one.
            cache.Initialize("tests");

            Assert.Equal((false, (string)null), await cache.GetDataAsync<string>("stale", CancellationToken.None));
            Assert.Equal((true, "kept"), await cache.GetDataAsync<string>("fresh", CancellationToken.None));
        }
    }
}
