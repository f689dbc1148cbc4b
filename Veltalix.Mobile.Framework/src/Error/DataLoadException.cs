using System;

namespace Veltalix.Mobile.Framework.Error
{
    /// <summary>
    /// Data could not be loaded; the cause, such as a NetworkException, is the inner exception.
    /// </summary>
    public class DataLoadException : Exception
    {
        public DataLoadException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
