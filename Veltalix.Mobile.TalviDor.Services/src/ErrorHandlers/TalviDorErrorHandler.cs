/*
 * Extends the base error handler so that each handled exception, after the base handling runs, is
 * also sent to analytics.
 */
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System;

namespace Veltalix.Mobile.TalviDor.Services.ErrorHandlers
{
    public class TalviDorErrorHandler : ErrorHandler
    {
        private readonly IAnalyticsService analyticsService;

        public TalviDorErrorHandler(ILogger logger,
            IAnalyticsService analyticsService)
            : base(logger)
        {
            this.analyticsService = analyticsService;
        }

        public override void Handle(Exception ex)
        {
            base.Handle(ex);

            // A DataLoadException is unwrapped and its inner exception reported, unless that inner
            // is a NetworkException; in that case, and for every other exception, the exception
            // itself is reported.
            if (ex is DataLoadException dataLoadException && !(ex.InnerException is NetworkException))
            {
                analyticsService.TrackError(dataLoadException?.InnerException);
            }
            else
            {
                analyticsService.TrackError(ex);
            }

        }
    }
}
