/*
 * Base for deep-link services that keeps the error handler it is given, without a null check, and
 * exposes it to subclasses.
 */
namespace Veltalix.Mobile.TalviDor.Services.Base
{
    using Veltalix.Mobile.Framework.Error;

    /// <summary>
    /// Implements basic DeepLink service operations
    /// </summary>
    public abstract class DeepLinkServiceBase
    {
        protected IErrorHandler ErrorHandler { get; }

        protected DeepLinkServiceBase(IErrorHandler errorHandler)
        {
            this.ErrorHandler = errorHandler;
        }
    }
}
