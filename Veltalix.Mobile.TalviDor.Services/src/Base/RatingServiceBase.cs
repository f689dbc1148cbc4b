/*
 * Decides when to prompt for an app rating and sends rating feedback as a support ticket.
 * ShouldAskForRating reloads its state from Preferences on every call. It counts at most one day
 * per calendar day and flags a prompt once the count reaches the remote-configured threshold.
 * ResetCounters, CompleteRating and ResetVersionFromConfigIfNeeded rewrite the same keys. The
 * fields only cache stored values; Preferences is the source of truth.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Veltalix.Mobile.TalviDor.Services.Base
{
    using Veltalix.Mobile.TalviDor.Models.DTO.Zendesk;
    using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
    using Veltalix.Mobile.TalviDor.Services.Interfaces;
    using Newtonsoft.Json;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    public abstract class RatingServiceBase : IRatingService
    {
        /// <summary>
        /// Preferences keys for the persisted rating state. Renaming one makes its stored value
        /// unreachable, so that part of the state restarts from its default.
        /// </summary>
        private const string RATING_COUNTER_KEY = "RatingCounter";
        private const string RATING_COMPLETE_KEY = "RatingcIsComplete";
        private const string RATING_ISDISPLAY_KEY = "RatingIsDisplay";
        private const string RATING_LAST_DISPLAY_KEY = "RatingLastDisplay";
        private const string RATING_LAST_COUNTER_UPDATE_KEY = "LastUpdateCounter";
        private const string RATING_LAST_CONFIG_RESET_VERSION = "LastRatingResetVersion";

        private readonly UserRepository userRepository;
        private readonly ILogService logService;
        private readonly IAnalyticsService analyticsService;
        private Version requestedResetVersion;
        private Version lastConfigResetVersion = new Version(0, 0);
        private int ratingCounter;
        private bool ratingIsComplete;
        private bool ratingIsDisplay;
        private DateTime ratingLastDisplay;
        private DateTime lastCounterUpdate;

        public RatingServiceBase(UserRepository userRepository, ILogService logService, IAnalyticsService analyticsService)
        {
            this.userRepository = userRepository;
            this.logService = logService;
            this.analyticsService = analyticsService;
        }

        public abstract void OpenSystemRating();
        /// <summary>
        /// Returns true at most once per prompt cycle. Example with LaunchDaysBeforeRating 3 on a
        /// fresh install: day one sets the counter to 1, day two to 2, and day three to 3,
        /// returning true and storing today as the display date. Later calls return false until
        /// more than DelayForRating days have passed. At that point ResetCounters restarts the
        /// count at 1, but that call still returns false.
        /// </summary>
        public bool ShouldAskForRating()
        {
            this.ratingCounter = Preferences.Get(RATING_COUNTER_KEY, 0);
            this.ratingIsComplete = Preferences.Get(RATING_COMPLETE_KEY, false);
            this.ratingIsDisplay = Preferences.Get(RATING_ISDISPLAY_KEY, false);
            this.ratingLastDisplay = Preferences.Get(RATING_LAST_DISPLAY_KEY, default(DateTime));
            this.lastCounterUpdate = Preferences.Get(RATING_LAST_COUNTER_UPDATE_KEY, default(DateTime));

            if (this.ratingIsComplete)
                return false;

            // Because of <=, the counter can go one past the threshold while a prompt is pending.
            // The date check stops repeated launches on one day from counting twice; a never-set
            // default date is always before today.
            if (this.ratingCounter <= ExpiringInstances.RemoteConfigInstance.LaunchDaysBeforeRating && this.lastCounterUpdate < DateTime.Today)
            {
                this.ratingCounter++;
                this.lastCounterUpdate = DateTime.Today;
                Preferences.Set(RATING_COUNTER_KEY, this.ratingCounter);
                Preferences.Set(RATING_LAST_COUNTER_UPDATE_KEY, this.lastCounterUpdate);
            }

            if (this.ratingIsDisplay)
            {
                // The reset leaves the display date and last counter update unchanged.
                if (this.ratingLastDisplay.AddDays(ExpiringInstances.RemoteConfigInstance.DelayForRating) < DateTime.Today)
                {
                    this.ResetCounters();
                }
                return false;
            }

            if (this.ratingCounter >= ExpiringInstances.RemoteConfigInstance.LaunchDaysBeforeRating)
            {
                this.ratingIsDisplay = true;
                this.ratingLastDisplay = DateTime.Today;
                Preferences.Set(RATING_ISDISPLAY_KEY, this.ratingIsDisplay);
                Preferences.Set(RATING_LAST_DISPLAY_KEY, this.ratingLastDisplay);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws if resetVersion is null or not a valid version string. The reset runs only when
        /// the running app version equals the requested one and that version has not been recorded
        /// yet, so it happens once per configured version. Version equality compares every
        /// component, so 2.1 does not equal 2.1.0.
        /// </summary>
        public void ResetVersionFromConfigIfNeeded(string resetVersion)
        {
            this.requestedResetVersion = new Version(resetVersion);

            // A missing key reads as an empty string, which fails to parse. On failure TryParse
            // writes null into the field, so 0.0 is restored.
            if (!Version.TryParse(Preferences.Get(RATING_LAST_CONFIG_RESET_VERSION, string.Empty), out this.lastConfigResetVersion))
                this.lastConfigResetVersion = new Version(0, 0);

            if (AppInfo.Version == this.requestedResetVersion && this.lastConfigResetVersion != this.requestedResetVersion)
            {
                this.ResetCounters();
                Preferences.Set(RATING_LAST_CONFIG_RESET_VERSION, resetVersion);
            }
        }
        /// <summary>
        /// Restarts the count at 1 rather than 0. It also clears completion, so a finished rating
        /// can be requested again.
        /// </summary>
        public void ResetCounters()
        {
            this.ratingCounter = 1;
            this.ratingIsComplete = false;
            this.ratingIsDisplay = false;
            Preferences.Set(RATING_COUNTER_KEY, this.ratingCounter);
            Preferences.Set(RATING_COMPLETE_KEY, this.ratingIsComplete);
            Preferences.Set(RATING_ISDISPLAY_KEY, this.ratingIsDisplay);
        }

        /// <summary>
        /// After this call, ShouldAskForRating returns false until ResetCounters runs.
        /// </summary>
        public void CompleteRating()
        {
            this.ratingIsComplete = true;
            Preferences.Set(RATING_COMPLETE_KEY, this.ratingIsComplete);
        }

        /// <summary>
        /// Posts the feedback as a Zendesk ticket whose requester e-mail and name both come from
        /// the user identifier. A null reason becomes an empty tag, and the subject then ends right
        /// after its prefix.
        /// </summary>
        public async Task SendComment(string reason, string comment)
        {
            try
            {

                using (var httpClient = new HttpClient())
                {
                    //  Create a new Zendesk ticket
                    //  And fill the ticket information
                    var zendeskTicket = new ZendeskTicket
                    {
                        Ticket = new ZendeskTicketBody
                        {
                            Subject = "Comment app: " + reason,
                            Requester = new ZendeskRequester
                            {
                                Email = this.userRepository.UserIdentifier,
                                Name = this.userRepository.UserIdentifier
                            },
                            Comment = new ZendeskTicketComment
                            {
                                Body = comment
                            },
                            CustomFields = new List<ZendeskCustomField>() {
                                new ZendeskCustomField
                                {
                                    Id = 45335205,
                                    Value = "user_talvidorapp"
                                }
                            },
                            TicketFormId = "114094003613",
                            Tags = new List<string> { reason ?? "", "AppRating", DeviceInfo.Platform.ToString() }
                        }
                    };

                    //  Configure the HttpClient
                    //  Set the URL to the Zendesk ticket API
                    //  Build the authentication credentials to the Zendesk API
                    //  Serialize the Zendesk ticket to JSON
                    httpClient.BaseAddress = new Uri(Instances.InAppConfig.HelpEndpoint);
                    // The ticket is posted to an empty relative URI, which targets BaseAddress
                    // itself, so HelpEndpoint must be the full ticket URL. Basic credentials are
                    // "identifier:key", ASCII-encoded and then Base64-encoded.
                    var authUsername = Instances.InAppConfig.HelpIdentifier;
                    var authPassword = Instances.InAppConfig.HelpApiKey;
                    var authHeaderValue = System.Text.Encoding.ASCII.GetBytes($"{authUsername}:{authPassword}");
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authHeaderValue));
                    var zendeskTicketJson = JsonConvert.SerializeObject(zendeskTicket);

                    //  Use HttpClient to create a new ticket on Zendesk
                    var response = await httpClient.PostAsync(string.Empty, new StringContent(zendeskTicketJson, Encoding.UTF8, "application/json"));
                    // A rejected request is only logged; the caller is not told.
                    if (!response.IsSuccessStatusCode)
                    {
                        await this.logService.LogHttpError(response);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including network failures, is reported here and swallowed.
                this.analyticsService.TrackError(e);
            }
        }
    }
}
