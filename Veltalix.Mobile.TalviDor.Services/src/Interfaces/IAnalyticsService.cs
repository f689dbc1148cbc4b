namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AppCenter.Crashes;

    /// <summary>
    /// Deals with analytics operations.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Sets user identifier.
        /// </summary>
        /// <param name="userId">User identifier.</param>
        void SetUserId(string userId);

        /// <summary>
        /// Tracks generic events.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        void TrackEvent(string eventName);

        /// <summary>
        /// Tracks errors.
        /// </summary>
        /// <param name="exception">Exception.</param>
        /// <param name="properties">Properties.</param>
        /// <param name="attachments">Attachments.</param>
        void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments);
    }
}
