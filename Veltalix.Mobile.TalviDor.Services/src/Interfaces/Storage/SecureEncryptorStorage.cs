/*
 * Wraps Xamarin.Essentials SecureStorage behind an interface. Reads and writes are pushed onto the
 * thread pool with Task.Run, while the two remove methods run synchronously on the caller's
 * thread.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Storage
{
    // https://docs.microsoft.com/en-us/xamarin/essentials/secure-storage?context=xamarin%2Fxamarin-forms&tabs=windows#combining-secure-storage-with-preferences
    public class SecureEncryptorStorage : ISecureEncryptorStorage
    {
        public Task<string> GetAsync(string key)
        {
            return Task.Run(() => SecureStorage.GetAsync(key));
        }

        public Task SetAsync(string key, string value)
        {
            return Task.Run(() => SecureStorage.SetAsync(key, value));
        }

        public Task SetAsync(string key, bool value)
        {
            // The bool is stored as its ToString text, so a reader gets "True" or "False".
            return Task.Run(() => SecureStorage.SetAsync(key, value.ToString()));
        }

        public bool Remove(string key)
        {
            return SecureStorage.Remove(key);
        }

        public void RemoveAll()
        {
            SecureStorage.RemoveAll();
        }
    }
}
