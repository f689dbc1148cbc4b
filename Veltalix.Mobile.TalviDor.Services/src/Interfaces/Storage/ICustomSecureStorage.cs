using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Storage
{
    /// <summary>
    /// The secure store behind the encrypted data storage.
    /// </summary>
    public interface ICustomSecureStorage
    {
        Task<string> GetAsync(string key);

        Task SetAsync(string key, string value);

        Task SetAsync(string key, bool value);

        bool Remove(string key);

        void RemoveAll();
    }
}
