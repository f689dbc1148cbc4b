/*
 * Event data carrying the exception that CustomViewModelBase passes to ErrorRaised.
 */
using System;

namespace Veltalix.Mobile.Framework.Error
{
    public class ErrorRaisedEventArgs : EventArgs
    {
        public readonly Exception Exception;
        
        public ErrorRaisedEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
