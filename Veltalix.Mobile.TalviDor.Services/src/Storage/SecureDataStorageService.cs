/*
 * Encrypts files with AES on top of IDataStorageService, keeping one key and IV pair as Base64
 * text in ICustomSecureStorage. GetSymmetricAlgorithmAsync builds an AesManaged from that pair.
 * When either value is missing, it calls InitializeAsync to create and save a new pair. WriteAsync
 * wraps the plain data in an encrypting CryptoStream that the inner service copies to disk.
 * ReadAsync wraps the opened file in a decrypting one, so both directions use the same stored
 * pair.
 */
using Veltalix.Mobile.TalviDor.Services.Interfaces.Storage;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Storage
{
    public class SecureDataStorageService : ISecureDataStorageService
    {
        /// <summary>
        /// In bits: a 256-bit key is 32 bytes, which Base64 turns into 44 characters for storage.
        /// </summary>
        private const int KEY_SIZE = 256;

        private readonly IDataStorageService _dataStorageService;
        private readonly ICustomSecureStorage _customSecureStorage;
        /// <summary>
        /// Has one slot, so at most one InitializeAsync body runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim;

        public SecureDataStorageService(ICustomSecureStorage customSecureStorage,
            IDataStorageService dataStorageService)
        {
            _semaphoreSlim = new SemaphoreSlim(1, 1);
            _customSecureStorage = customSecureStorage;
            _dataStorageService = dataStorageService;
        }

        private async Task<AesManaged> InitializeAsync(AesManaged aes)
        {
            // lock to ensure only one thread can access this call at a time
            await _semaphoreSlim.WaitAsync(CancellationToken.None).ConfigureAwait(false);

            try
            {
                // The values are read again inside the lock. If another caller created the pair
                // while this one waited, that pair is reused rather than replaced.
                var ivStr = await _customSecureStorage.GetAsync("STORAGE_IV").ConfigureAwait(false);
                var keyStr = await _customSecureStorage.GetAsync("STORAGE_KEY").ConfigureAwait(false);

                if (string.IsNullOrEmpty(keyStr) || string.IsNullOrEmpty(ivStr))
                {
                    // because we don't have a key, we generate a new one
                    aes.GenerateIV();
                    aes.GenerateKey();
                    
                    keyStr = Convert.ToBase64String(aes.Key);
                    ivStr = Convert.ToBase64String(aes.IV);

                    // Both values are stored before they are used, so later reads of files written
                    // now find the same pair.
                    await _customSecureStorage.SetAsync("STORAGE_KEY", keyStr).ConfigureAwait(false);
                    await _customSecureStorage.SetAsync("STORAGE_IV", ivStr).ConfigureAwait(false);
                }

                // we need to deserialise the key and init vector from base64
                aes.Key = Convert.FromBase64String(keyStr);
                aes.IV = Convert.FromBase64String(ivStr);

                return aes;
            }
            finally
            {
                // make sure we release the object
                _semaphoreSlim.Release();
            }
        }

        public async Task<AesManaged> GetSymmetricAlgorithmAsync()
        {
            // We store the generated keys in the secure storage service
            var aes = new AesManaged() { KeySize = KEY_SIZE };
            var keyStr = await _customSecureStorage.GetAsync("STORAGE_KEY").ConfigureAwait(false);
            var ivStr = await _customSecureStorage.GetAsync("STORAGE_IV").ConfigureAwait(false);

            if (string.IsNullOrEmpty(keyStr) || string.IsNullOrEmpty(ivStr))
            {
                return await InitializeAsync(aes).ConfigureAwait(false);
            }

            // we need to deserialise the key and init vector from base64
            aes.Key = Convert.FromBase64String(keyStr);
            aes.IV = Convert.FromBase64String(ivStr);

            return aes;
        }

        public async Task<Stream> ReadAsync(string fileName, CancellationToken cancellationToken)
        {
            var stream = await _dataStorageService.ReadAsync(fileName, cancellationToken)
                .ConfigureAwait(false);

            // No file means no data, so null is returned without loading the key.
            if (stream is null)
            {
                return null;
            }

            var symmetricAlgorithm = await GetSymmetricAlgorithmAsync().ConfigureAwait(false);
            var cryptoTransform = symmetricAlgorithm.CreateDecryptor();
            // Decryption happens lazily as the caller reads this stream, and disposing it also
            // closes the underlying file stream.
            var cryptoStream = new CryptoStream(stream, cryptoTransform, CryptoStreamMode.Read);
            return cryptoStream;
        }

        public async Task WriteAsync(string fileName, Stream data, CancellationToken cancellationToken)
        {
            var symmetricAlgorithm = await GetSymmetricAlgorithmAsync().ConfigureAwait(false);
            var cryptoTransform = symmetricAlgorithm.CreateEncryptor();

            if (data == null)
            {
                throw new ArgumentException("WriteAsync", nameof(data));
            }

            // The stream must be seekable. Reading then starts at the first byte, wherever the
            // caller left the position.
            data.Seek(0, SeekOrigin.Begin);

            // Read mode over plaintext: each read from this stream yields ciphertext, which the
            // inner WriteAsync copies into the file.
            var cryptoStream = new CryptoStream(data, cryptoTransform, CryptoStreamMode.Read);
            await _dataStorageService.WriteAsync(fileName, cryptoStream, cancellationToken)
                .ConfigureAwait(false);
        }

        public Task DeleteAsync(string fileName, CancellationToken cancellationToken)
        {
            // Deleting a file needs no key, so the call passes straight through.
            return _dataStorageService.DeleteAsync(fileName, cancellationToken);
        }
    }
}
