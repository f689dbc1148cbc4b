/*
 * Supplies analytics services with a user-id property bag and masks e-mail addresses in event
 * names. SetUserId stores the id that AnalyticsProperties later reports, and CensorEventName reads
 * the remote configuration on every call.
 */
using System;
using System.Collections.Generic;

namespace Veltalix.Mobile.TalviDor.Services.Base
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using Veltalix.Mobile.TalviDor.Services.Interfaces;

    public abstract class AnalyticsServiceBase
    {
        #region Fields

        private string _userId;

        #endregion Fields

        public void SetUserId(string userId)
        {
            this._userId = userId;
        }

        /// <summary>
        /// Builds a new dictionary on each read, so callers may add entries freely. The value stays
        /// null until SetUserId runs.
        /// </summary>
        protected IDictionary<string, string> AnalyticsProperties
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "UserID", this._userId }
                };
            }
        }

        protected string CensorEventName(string uncensoredEventName)
        {
            if (ExpiringInstances.RemoteConfigInstance != null)
            {
                if (!ExpiringInstances.RemoteConfigInstance.EnableExtraLogging && uncensoredEventName.Contains("@"))
                {
                    // Masks the local part except its first and last characters. For example, an
                    // eight-character local part keeps two characters and gets six asterisks.
                    // Masking only happens when extra logging is off; with no remote config the
                    // name passes through unchanged.
                    return Regex.Replace(uncensoredEventName, "(?<=[\\w]{1})[\\w-\\._\\+%]*(?=[\\w]{1}@)", m => new string('*', m.Length));
                }
            }
            return uncensoredEventName;
        }
    }
}
