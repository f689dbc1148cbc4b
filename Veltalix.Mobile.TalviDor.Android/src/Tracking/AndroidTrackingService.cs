using System.Collections.Generic;
using System.Linq;
using Android.Util;

namespace Veltalix.Mobile.Tracking.Android
{
    /// <summary>
    /// Tracks to the device log: each event with its data, and the user id and properties it is tagged with.
    /// </summary>
    public class AndroidTrackingService : TrackingServiceBase
    {
        private const string Tag = "Tracking";
        private readonly Dictionary<string, string> _userProperties = new Dictionary<string, string>();
        private string _userId;

        public override void Initialize() => Log.Info(Tag, "initialized");

        protected override void Track(string eventName, Dictionary<string, string> eventData)
            => Log.Info(Tag, $"{eventName} user={_userId} {string.Join(", ", (eventData ?? new Dictionary<string, string>()).Concat(_userProperties).Select(p => p.Key + "=" + p.Value))}");

        public override void SetUserId(string userId) => _userId = userId;

        public override void SetUserProperty(string name, string value)
        {
            lock (_userProperties)
            {
                _userProperties[name] = value;
            }
        }
    }
}
