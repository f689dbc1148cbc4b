/*
 * Default error handler that forwards each exception to the injected logger; subclasses can
 * override Handle.
 */
using System;

namespace Veltalix.Mobile.Framework.Error
{
    public class ErrorHandler : IErrorHandler
    {
        private readonly ILogger _logger;

        public ErrorHandler(ILogger logger)
        {
            _logger = logger;
        }
        
        public virtual void Handle(Exception ex)
        {
            _logger.LogException(ex);
        }
    }
}
