/*
 * Provides synchronous AES encryption and decryption of JSON objects once an asynchronous setup
 * step has run. Each class is built with an encrypt service and a JSON serializer, and
 * InitializeAsync must then be awaited to fetch the AesManaged instance and create one transform
 * from it. The JSON methods stream data through a CryptoStream using that transform, and the
 * Base64 variants wrap them with string conversion. Dispose releases the algorithm and the
 * transform.
 */
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Interfaces;

namespace Veltalix.Mobile.TalviDor.Services
{
    /// <inheritdoc />
    public class SecureDecryptorSync : IDisposable
    {
        private readonly IEncryptService _encryptService;
        private readonly IEncryptionJsonSerializer _jsonSerializer;
        /// <summary>
        /// Set by InitializeAsync; null before it and after Dispose, which DecryptJson treats as
        /// disposed.
        /// </summary>
        private AesManaged _aes;
        private ICryptoTransform _decryptor;

        internal SecureDecryptorSync(IEncryptService encryptService, IEncryptionJsonSerializer jsonSerializer)
        {
            _encryptService = encryptService;
            _jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// Must complete before any decrypt call. Cancellation is checked only after the algorithm
        /// is fetched, so a cancelled token leaves _aes set but no decryptor created.
        /// </summary>
        internal async Task InitializeAsync(CancellationToken cancellationToken)
        {
            _aes = await _encryptService.GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            if (_aes == null)
            {
                throw new ArgumentException("Cannot create AES symetric", nameof(_aes));
            }

            // This single decryptor transform is reused by every DecryptJson call on this
            // instance.
            _decryptor = _aes.CreateDecryptor();
        }

        public T DecryptJson<T>(byte[] encryptedJsonData)
            where T : class
        {
            // Also true when InitializeAsync never ran, so an uninitialised instance reports
            // itself as disposed.
            if (_aes == null || _decryptor == null)
            {
                throw new ObjectDisposedException($"{nameof(SecureDecryptorSync)} already disposed");
            }

            // Decryption happens as the serializer reads through the CryptoStream, so key or
            // padding errors come up while Deserialize runs.
            using (var ms = new System.IO.MemoryStream(encryptedJsonData))
            using (var xsDecryptor = new CryptoStream(ms, _decryptor, CryptoStreamMode.Read))
            {
                T obj = _jsonSerializer.Deserialize<T>(xsDecryptor);
                // A null from the serializer is turned into an ArgumentException instead of being
                // returned.
                if (obj == null)
                {
                    throw new ArgumentException("Value has empty or invalid JSON document", nameof(encryptedJsonData));
                }

                return obj;
            }
        }

        public T DecryptJsonFromBase64<T>(string encryptedJsonData)
            where T : class
        {
            // Whitespace-only input is refused here; malformed Base64 throws FormatException from
            // Convert.FromBase64String.
            if (string.IsNullOrWhiteSpace(encryptedJsonData))
            {
                throw new ArgumentException("Encrypted data empty or null", nameof(encryptedJsonData));
            }

            var encryptedBinaryData = Convert.FromBase64String(encryptedJsonData);
            return DecryptJson<T>(encryptedBinaryData);
        }

        /// <summary>
        /// Nulls both fields after disposing them, so a second Dispose does nothing and later
        /// decrypt calls hit the disposed check.
        /// </summary>
        public void Dispose()
        {
            _aes?.Dispose();
            _aes = null;
            _decryptor?.Dispose();
            _decryptor = null;
        }
    }

    /// <inheritdoc />
    public class SecureEncryptorSync : IDisposable
    {
        private readonly IEncryptService _encryptService;
        private readonly IEncryptionJsonSerializer _jsonSerializer;
        private AesManaged _aes;
        private ICryptoTransform _encryptor;

        internal SecureEncryptorSync(IEncryptService encryptService, IEncryptionJsonSerializer jsonSerializer)
        {
            _encryptService = encryptService;
            _jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// Mirrors the decryptor's setup: await this before EncryptJson, and a null algorithm from
        /// the encrypt service fails with ArgumentException.
        /// </summary>
        internal async Task InitializeAsync(CancellationToken cancellationToken)
        {
            _aes = await _encryptService.GetSymmetricAlgorithmAsync(cancellationToken).ConfigureAwait(false);
            cancellationToken.ThrowIfCancellationRequested();

            if (_aes == null)
            {
                throw new ArgumentException("Cannot create AES symetric", nameof(_aes));
            }

            // This single encryptor transform is shared by every EncryptJson call on this
            // instance.
            _encryptor = _aes.CreateEncryptor();
        }

        public byte[] EncryptJson<T>(T data)
            where T : class
        {
            if (_aes == null || _encryptor == null)
            {
                throw new ObjectDisposedException($"{nameof(SecureEncryptorSync)} already disposed");
            }

            // FlushFinalBlock writes the padded last block into the MemoryStream, and ToArray is
            // read inside the using block, before the CryptoStream is closed.
            using (var ms = new System.IO.MemoryStream())
            using (var xsEncryptor = new CryptoStream(ms, _encryptor, CryptoStreamMode.Write))
            {
                _jsonSerializer.Serialize(data, xsEncryptor);
                xsEncryptor.FlushFinalBlock();

                return ms.ToArray();
            }
        }

        public string EncryptJsonToBase64<T>(T data)
            where T : class
        {
            // Null is refused only here; EncryptJson passes its argument straight to the
            // serializer.
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var encryptedData = EncryptJson(data);
            return Convert.ToBase64String(encryptedData);
        }

        public void Dispose()
        {
            _aes?.Dispose();
            _encryptor?.Dispose();
        }
    }
}
