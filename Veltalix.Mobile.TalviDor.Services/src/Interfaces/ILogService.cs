/*
 * Declares one asynchronous call that logs an HTTP response as an error.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces
{
    public interface ILogService
    {
        Task LogHttpError(HttpResponseMessage response);
    }
}
