// Stand-in for Plugin.StoreReview: the app store's in-app review prompt. Each request is recorded (time, test mode) in
// Requests, for the device host, and as a line of store-review.txt in the app's data folder; like the store's prompt,
// it tells the app nothing back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Host;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        Task RequestReview(bool testMode);
    }
}

namespace Plugin.StoreReview
{
    public class StoreReviewImplementation : IStoreReview
    {
        private static readonly List<ReviewRequest> _requests = new List<ReviewRequest>();

        /// <summary>The review prompts asked for, oldest first.</summary>
        public static IReadOnlyList<ReviewRequest> Requests
        {
            get { lock (_requests) { return _requests.ToList(); } }
        }

        public Task RequestReview(bool testMode)
        {
            var request = new ReviewRequest(DateTimeOffset.Now, testMode);
            lock (_requests)
            {
                _requests.Add(request);
                if (Phone.DataDirectory != null)
                {
                    File.AppendAllText(Path.Combine(Phone.DataDirectory, "store-review.txt"),
                        $"{request.Time:O} review requested for {Phone.PackageName}{(testMode ? " (test mode)" : string.Empty)}{Environment.NewLine}");
                }
            }
            return Task.CompletedTask;
        }
    }

    public sealed class ReviewRequest
    {
        internal ReviewRequest(DateTimeOffset time, bool testMode)
        {
            Time = time;
            TestMode = testMode;
        }

        public DateTimeOffset Time { get; }

        public bool TestMode { get; }
    }
}
