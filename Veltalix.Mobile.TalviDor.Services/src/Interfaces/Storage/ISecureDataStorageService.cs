/*
 * Extends file-name storage with an asynchronous call that returns an AES algorithm instance.
 */
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Storage
{
    public interface ISecureDataStorageService : IDataStorageService
    {
        Task<AesManaged> GetSymmetricAlgorithmAsync();
    }
}
