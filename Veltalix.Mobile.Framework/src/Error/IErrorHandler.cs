/*
 * Contract for receiving exceptions caught by view models and fire-and-forget tasks.
 */
using System;

namespace Veltalix.Mobile.Framework.Error
{
    public interface IErrorHandler
    {
        void Handle(Exception ex);
    }
}
