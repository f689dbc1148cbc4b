/*
 * Declares a login flow that builds a login URI from device info and language, opens a web view
 * whose callback receives a string, retrieves a token for a code and sets a user ID.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface ILoginService
    {
        string VerificationCode { get; }
        void StartLoginWebView(string uri, Action<string> onFinishAction);
        Task<string> GetLoginUriAsync(Device deviceInfo, string language, CancellationToken ct);
        Task RetrieveTokenAsync(string code, CancellationToken ct);
        Task SetUserIdAsync(string userID);
    }
}
