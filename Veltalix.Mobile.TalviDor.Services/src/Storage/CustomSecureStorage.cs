/*
 * Wraps the Xamarin.Essentials SecureStorage key-value store behind ICustomSecureStorage, with
 * each call forwarded straight to it. An extra bool overload lets flags be saved as text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Storage;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Storage
{
    public class CustomSecureStorage : ICustomSecureStorage
    {
        public Task<string> GetAsync(string key)
        {
            return SecureStorage.GetAsync(key);
        }

        public Task SetAsync(string key, string value)
        {
            return SecureStorage.SetAsync(key, value);
        }

        public Task SetAsync(string key, bool value)
        {
            // bool.ToString gives "True" or "False", so GetAsync on this key returns that text and
            // the caller must parse it.
            return SecureStorage.SetAsync(key, value.ToString());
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
