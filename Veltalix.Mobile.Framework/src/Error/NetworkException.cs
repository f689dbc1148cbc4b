using System;

namespace Veltalix.Mobile.Framework.Error
{
    /// <summary>
    /// The network could not be reached.
    /// </summary>
    public class NetworkException : Exception
    {
        public NetworkException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
