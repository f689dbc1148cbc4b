/*
 * Wraps the MonkeyCache file-store Barrel behind ICacheRepository. Initialize sets the barrel's
 * application id and then purges expired entries. The async get and insert calls validate the key
 * and run the synchronous barrel operations on the thread pool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MonkeyCache.FileStore;

namespace Veltalix.Mobile.Cache
{
    public class CacheRepository : ICacheRepository
	{
		public virtual void Initialize(string appId)
		{
			Barrel.ApplicationId = appId;

			Barrel.Current.EmptyExpired();
		}

        /// <summary>
        /// The token only keeps the work from starting; once GetData is running, it completes
        /// regardless of cancellation.
        /// </summary>
        public Task<(bool isSuccessfull, T data)> GetDataAsync<T>(string key, CancellationToken ct) where T : class => Task.Run(() => GetData<T>(key), ct);

        public Task InsertDataAsync<T>(string key, T data, TimeSpan cacheDuration, CancellationToken ct) where T : class => Task.Run(() => InsertDataCore(key, data, cacheDuration), ct);
        
        private (bool isSuccessfull, T data) GetData<T>(string key) where T : class
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentException("The key is not valid", nameof(key));

            // A missing key yields (false, null) instead of an exception; expiry is not checked
            // here, so callers pair this with IsExpired.
            if (!Barrel.Current.Exists(key))
				return (false, null);

            var data = Barrel.Current.Get<T>(key);
			return (true, data);
		}

        private void InsertDataCore<T>(string key, T data, TimeSpan cacheDuration) where T : class
        {

			if (string.IsNullOrEmpty(key))
				throw new ArgumentException("The key is not valid", nameof(key));

			if (data is null)
				throw new ArgumentNullException(nameof(data));

            Barrel.Current.Add<T>(key, data, cacheDuration);
        }
        
		public void Invalidate(string key)
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentException("The key is not valid", nameof(key));

			Barrel.Current.Empty(key);
		}

		public bool IsExpired(string key)
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentException("The key is not valid", nameof(key));

			return Barrel.Current.IsExpired(key);
		}
	}
}
