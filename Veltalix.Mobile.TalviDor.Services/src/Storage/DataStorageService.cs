/*
 * Reads, writes and deletes files by name under the app data directory, with BuildPath resolving
 * each name to a full path. Each public method checks the cancellation token once before it starts
 * and then delegates to a private helper, which never sees the token.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Storage;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Storage
{
    public class DataStorageService : IDataStorageService
    {
        private string _appDataFolderPath => FileSystem.AppDataDirectory;
        public async Task<Stream> ReadAsync(string fileName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return await ReadInternalAsync(fileName).ConfigureAwait(false);
        }

        public Task WriteAsync(string fileName, Stream data, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            return WriteInternalAsync(fileName, data);
        }

        public Task DeleteAsync(string fileName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            Delete(fileName);

            return Task.CompletedTask;
        }

        private Task<Stream> ReadInternalAsync(string fileName)
        {
            var filePath = BuildPath(fileName);

            // A missing file is not an error: the task's result is null, and callers test for
            // that.
            Stream fileStream = null;

            if (File.Exists(filePath))
            {
                // The open stream is handed to the caller, who must dispose it to release the
                // file.
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }

            return Task.FromResult(fileStream);
        }

        private async Task WriteInternalAsync(string fileName, Stream data)
        {
            var filePath = BuildPath(fileName);

            // FileMode.Create makes a new file or truncates an existing one, so a write replaces
            // all earlier content.
            using var destination = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            
            // Copying starts at data's current position, not necessarily its beginning.
            await data.CopyToAsync(destination).ConfigureAwait(false);
        }

        private void Delete(string fileName)
        {
            var filePath = BuildPath(fileName);

            // Deleting a file that does not exist is a quiet no-op.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        private string BuildPath(string fileName)
        {
            return Path.Combine(_appDataFolderPath, fileName);
        }
    }
}
