/*
 * Shows the store's in-app review prompt through the review plugin from the SimpleIoc container,
 * then marks rating as complete through the base class once the request finishes.
 */
using System;
using System.Threading.Tasks;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.Framework.Helpers;
using Veltalix.Mobile.TalviDor.Services.Base;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using GalaSoft.MvvmLight.Ioc;
using Plugin.StoreReview.Abstractions;

namespace Veltalix.Mobile.TalviDor.Android.Services
{
    public class AndroidRatingService : RatingServiceBase
    {
        public AndroidRatingService(UserRepository userRepository, ILogService logService, IAnalyticsService analyticsService)
            : base(userRepository, logService, analyticsService)
        {
        }

        /// <summary>
        /// Open In-App Rating
        /// </summary>
        public override void OpenSystemRating()
        {
            AsyncCommand command = new AsyncCommand(() => RequestReview());
            // The review runs without being awaited, so this method returns at once; the
            // container's IErrorHandler is passed along for failures of that task.
            command.ExecuteAsync().FireAndForgetSafeAsync(SimpleIoc.Default.GetInstance<IErrorHandler>());
        }

        private async Task RequestReview()
        {
            IStoreReview storeReview = SimpleIoc.Default.GetInstance<IStoreReview>();
            await storeReview.RequestReview(false);
            // Reached only after the request task completes; if it throws, CompleteRating is
            // skipped.
            CompleteRating();
        }
    }
}
