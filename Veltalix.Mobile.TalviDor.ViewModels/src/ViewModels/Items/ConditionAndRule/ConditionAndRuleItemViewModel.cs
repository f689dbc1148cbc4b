using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.TalviDor.Models.Enums;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.ConditionAndRule
{
    /// <summary>
    /// One terms-and-conditions row; the command opens Url in the system browser.
    /// </summary>
    public class ConditionAndRuleItemViewModel
    {
        #region - Constructors -

        /// <summary>
        /// Construct the conditionAndRule item
        /// </summary>
        public ConditionAndRuleItemViewModel(Models.Enums.ConditionAndRule conditionAndRule, string description, string url)
        {
            // The enum-like value must be non-null; description and url fall back to empty
            // strings, so later code never sees null.
            ConditionAndRule = conditionAndRule ?? throw new ArgumentNullException(nameof(conditionAndRule));
            Description = description ?? string.Empty;
            Url = url ?? string.Empty;
            
            // The ?. is redundant after the guard; a null DisplayName still becomes an empty Name.
            Name = ConditionAndRule?.DisplayName ?? string.Empty;
        }
        #endregion

        #region - Properties -

        /// <summary>
        /// Name to display
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Reference of <see cref="Models.Enums.ConditionAndRule"/>
        /// </summary>
        public Models.Enums.ConditionAndRule ConditionAndRule { get; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; }
        /// <summary>
        /// Url to open
        /// </summary>
        public string Url { get;  }

        /// <summary>
        /// Order in which to display the item 
        /// </summary>
        public int Order { get; }
        #endregion

        #region - Commands -
        private AsyncCommand _openWebviewAsyncCommand;
        /// <summary>
        /// Created lazily on first access so the same command instance is bound every time.
        /// </summary>
        public AsyncCommand OpenWebviewAsyncCommand => _openWebviewAsyncCommand ?? (_openWebviewAsyncCommand = new AsyncCommand(OpenWebviewAsync, CanExecuteOpenWebview));

        /// <summary>
        /// Determines if <see cref="OpenWebviewAsyncCommand"/> can be executed
        /// </summary>
        private bool CanExecuteOpenWebview()
        {
            // Because Url is empty rather than null when absent, the command is simply disabled
            // for rows without a link.
            return !string.IsNullOrEmpty(Url);
        }

        /// <summary>
        /// Open the Url
        /// </summary>
        private async Task OpenWebviewAsync()
        {
            await Browser.OpenAsync(Url);
        }
        #endregion
    }
}
