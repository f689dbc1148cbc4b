/*
 * Sends exceptions and messages to the Android log at two levels.
 */
using System;
using Android.Util;
using Veltalix.Mobile.Framework.Error;

namespace Veltalix.Mobile.Framework.Android.Error
{
    /// <summary>
    /// Writes to the device log.
    /// </summary>
    public class AndroidLogger : ILogger
    {
        /// <summary>
        /// Exceptions go under this fixed tag, with their full ToString text; Write uses the
        /// caller's tag.
        /// </summary>
        private const string Tag = "TalviDor";

        public void LogException(Exception ex) => Log.Error(Tag, ex.ToString());

        public void Write(string tag, string message) => Log.Info(tag, message);
    }
}
