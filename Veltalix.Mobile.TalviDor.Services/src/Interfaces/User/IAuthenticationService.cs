/*
 * Declares the authentication flow: building a login URI for a language and workflow, and opening
 * the login web view, whose callback receives a WorkflowParameter. It also exchanges an
 * authentication code for a wrapped result and reads, checks, renews and derives tokens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Veltalix.Mobile.TalviDor.Models.DTO.Response;
using Veltalix.Mobile.TalviDor.Models.GlobalParameters;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface IAuthenticationService
    {
        Task<ResponseContainer<bool>> DoesUserPreviouslyAuthenticated();
        Task<string> GetLoginUriAsync(string language, WorkflowParameter workflowParameter, CancellationToken ct);
        Task<string> GetToken();
        Task<bool> CheckTokenValidity();
        Task<string> GenerateEshopAutoConnectToken();
        Task<ResponseContainer<bool>> GetTokenFromAuthenticationCode(string code, CancellationToken ct);
        Task<string> RenewToken();
        void StartLoginWebView(string uri, Action<WorkflowParameter> onFinishAction);
    }
}
