/*
 * Cache contract keyed by string: call Initialize once, then read, write, check expiry or drop
 * entries, with reads reporting a miss through the boolean.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.Cache
{
	public interface ICacheRepository
    {
		void Initialize(string appId); // must be executed by each derived app
        
		Task<(bool isSuccessfull, T data)> GetDataAsync<T>(string key, CancellationToken ct) where T : class;

        Task InsertDataAsync<T>(string key, T data, TimeSpan cacheDuration, CancellationToken ct) where T : class;

        bool IsExpired(string key);

		void Invalidate(string key);
	}
}
