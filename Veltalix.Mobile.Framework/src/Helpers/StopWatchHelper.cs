/*
 * Times a scope from construction until Dispose. Dispose stops the stopwatch and writes the
 * elapsed milliseconds under the STOPWATCH tag, labelled with the calling member's name, which
 * makes it suited to a using block.
 */
using Veltalix.Mobile.Framework.Error;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Veltalix.Mobile.Framework.Helpers
{
    public class StopWatchHelper : IDisposable
    {
        private readonly Stopwatch _sw;
        private readonly ILogger _logger;
        private readonly string _name;

        public StopWatchHelper([CallerMemberName] string name = "")
        {
            _name = name;
            // An ILogger must already be registered in the default SimpleIoc container when the
            // helper is created.
            _logger = SimpleIoc.Default.GetInstance<ILogger>();
            _sw = new Stopwatch();
            _sw.Start();
        }

        public void Dispose()
        {
            _sw.Stop();
            _logger.Write("STOPWATCH", $"{_name} {_sw.ElapsedMilliseconds} ms");
        }
    }
}
