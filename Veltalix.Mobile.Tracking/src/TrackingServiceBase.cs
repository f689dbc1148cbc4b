/*
 * Implements the tracking contract by leaving the real work to abstract members; each async method
 * runs its synchronous counterpart on the thread pool through Task.Run.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Veltalix.Mobile.Tracking
{
    public abstract class TrackingServiceBase : ITrackingService
    {
        public void TrackEvent(string eventName, Dictionary<string, string> eventData)
        {
            Track(eventName, eventData);
        }

        public Task TrackEventAsync(string eventName, Dictionary<string, string> eventData)
        {
            // Exceptions from Track surface through the returned task, and the caller's dictionary
            // is passed by reference rather than copied.
            return Task.Run(() => TrackEvent(eventName, eventData));
        }

        public Task SetUserIdAsync(string userId)
        {
            return Task.Run(() => SetUserId(userId));
        }

        public Task SetUserPropertyAsync(string name, string value)
        {
            return Task.Run(() => SetUserProperty(name, value));
        }

        public abstract void Initialize();

        protected abstract void Track(string eventName, Dictionary<string, string> eventData);

        /// <summary>
        /// Public here, although the interface exposes only the async form.
        /// </summary>
        public abstract void SetUserId(string userId);

        public abstract void SetUserProperty(string name, string value);
    }
}
