/*
 * Backs the screen shown when account creation fails, offering a help command and a back command.
 * Both actions come in through the constructor, so navigation stays outside this class. The help
 * callback runs through the base class's SafeExecute, while the back action is bound to its
 * command as it is.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;
using System.Threading.Tasks;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class CreationAccountFailedScreenViewModel
        : ViewModelBase
    {
        #region --- Private members ---

        private AsyncCommand _goToHelpCommand;
        private SyncCommand _gotBackCommand;

        private readonly Func<Task> _goToHelpPageAsync;
        private readonly Action _goBack;

        #endregion --- Private members ---

        #region --- Public properties ---

        /// <summary>
        /// The command is built on first access and cached, so every binding reads the same
        /// instance.
        /// </summary>
        public AsyncCommand GoToHelpCommand => _goToHelpCommand ?? (_goToHelpCommand = new AsyncCommand(GoToHelpSafeAsync));

        public SyncCommand GoBackCommand => _gotBackCommand ?? (_gotBackCommand = new SyncCommand(_goBack));

        #endregion --- Public properties ---

        public CreationAccountFailedScreenViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService,
            Func<Task> goToHelpPageAsync,
            Action goBackAsync)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // Both callbacks are required, and a null argument throws during construction.
            _goToHelpPageAsync = goToHelpPageAsync ?? throw new ArgumentNullException(nameof(goToHelpPageAsync));
            _goBack = goBackAsync ?? throw new ArgumentNullException(nameof(goBackAsync));
        }

        /// <summary>
        /// This wraps the help callback in SafeExecute and returns the resulting task, so the
        /// AsyncCommand can await it.
        /// </summary>
        private Task GoToHelpSafeAsync()
            => SafeExecute(_goToHelpPageAsync);
    }

}
