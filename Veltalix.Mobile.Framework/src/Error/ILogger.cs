/*
 * Logging contract for exceptions and tagged text messages, such as stopwatch timings.
 */
using System;

namespace Veltalix.Mobile.Framework.Error
{
    public interface ILogger
    {
        void LogException(Exception ex);

        void Write(string tag, string message);
    }
}
