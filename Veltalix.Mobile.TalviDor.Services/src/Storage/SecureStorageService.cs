/*
 * Forwards get, set and remove calls to Xamarin.Essentials SecureStorage behind the ISecureStorage
 * interface, and adds key-name constants for login data. Get and set reject a null or empty key
 * with an ArgumentException before reaching the store. Remove and RemoveAll pass their arguments
 * through unchecked.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Storage
{
    public class SecureStorageService : Xamarin.Essentials.Interfaces.ISecureStorage
    {
        /// <summary>
        /// These are key names for GetAsync and SetAsync, so each value is read and written under
        /// the same string.
        /// </summary>
        public const string LoginToken = "LoginToken";
        public const string RefreshToken = "RefreshToken";
        public const string Username = "Username";
        public const string ExpiresAtToken = "ExpiresAtToken";
        public const string UserIdentifier = "UserIdentifier";

        public Task<string> GetAsync(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Invalid key", nameof(key));
            }

            return SecureStorage.GetAsync(key);
        }

        public bool Remove(string key)
        {
            return SecureStorage.Remove(key);
        }

        public void RemoveAll()
        {
            SecureStorage.RemoveAll();
        }

        public Task SetAsync(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Invalid key", nameof(key));
            }

            return SecureStorage.SetAsync(key, value);
        }
    }
}
