// Stand-in for the Android platform: Android.OS (bundles, the main looper, build information).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value as string : null;

        public void PutAll(Bundle other)
        {
            foreach (var pair in other._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }
    }

    public interface IBinder
    {
    }

    /// <summary>
    /// The message loop of a thread. The main looper runs on the phone's main (UI) thread, which is also the
    /// thread's SynchronizationContext, so awaited continuations of UI code come back to it as on Android.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _running;
        [ThreadStatic] private static Looper _current;

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; private set; }

        public static Looper MyLooper() => _current;

        /// <summary>Whether nothing is queued and nothing is running on this looper.</summary>
        public bool IsIdle => _queue.Count == 0 && Volatile.Read(ref _running) == 0;

        /// <summary>Called by an unhandled exception of posted work; the phone reports it as the app crashing.</summary>
        internal static Action<Exception> UnhandledException { get; set; }

        internal static Looper StartMainLooper()
        {
            var looper = new Looper();
            var ready = new ManualResetEventSlim();
            looper.Thread = new Thread(() =>
            {
                _current = looper;
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(looper));
                ready.Set();
                looper.Loop();
            })
            { IsBackground = true, Name = "main" };
            looper.Thread.Start();
            ready.Wait();
            MainLooper = looper;
            return looper;
        }

        internal void Post(Action action) => _queue.Add(action);

        /// <summary>
        /// Unlike Android's Looper.quit, which drops pending messages, this lets every queued
        /// action still run before the loop ends, as quitSafely does; a later Post throws instead
        /// of being refused.
        /// </summary>
        internal void Quit() => _queue.CompleteAdding();

        private void Loop()
        {
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref _running, 1);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // On Android an exception escaping a posted message ends the app's process;
                    // here it goes to UnhandledException and the loop goes on with the next
                    // action.
                    UnhandledException?.Invoke(ex);
                }
                finally
                {
                    Interlocked.Exchange(ref _running, 0);
                }
            }
        }

        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _looper.Thread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                Exception error = null;
                _looper.Post(() =>
                {
                    try { d(state); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
                if (error != null)
                {
                    throw error;
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            // This always returns true, while Android's Handler.post returns false once the looper
            // is quitting; after Quit this call throws instead.
            _looper.Post(action);
            return true;
        }

    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33
    }

    /// <summary>What the phone says of itself; the device sets these before the app starts.</summary>
    public static class Build
    {
        public static string Manufacturer { get; set; } = "Veltalix";
        public static string Model { get; set; } = "Stand-in Phone";
        public static string Brand { get; set; } = "standin";
        public static string Device { get; set; } = "standin";
        public static string Product { get; set; } = "standin";
        public static string Serial { get; set; } = "unknown";
        /// <summary>"release-keys" on a stock phone; "test-keys" on a rooted or custom build.</summary>
        public static string Tags { get; set; } = "release-keys";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
            public static string Release { get; set; } = "13";
        }
    }
}
