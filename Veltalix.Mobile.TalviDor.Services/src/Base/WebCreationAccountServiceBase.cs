using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using System;

namespace Veltalix.Mobile.TalviDor.Services.Base
{
    /// <summary>
    /// The account-creation web view is provided per platform; onFinishAction receives a string
    /// when the flow ends.
    /// </summary>
    public abstract class WebCreationAccountServiceBase : IWebCreationAccountService
    {
        public abstract void StartCreationAccountWebView(string uri, Action<string> onFinishAction);
    }
}
