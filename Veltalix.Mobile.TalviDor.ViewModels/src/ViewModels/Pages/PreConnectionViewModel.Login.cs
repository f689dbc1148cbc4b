using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public partial class PreConnectionViewModel
    {
        /// <summary>
        /// Opens the sign-in page through the authentication service, which keeps the PKCE verifier that its
        /// token exchange reads when the page's answer comes back through CompleteLoginWorkflowCommand.
        /// </summary>
        private async Task StartLoginAsync()
        {
            var loginUri = await AuthenticationService.GetLoginUriAsync(LanguageSelected, workflowParameter, GetCancellationToken());
            AuthenticationService.StartLoginWebView(loginUri, CompleteLoginWorkflow);
        }
    }
}
