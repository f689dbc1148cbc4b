namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    using System.Security.Cryptography;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Encrypt service
    /// </summary>
    public interface IEncryptService
    {
        /// <summary>
        /// Gets the symmetric algorithm.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The symmetric algorithm.
        /// </returns>
        Task<AesManaged> GetSymmetricAlgorithmAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Encrypts the asynchronous.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A encrypted string.
        /// </returns>
        Task<string> EncryptAsync(string value, CancellationToken cancellationToken);

        /// <summary>
        /// Encrypts the asynchronous.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A encrypted value.
        /// </returns>
        Task<byte[]> EncryptAsync(byte[] value, CancellationToken cancellationToken);

        /// <summary>
        /// Encrypts the json asynchronous.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A encrypted value.
        /// </returns>
        Task<string> EncryptJsonAsync<T>(T value, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the encryptor synchronous.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A encryptor sync.
        /// </returns>
        Task<SecureEncryptorSync> GetEncryptorAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Decrypts the asynchronous.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A decrypted value.
        /// </returns>
        Task<string> DecryptAsync(string value, CancellationToken cancellationToken);

        /// <summary>
        /// Decrypts the asynchronous.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A decrypted value.
        /// </returns>
        Task<byte[]> DecryptAsync(byte[] value, CancellationToken cancellationToken);

        /// <summary>
        /// Decrypts the json asynchronous.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <param name="value">The value.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// A decrypted value.
        /// </returns>
        Task<T> DecryptJsonAsync<T>(string value, CancellationToken cancellationToken);

        /// <summary>
        /// Gets the decryptor synchronous.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The decryptor.
        /// </returns>
        Task<SecureDecryptorSync> GetDecryptorAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Computes the SHA256.
        /// </summary>
        /// <param name="rawData">The raw data.</param>
        /// <returns>Computed SHA256.</returns>
        string ComputeSha256Hash(string rawData);
    }
}
