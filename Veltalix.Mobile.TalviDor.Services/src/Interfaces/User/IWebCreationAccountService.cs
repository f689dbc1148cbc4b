/*
 * Declares one call that opens an account creation web view with a string callback.
 */
using System;

namespace Veltalix.Mobile.TalviDor.Services.Interfaces.User
{
    public interface IWebCreationAccountService
    {
        void StartCreationAccountWebView(string uri, Action<string> onFinishAction);
    }
}
