/*
 * Declares cancellable asynchronous storage keyed by file name: reading returns a stream, writing
 * takes one, and deletion targets the named entry.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.Storage
{
    public interface IDataStorageService
    {
        Task<Stream> ReadAsync(string fileName, CancellationToken cancellationToken);

        Task WriteAsync(string fileName, Stream data, CancellationToken cancellationToken);

        Task DeleteAsync(string fileName, CancellationToken cancellationToken);
    }
}
