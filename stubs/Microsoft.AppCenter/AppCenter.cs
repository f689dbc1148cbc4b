// Plain stand-in for Microsoft App Center (AppCenter, Analytics, Crashes), called members only: instead of sending
// analytics events and error reports to the service, it appends them to a log file in the user's local data folder
// (the app's files on a phone). As with the real SDK, nothing is recorded before AppCenter.Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly object Lock = new object();
        private static string _userId;

        internal static bool Started { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Started = true;
            Write("start", string.Join(", ", services.Select(s => s.Name)));
        }

        public static void SetUserId(string userId)
        {
            _userId = userId;
            Write("user", userId);
        }

        internal static void Write(string kind, string text)
        {
            lock (Lock)
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppCenter");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "appcenter.log"), $"{DateTime.UtcNow:O} [{kind}] {(_userId == null ? "" : "(" + _userId + ") ")}{text}{Environment.NewLine}");
            }
        }

        internal static string Describe(IDictionary<string, string> properties)
            => properties == null || properties.Count == 0 ? string.Empty : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (AppCenter.Started)
            {
                AppCenter.Write("event", name + AppCenter.Describe(properties));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (AppCenter.Started)
            {
                AppCenter.Write("error", exception.GetType().Name + ": " + exception.Message + AppCenter.Describe(properties));
            }
        }
    }

    public class ErrorAttachmentLog
    {
    }
}
