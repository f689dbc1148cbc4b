/*
 * Encrypts and decrypts strings, byte arrays and JSON-serialized objects with AES, using one
 * 256-bit key and IV kept as Base64 in secure storage under STORAGE_KEY and STORAGE_IV. Each
 * operation first calls GetSymmetricAlgorithmAsync, which reads the stored pair. When either value
 * is missing, it falls into InitializeAsync, which creates and saves a new pair under a semaphore.
 * The caller disposes the returned AesManaged after use. Ciphertext passed as a string is Base64
 * of the raw encrypted bytes, and the JSON methods stream the serializer's output straight through
 * a CryptoStream.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Extentions;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Storage;

namespace Veltalix.Mobile.TalviDor.Services
{
    /// <inheritdoc />
    public class EncryptService : IEncryptService
    {
        /// <summary>
        /// This is in bits, so a generated key is 32 bytes (44 Base64 characters), while the IV
        /// follows the 128-bit AES block size and is 16 bytes.
        /// </summary>
        private const int KeySize = 256;

        private readonly ISecureEncryptorStorage _secureEncryptorStorage;
        private readonly IEncryptionJsonSerializer _jsonSerializer;
        /// <summary>
        /// Lets only one InitializeAsync run at a time, so concurrent first uses do not each
        /// generate and store a different key.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Create <see cref="EncryptService"/> with <see cref="ISecureEncryptorStorage"/> <paramref name="secureEncryptorStorage"/> which provides IV and Key for encryption and <paramref name="jsonSerializer"/> for serialization and deserialization
        /// </summary>
        /// <param name="secureEncryptorStorage"></param>
        /// <param name="jsonSerializer"></param>
        public EncryptService(ISecureEncryptorStorage secureEncryptorStorage, IEncryptionJsonSerializer jsonSerializer)
        {
            _secureEncryptorStorage = secureEncryptorStorage;
            _jsonSerializer = jsonSerializer;
        }

        private async Task<AesManaged> InitializeAsync(AesManaged aes, CancellationToken cancellationToken)
        {
            // Storage is read again after the wait because another caller may have stored a pair
            // while this one was blocked. Without the re-read, the second caller would overwrite
            // that pair, and data already encrypted with the first key could no longer be
            // decrypted.
            await _semaphoreSlim.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var ivStr = await _secureEncryptorStorage.GetAsync("STORAGE_IV").ConfigureAwait(false);
                var keyStr = await _secureEncryptorStorage.GetAsync("STORAGE_KEY").ConfigureAwait(false);

                // A pair is generated only when either value is missing, and then both are
                // rewritten, key first and IV second.
                if (string.IsNullOrEmpty(keyStr) || string.IsNullOrEmpty(ivStr))
                {
                    aes.GenerateIV();
                    aes.GenerateKey();

                    keyStr = Convert.ToBase64String(aes.Key);
                    ivStr = Convert.ToBase64String(aes.IV);

                    await _secureEncryptorStorage.SetAsync("STORAGE_KEY", keyStr)
                        .ConfigureAwait(false);
                    await _secureEncryptorStorage.SetAsync("STORAGE_IV", ivStr)
                        .ConfigureAwait(false);
                }

                // Both branches end by decoding from Base64, so a freshly generated pair is
                // applied the same way as a loaded one.
                aes.Key = Convert.FromBase64String(keyStr);
                aes.IV = Convert.FromBase64String(ivStr);

                return aes;
            }
            finally
            {
                // Released in finally so that a failing storage call does not leave later callers
                // waiting.
                _semaphoreSlim.Release();
            }
        }

        /// <inheritdoc />
        public async Task<AesManaged> GetSymmetricAlgorithmAsync(CancellationToken cancellationToken)
        {
            // A new instance is created for each call, and the key size is set before any key is
            // assigned or generated.
            var aes = new AesManaged { KeySize = KeySize };

            var keyStr = await _secureEncryptorStorage.GetAsync("STORAGE_KEY").ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();
            var ivStr = await _secureEncryptorStorage.GetAsync("STORAGE_IV").ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            // With empty storage, the prepared instance goes to InitializeAsync, which checks
            // storage again under the lock before generating.
            if (string.IsNullOrEmpty(keyStr) || string.IsNullOrEmpty(ivStr))
                return await InitializeAsync(aes, cancellationToken).ConfigureAwait(false);

            // ReSharper disable twice AssignNullToNotNullAttribute
            cancellationToken.ThrowIfCancellationRequested();
            aes.Key = Convert.FromBase64String(keyStr);
            aes.IV = Convert.FromBase64String(ivStr);
            // PKCS7 pads to a multiple of 16 bytes, so 5 input bytes become 16 bytes of ciphertext
            // and 16 input bytes become 32.
            aes.Padding = PaddingMode.PKCS7;

            return aes;
        }


        /// <inheritdoc />
        public async Task<string> EncryptAsync(string value, CancellationToken cancellationToken)
        {
            // Null or empty input returns an empty string without reading storage, so no key is
            // created for it.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            await using var ms = new MemoryStream();
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var encryptor = aes.CreateEncryptor())
            {
                await using var stream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
                var inputAsBytes = Encoding.UTF8.GetBytes(value);
                await stream.WriteAsync(inputAsBytes, 0, inputAsBytes.Length, cancellationToken);
                // FlushFinalBlock writes the padded last block; reading ms before this call would
                // miss that block.
                stream.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <inheritdoc />
        public async Task<byte[]> EncryptAsync(byte[] value, CancellationToken cancellationToken)
        {
            await using var ms = new MemoryStream();
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var encryptor = aes.CreateEncryptor())
            {
                await using var stream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
                await stream.WriteAsync(value, 0, value.Length, cancellationToken);
                stream.FlushFinalBlock();
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Null is rejected before any key lookup. The serializer must leave the stream open, as
        /// EncryptionJsonSerializer.Serialize does, so that FlushFinalBlock can still run
        /// afterwards.
        /// </summary>
        public async Task<string> EncryptJsonAsync<T>(T value, CancellationToken cancellationToken)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            await using var ms = new MemoryStream();
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var encryptor = aes.CreateEncryptor())
            {
                await using var stream = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);
                _jsonSerializer.Serialize(value, stream);
                stream.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <inheritdoc />
        public async Task<SecureEncryptorSync> GetEncryptorAsync(CancellationToken cancellationToken)
        {
            // The returned object is built around this service and its serializer, and it is
            // already initialized when handed back.
            var encryptor = new SecureEncryptorSync(this, _jsonSerializer);
            await encryptor.InitializeAsync(cancellationToken).ConfigureAwait(false);
            return encryptor;
        }

        /// <inheritdoc />
        public async Task<string> DecryptAsync(string value, CancellationToken cancellationToken)
        {
            // The input must be Base64, as produced by EncryptAsync(string); any other text throws
            // FormatException in Convert.FromBase64String.
            await using var ms = new MemoryStream(Convert.FromBase64String(value));
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var decryptor = aes.CreateDecryptor())
            {
                await using var stream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                using var streamReader = new StreamReader(stream, Encoding.UTF8);
                return await streamReader.ReadToEndAsync();
            }
        }

        /// <inheritdoc />
        public async Task<byte[]> DecryptAsync(byte[] value, CancellationToken cancellationToken)
        {
            await using var ms = new MemoryStream(value);
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var decryptor = aes.CreateDecryptor())
            {
                await using var stream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                await using var readStream = new MemoryStream();
                // Copying into a second MemoryStream collects all the decrypted bytes, with the
                // padding removed, before they are returned.
                await stream.CopyToAsync(readStream, cancellationToken);
                return readStream.ToArray();
            }
        }

        public async Task<T> DecryptJsonAsync<T>(string value, CancellationToken cancellationToken)
        {
            await using var ms = new MemoryStream(Convert.FromBase64String(value));
            using (var aes = await GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false))
            using (var decryptor = aes.CreateDecryptor())
            {
                await using var stream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
                // The decrypted CryptoStream is read as JSON directly, and a null result from the
                // serializer becomes an ArgumentException naming the value parameter.
                var resultValue = _jsonSerializer.Deserialize<T>(stream);
                if (resultValue == null)
                    throw new ArgumentException("Value has empty or invalid JSON document", nameof(value));

                return resultValue;
            }
        }

        /// <inheritdoc />
        public async Task<SecureDecryptorSync> GetDecryptorAsync(CancellationToken cancellationToken)
        {
            var decryptor = new SecureDecryptorSync(this, _jsonSerializer);
            await decryptor.InitializeAsync(cancellationToken).ConfigureAwait(false);
            return decryptor;
        }

        /// <inheritdoc />
        public string ComputeSha256Hash(string rawData)
        {
            // Delegates to the string extension method from the Extentions namespace.
            return rawData.ComputeSha256Hash();
        }
    }
}
