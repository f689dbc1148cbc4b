/*
 * Backs the screen shown after account creation succeeds, exposing a single close command that
 * runs the action supplied at construction.
 */
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;
using System;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Account
{
    public class CreationAccountSuccessScreenViewModel
        : ViewModelBase
    {
        #region --- Private members ---

        private SyncCommand _closeCommand;

        private readonly Action _close;

        #endregion --- Private members ---

        #region --- Public properties ---

        /// <summary>
        /// The command is created on first access and cached. It invokes the close action directly
        /// and has no can-execute check.
        /// </summary>
        public SyncCommand CloseCommand => _closeCommand ?? (_closeCommand = new SyncCommand(_close));

        #endregion --- Public properties ---

        public CreationAccountSuccessScreenViewModel(
            ILogoutService logoutService,
            IUniverseManager universeManager,
            CacheRepository cacheRepository,
            ReferentialRepository referentialRepository,
            IErrorHandler errorHandler,
            IAnalyticsService analyticsService,
            Action close)
            : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        {
            // A null close action throws at construction, so the command is never built around a
            // missing action.
            _close = close ?? throw new ArgumentNullException(nameof(close));
        }
    }
}
