/*
 * Holds the card items for a home products page, along with a selection command and a current
 * index that the view sets. The view fills the page by running LoadViewModelCommand, which
 * replaces Items with the collection it passes in. The constructor only forwards its services to
 * ViewModelBase.
 */
using System.Collections.Generic;
using Veltalix.Mobile.Framework.Commands;
using Veltalix.Mobile.Framework.Error;
using Veltalix.Mobile.TalviDor.Models;
using Veltalix.Mobile.TalviDor.Models.Enums;
using Veltalix.Mobile.TalviDor.Services.Data.Repositories;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Veltalix.Mobile.TalviDor.Services.Interfaces.Universe;
using Veltalix.Mobile.TalviDor.Services.Interfaces.User;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Items.Card;
using Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages.Base;

namespace Veltalix.Mobile.TalviDor.ViewModels.ViewModels.Pages
{
    public class HomeProductsViewModel : ViewModelBase
    {
        public SyncCommand<WalletProductCode> SelectCardAsyncCommand { get; set; }
        public int CurrentIndex { get; set; }
        /// <summary>
        /// Starts as an empty list so a binding made before loading never reads null; being an
        /// auto-property, it raises no change notification when replaced.
        /// </summary>
        public IEnumerable<CardItemViewModel> Items { get; private set; } = new List<CardItemViewModel>();

        private SyncCommand<IEnumerable<CardItemViewModel>> _loadViewModelCommand;
        public SyncCommand<IEnumerable<CardItemViewModel>> LoadViewModelCommand
        {
            // Created on first read and cached, so every read returns the same command instance.
            get { return _loadViewModelCommand ?? (_loadViewModelCommand = new SyncCommand<IEnumerable<CardItemViewModel>>(LoadViewModel)); }
        }

        private void LoadViewModel(IEnumerable<CardItemViewModel> items)
        {
            // Stores the reference as given, without copying it; passing null replaces the empty
            // default with null.
            Items = items;
        }
        #region Lifecycle
        public HomeProductsViewModel(ILogoutService logoutService,
                                     IUniverseManager universeManager,
                                     CacheRepository cacheRepository,
                                     ReferentialRepository referentialRepository,
                                     IErrorHandler errorHandler,
                                     IAnalyticsService analyticsService) : base(logoutService, universeManager, cacheRepository, referentialRepository, errorHandler, analyticsService)
        { }
        #endregion
    }
}
