using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Storage
{
    /// <summary>
    /// The secure store that holds the encryption keys.
    /// </summary>
    public interface ISecureEncryptorStorage
    {
        Task<string> GetAsync(string key);

        Task SetAsync(string key, string value);

        Task SetAsync(string key, bool value);

        bool Remove(string key);

        void RemoveAll();
    }
}
