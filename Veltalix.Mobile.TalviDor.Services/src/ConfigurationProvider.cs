using Veltalix.Mobile.Framework.Extensions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.AppConfiguration;

namespace Veltalix.Mobile.TalviDor.Services {
    /// <summary>
    /// Loads configuration from the specified configuration string source
    /// </summary>
    public class ConfigurationProvider : IConfigurationProvider, IDisposable {
        /// <summary>
        /// Method used to retrieve a string containing all the configuration data
        /// </summary>
        private readonly Func<string> _getConfigString;
        /// <summary>
        /// Semaphore to control concurrent access to configuration loading and initialization
        /// </summary>
        private readonly SemaphoreSlim _semaphore;
        /// <summary>
        /// Configuration was loaded
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// The loaded configuration
        /// </summary>
        private InAppConfiguration _configuration;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configString">A method that returns a string containing the configuration</param>
        public ConfigurationProvider(Func<string> configString)
        {
            _getConfigString = configString ?? throw new ArgumentNullException(nameof(configString));
            _semaphore = new SemaphoreSlim(1,1);
            _loaded = false;
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~ConfigurationProvider() {
            Dispose(false);
        }

        /// <summary>
        /// Gets the configuration
        /// </summary>
        /// <param name="cancellationToken">Asynchrnous operation cancellation</param>
        /// <returns>The configuration data</returns>
        public async Task<InAppConfiguration> GetAsync(CancellationToken cancellationToken) {
            await InitializeAsync(cancellationToken).ConfigureAwait(false);
            // A null result from Read is still stored and marked loaded, so every later call
            // throws here and never reloads.
            if (_configuration == null) { // Should never happen
                throw new InvalidOperationException("Configuration should not be null");
            }
            return _configuration;
        }

        /// <summary>
        /// Disposes this object
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Reads and deserializes the configuration string
        /// </summary>
        /// <returns>The configuration data</returns>
        internal Task<InAppConfiguration> Read() {
            return Task.FromResult(_getConfigString.Invoke().DeserializeJson<InAppConfiguration>());
        }

        /// <summary>
        /// Additional disposal work
        /// </summary>
        /// <param name="disposing">Whether this object is being disposed, otherwise it's being finalized. Lets you not access
        /// other objects if disposing is false.</param>
        protected virtual void Dispose(bool disposing) {
            // The finalizer passes false and leaves the semaphore alone.
            if (disposing) {
                _semaphore?.Dispose();
            }
        }
        /// <summary>
        /// Initializes the configuration on first use.
        /// </summary>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> for this task.</param>
        /// <returns>The <see cref="Task"/> object representing an asynchronous operation.</returns>
        private async Task InitializeAsync(CancellationToken cancellationToken)
        {
            // Fast path that skips the semaphore once the configuration has been stored.
            if (_loaded)
            {
                return;
            }

            // The token can cancel only this wait. Once the read has started it always runs to the
            // end.
            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // A caller that waited while another caller loaded returns here without reading
                // again.
                if (_loaded)
                {
                    return;
                }

                // If reading or deserializing throws, _loaded stays false and the finally still
                // releases the semaphore, so the next call tries the load again.
                _configuration = await ReadAsync().ConfigureAwait(false);
                // Set only after _configuration is assigned.
                _loaded = true;
            }
            finally
            {
                _semaphore.Release();
            }
        }
        /// <summary>
        /// Reads the configuration on a background thread
        /// </summary>
        /// <returns>The configuration data</returns>
        private Task<InAppConfiguration> ReadAsync() {
            // Task.Run moves the synchronous string fetch and deserialization off the caller's
            // thread.
            return Task.Run(Read);
        }
    }
}
