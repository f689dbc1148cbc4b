/*
 * Writes analytics events and errors to the Android log and then sends them to App Center. Event
 * names go through CensorEventName from the base class before they are logged and tracked. Errors
 * first merge any caller properties into the shared AnalyticsProperties, which both methods send
 * with each call.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Services.Base;
using Veltalix.Mobile.TalviDor.Services.Extensions;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Veltalix.Mobile.Tracking;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
	public class AndroidAnalyticsService : AnalyticsServiceBase, IAnalyticsService
	{
		public void TrackEvent(string eventName)
		{
			var cleanedEventName = CensorEventName(eventName);

			// If writing to the log fails, that failure is reported to Crashes and the event is
			// still sent to Analytics below.
			try
			{
				global::Android.Util.Log.Info(string.Empty, cleanedEventName);
			}
			catch (System.Exception ex)
			{
				Crashes.TrackError(ex);
			}

			Analytics.TrackEvent(cleanedEventName, AnalyticsProperties);
		}

		public void TrackError(Exception exception, IDictionary<string, string> properties = null, params Microsoft.AppCenter.Crashes.ErrorAttachmentLog[] attachments)
		{
			if (properties != null)
				AnalyticsProperties.Merge(properties);

			// A logging failure is reported as its own error, and the original exception is still
			// tracked afterwards.
			try
			{
				if (exception != null)
					global::Android.Util.Log.Error("", exception.ToFullBlownString());

				if (properties != null)
					global::Android.Util.Log.Error("", AnalyticsProperties.ToReadable());
			}
			catch (System.Exception ex)
			{
				Crashes.TrackError(ex, AnalyticsProperties);
			}

			Crashes.TrackError(exception, AnalyticsProperties, attachments);
		}
    }
}
