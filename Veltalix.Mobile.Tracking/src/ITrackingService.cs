/*
 * Contract for sending named events with string key-value data and for setting a user ID and named
 * user properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Veltalix.Mobile.Tracking
{
    public interface ITrackingService
    {
        void Initialize();

        Task TrackEventAsync(string eventName, Dictionary<string, string> eventData);

        Task SetUserIdAsync(string userId);

        void SetUserProperty(string name, string value);

        Task SetUserPropertyAsync(string name, string value);
    }
}
